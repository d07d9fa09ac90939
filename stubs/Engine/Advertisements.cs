// Stands in for the rewarded-video ad network: ready once initialised, showing plays the ad to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// TEST ONLY: the result a show reports, set by a test's own call; nothing in the game sets it.
		public static ShowResult testOnlyShowResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode = false) { isInitialized = true; }

		public static bool isReady(string zoneId = null) { return isInitialized; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(testOnlyShowResult);
		}
	}
}
