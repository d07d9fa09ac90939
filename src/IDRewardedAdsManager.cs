using UnityEngine;

/// <summary>
/// Owns the rewarded ad adapters; a finished ad pays credits through CreditsManager.
/// </summary>
public class IDRewardedAdsManager : TSingleton<IDRewardedAdsManager>
{
	#region Variables
	/// <summary>
	/// One location per adapter, in the order InitAds creates them; Vungle takes its app id here.
	/// </summary>
	public string[] locations = { "rewardedVideo", "YOUR_VUNGLE_APP_ID", "Default" };
	
	IDAdsAdapter[] m_Adapters = new IDAdsAdapter[0];
	int m_nNext;
	#endregion
	
	#region Events
	public static event System.Action EventRewardedAdDidSkipped;
	public static event System.Action EventRewardedAdDidFailed;
	#endregion
	
	#region Methods
	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}
	
	protected override void OnDestroy()
	{
		IDAdsAdapter.EventRewardedAdDidFinish -= EvRewardedAdDidFinish;
		IDAdsAdapter.EventRewardedAdDidSkipped -= EvRewardedAdDidSkipped;
		IDAdsAdapter.EventRewardedAdDidFailed -= EvRewardedAdDidFailed;
		base.OnDestroy();
	}
	
	public void InitAds()
	{
		IDAdsAdapter.EventRewardedAdDidFinish += EvRewardedAdDidFinish;
		IDAdsAdapter.EventRewardedAdDidSkipped += EvRewardedAdDidSkipped;
		IDAdsAdapter.EventRewardedAdDidFailed += EvRewardedAdDidFailed;
		
		m_Adapters = new IDAdsAdapter[] {
			gameObject.AddComponent<IDAdsAdapter_UnityAds>(),
			gameObject.AddComponent<IDAdsAdapter_Vungle>(),
			gameObject.AddComponent<IDAdsAdapter_Chartboost>() };
		
		for (int i = 0; i < m_Adapters.Length; i++)
		{
			m_Adapters[i].InitRewarded(locations[i]);
		}
	}
	
	public bool IsRewardedVideoReady()
	{
		for (int i = 0; i < m_Adapters.Length; i++)
		{
			if (m_Adapters[i].IsRewardedVideoReady(locations[i]))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// The networks take turns: the search starts after the one that showed last. When none starts,
	/// the ad counts as failed.
	/// </summary>
	public void ShowRewardedVideo()
	{
		for (int n = 0; n < m_Adapters.Length; n++)
		{
			int i = (m_nNext + n) % m_Adapters.Length;
			if (m_Adapters[i].ShowRewardedVideo(locations[i]))
			{
				m_nNext = i + 1;
				return;
			}
		}
		EvRewardedAdDidFailed(null);
	}
	#endregion
	
	#region Events
	void EvRewardedAdDidFinish(IDAdsAdapter adapter, int nReward)
	{
		CreditsManager.singleton.RewardedAdFinished(nReward);
	}
	
	void EvRewardedAdDidSkipped(IDAdsAdapter adapter)
	{
		if (EventRewardedAdDidSkipped != null)
		{
			EventRewardedAdDidSkipped();
		}
	}
	
	void EvRewardedAdDidFailed(IDAdsAdapter adapter)
	{
		if (EventRewardedAdDidFailed != null)
		{
			EventRewardedAdDidFailed();
		}
	}
	#endregion
}
