// Stands in for the two rewarded video ad networks' plug-ins: ready once initialised or cached, an ad plays to the end on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

// Runs a plug-in's answer on the next frame, after the caller has returned from its request.
class NextFrame : MonoBehaviour
{
	static NextFrame s_player;
	static readonly List<Action> s_pending = new List<Action>();

	public static void Run(Action end)
	{
		s_pending.Add(end);
		if (!s_player)
		{
			GameObject go = new GameObject("NextFrame");
			DontDestroyOnLoad(go);
			s_player = go.AddComponent<NextFrame>();
		}
	}

	void Update()
	{
		Action[] ends = s_pending.ToArray();
		s_pending.Clear();
		foreach (Action end in ends)
			end();
	}
}

public static class Vungle
{
	const double AdLength = 15.0;
	static bool s_initialised;

	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;
	public static event Action<double, double> onAdViewedEvent;

	public static void init(string androidAppId, string iosAppId) { s_initialised = true; }

	/// <summary>
	/// True as soon as init has run, whereas the real network reports an ad only after one has been
	/// downloaded.
	/// </summary>
	public static bool isAdvertAvailable() { return s_initialised; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		Debug.Log("[Vungle] ad playing");
		NextFrame.Run(() =>
		{
			onAdStartedEvent?.Invoke();
			onAdViewedEvent?.Invoke(AdLength, AdLength);
			onAdEndedEvent?.Invoke();
		});
	}
}

public static class ChartboostAndroid
{
	// The reward the network hands out for a watched video.
	const int Reward = 1;
	static readonly HashSet<string> s_cachedVideos = new HashSet<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { }

	public static void setImpressionsUseActivities(bool impressionsUseActivities) { }

	/// <summary>
	/// Reports the interstitial as cached at once, while the real plug-in answers only after
	/// fetching one over the network.
	/// </summary>
	public static void cacheInterstitial(string location) { ChartboostAndroidManager.RaiseDidCacheInterstitial(location); }

	public static void cacheRewardedVideo(string location)
	{
		s_cachedVideos.Add(location);
		ChartboostAndroidManager.RaiseDidCacheRewardedVideo(location);
	}

	public static bool hasCachedRewardedVideo(string location) { return s_cachedVideos.Contains(location); }

	public static void showRewardedVideo(string location)
	{
		s_cachedVideos.Remove(location);
		Debug.Log("[Chartboost] rewarded video playing at " + location);
		NextFrame.Run(() =>
		{
			ChartboostAndroidManager.RaiseDidCompleteRewardedVideo(Reward);
			ChartboostAndroidManager.RaiseDidFinishRewardedVideo(location, "closed");
		});
	}
}

public static class ChartboostAndroidManager
{
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string, string> didFailToCacheInterstitialEvent;
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string> didCacheRewardedVideoEvent;
	public static event Action<string, string> didFailToLoadRewardedVideoEvent;
	public static event Action<int> didCompleteRewardedVideoEvent;
	public static event Action<string, string> didFinishRewardedVideoEvent;

	internal static void RaiseDidCacheInterstitial(string location) { didCacheInterstitialEvent?.Invoke(location); }
	internal static void RaiseDidCacheRewardedVideo(string location) { didCacheRewardedVideoEvent?.Invoke(location); }
	internal static void RaiseDidCompleteRewardedVideo(int reward) { didCompleteRewardedVideoEvent?.Invoke(reward); }
	internal static void RaiseDidFinishRewardedVideo(string location, string reason) { didFinishRewardedVideoEvent?.Invoke(location, reason); }
}
