using UnityEngine;

/// <summary>
/// Credits of the free version, kept in the save; a watched rewarded ad pays more.
/// </summary>
public class CreditsManager : TSingleton<CreditsManager>
{
	#region Variables
	/// <summary>
	/// Paid for an ad whose network names no reward.
	/// </summary>
	public int creditsPerAd = 10;
	#endregion
	
	#region Events
	public static event System.Action EventRewardedAdLaunched;
	public static event System.Action<int> EventCreditsChanged;
	#endregion
	
	#region Properties
	public int credits
	{
		get { return PlayerPrefsWrapper.GetIntSecure("Credits", 0); }
		set
		{
			PlayerPrefsWrapper.SetIntSecure("Credits", value);
			if (EventCreditsChanged != null)
			{
				EventCreditsChanged(value);
			}
		}
	}
	#endregion
	
	#region Methods
	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}
	
	public bool CheckAd()
	{
		return IDRewardedAdsManager.singleton.IsRewardedVideoReady();
	}
	
	/// <summary>
	/// Launched is raised before the ad shows, so listeners are in place for its outcome.
	/// </summary>
	public void WatchAd()
	{
		if (EventRewardedAdLaunched != null)
		{
			EventRewardedAdLaunched();
		}
		IDRewardedAdsManager.singleton.ShowRewardedVideo();
	}
	
	/// <summary>
	/// nReward is the network's amount, or -1 where it names none.
	/// </summary>
	public void RewardedAdFinished(int nReward)
	{
		credits += nReward > 0 ? nReward : creditsPerAd;
	}
	#endregion
}
