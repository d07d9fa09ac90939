using UnityEngine;

/// <summary>
/// Push notifications. There is no push service to register with: registering gives the input back
/// after MenuManager's bezel delay, as after the system's permission prompt.
/// </summary>
public class PushNotifications
{
	public static readonly PushNotifications singleton = new PushNotifications();

	public void Register()
	{
		Debug.Log("[Push] register");
		if(MenuManager.instance)
			MenuManager.instance.StartCoroutine(MenuManager.instance.DelayedHideBezel());
	}
}
