using UnityEngine;

/// <summary>
/// Analytics events; with no analytics service they go to the console.
/// </summary>
public class FlurryWrapper
{
	public static void logEvent(string eventName)
	{
		Debug.Log("[Event] " + eventName);
	}
}
