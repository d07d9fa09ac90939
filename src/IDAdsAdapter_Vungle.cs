/*
 * Plays Vungle rewarded videos with a fixed options dictionary and turns each view report into a
 * finish or skip event. Awake fills the options and subscribes to three Vungle events, which
 * OnDestroy removes again. Readiness ignores the location and only asks Vungle whether any ad is
 * available.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDAdsAdapter_Vungle : IDAdsAdapter
{
	#region Variables
	Dictionary<string, object> m_dictAdOptions = new Dictionary<string, object>();
	bool m_bIsPlaying;
	#endregion
	
	#region Events
	public static event System.Action EventVungleDidFinish;
	#endregion
	
	#region Properties
	public override string AdapterName
	{
		get { return "Vungle"; }
	}
	#endregion
	
	#region Methods
	protected override void Awake ()
	{
		base.Awake ();
		
		m_dictAdOptions.Add("incentivized", true);   // Sample option enabling incentivized (rewarded/virtual currency) video
		m_dictAdOptions.Add("orientation", false);   // Sample option allowing Portrait & Landscape orientation
		m_dictAdOptions.Add("userTag", string.Empty);         // Sample empty user ID string option
		m_dictAdOptions.Add("immersive", true);    // Sample option enabling immersive (full screen) mode on Android
		
		Vungle.onAdStartedEvent += EvOnAdStarted;
		Vungle.onAdEndedEvent += EvOnAdEnded;
		Vungle.onAdViewedEvent += EvOnAdViewed;
	}
	

	
	protected override void OnDestroy()
	{
		Vungle.onAdStartedEvent -= EvOnAdStarted;
		Vungle.onAdEndedEvent -= EvOnAdEnded;
		Vungle.onAdViewedEvent -= EvOnAdViewed;
		
		base.OnDestroy();
	}
	
	public override void InitRewarded (string location)
	{
		// The same location string is passed as both init arguments.
		Vungle.init( location, location);
	}
	
	
	
	public override bool IsRewardedVideoReady( string location="" )
	{
		return Vungle.isAdvertAvailable();
	}
	
	public override bool ShowRewardedVideo( string location="" )
	{
		if(IsRewardedVideoReady(location))
		{
			Vungle.playAdWithOptions(m_dictAdOptions);
			// Marks a pending show so EvOnAdViewed handles exactly one report for it.
			m_bIsPlaying = true;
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
	void EvOnAdStarted()
	{
	
	}

	void EvOnAdEnded()
	{
		
	}

	void EvOnAdViewed( double fTimeWatched, double fTimeTotal )
	{
		// View reports that arrive with no show pending are dropped.
		if( m_bIsPlaying )
		{
			m_bIsPlaying = false;
			// Counts as finished at 99 percent or more of the ad length: 29.8 of 30 seconds passes
			// the 29.7 threshold, while 29.6 counts as a skip.
			if( fTimeWatched >= 0.99*fTimeTotal )
			{
				if(EventVungleDidFinish!= null)
				{
					EventVungleDidFinish();
				}
				LaunchRewardedAdDidFinish(-1);
			}
			else
			{
				LaunchRewardedAdDidSkipped();
			}
		}
	}

	
	
	void EvHasCachedAd()
	{
		if(IsRewardedVideoReady(string.Empty))
		{
			LaunchRewardedAdDidInit();
		}
	}
	#endregion
}
