/*
 * Plays Unity Ads rewarded videos and maps each show result onto the shared adapter events.
 * InitRewarded initialises the SDK with the game id, and the location string is passed through to
 * the readiness and show calls. An IsPlaying flag set at show time lets only one Finished result
 * per show raise the finish events.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class IDAdsAdapter_UnityAds : IDAdsAdapter
{
	#region Variables
	bool	m_bIsPlaying;
	string 	m_strProductId = "YOUR_UNITY_ADS_GAME_ID";
	#endregion
	
	#region Events
	public static event System.Action EventUnityAdsDidFinish;
	#endregion
	
	#region Properties
	bool IsPlaying
	{
		get { return m_bIsPlaying;}
		set { m_bIsPlaying = value;}
	}
	
	public override string AdapterName
	{
		get { return "UnityAds"; }
	}
	#endregion
	
	#region Methods
	protected override void Awake ()
	{
		base.Awake ();
	}
	

	
	
	protected override void OnDestroy()
	{
	
		
		base.OnDestroy();
	}
	
	
	
	public override void InitRewarded (string location)
	{
		bool			 testMode = false;
		Advertisement.Initialize (m_strProductId,  testMode);
	}
	
	public override bool IsRewardedVideoReady( string location="" )
	{
		return Advertisement.isReady(location);
	}


	
	public override bool ShowRewardedVideo( string location="" )
	{
		
		if(IsRewardedVideoReady(location))
		{
			IsPlaying = true;
			
	
			// The result arrives later through the callback; returning true only means the show
			// was requested.
			Advertisement.Show(location, new ShowOptions {
				pause = true,
				resultCallback = result => 
				{
					switch(result)
					{
					case ShowResult.Skipped:
						EvOnAdSkipped();
						break;
					case ShowResult.Failed:
						EvOnAdFailed();
						break;
					case ShowResult.Finished:
						EvOnAdFinished();
						break;
					}
				}
				
				
			});	


			return true;
		}
		else 
		{
			RequestRewardedVideo(location);
		}
		return false;
	}
	#endregion
	
	#region Events
	void EvOnAdFailed()
	{
		IsPlaying = false;
		LaunchRewardedAdDidFailed();
	}
	
	void EvOnAdSkipped()
	{
		IsPlaying = false;
		LaunchRewardedAdDidSkipped();
	}
	
	void EvOnAdFinished()
	{
		// A Finished result with no show pending is ignored; Skipped and Failed are not guarded
		// this way.
		if(IsPlaying)
		{
			IsPlaying = false;
			
			if(EventUnityAdsDidFinish!= null)
			{
				EventUnityAdsDidFinish();
			}
			
			LaunchRewardedAdDidFinish(-1);
		}
	}
	
	#endregion
}
