/*
 * Connects the Chartboost Android plugin to the shared adapter events. Awake subscribes seven
 * plugin callbacks and initialises the plugin with the Android app id and signature; Init caches
 * an interstitial and InitRewarded caches a rewarded video for the given location.
 * ShowRewardedVideo plays only a cached video and otherwise starts caching, so a later call can
 * succeed. Plugin callbacks become base events: a finished interstitial, a completed rewarded
 * video with its reward count, and a failed rewarded load.
 */
using UnityEngine;
using Prime31;

public class IDAdsAdapter_Chartboost : IDAdsAdapter
{
	string m_strChartboostAppIdIOS = "YOUR_CHARTBOOST_IOS_APP_ID";
	string m_strChartboostAppSignatureIOS = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	string m_strChartboostAppIdAndroid = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	string m_strChartboostAppSignatureAndroid = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
	
	#region Properties
	public override string AdapterName
	{
		get { return "Chartboost"; }
	}
	#endregion
	
	#region Methods
	protected override void Awake ()
	{
		base.Awake ();
		m_bBannersSupported = false;
		m_bInterstitialSupported = true;

		// Handlers are attached before init so they are in place for any callback that follows it;
		// OnDestroy must remove these same seven, since the manager's events are reached through
		// the type and outlive this component.
		ChartboostAndroidManager.didCacheRewardedVideoEvent += didCacheRewardedVideo;
		ChartboostAndroidManager.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
		ChartboostAndroidManager.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
		ChartboostAndroidManager.didFailToLoadRewardedVideoEvent += didFailToLoadRewardedVideoEvent;
		ChartboostAndroidManager.didFailToCacheInterstitialEvent += didFailToLoadInterstitial;
		ChartboostAndroidManager.didCacheInterstitialEvent += didCacheInterstitial;
		ChartboostAndroidManager.didFinishInterstitialEvent += didFinishInterstitial;
		ChartboostAndroid.init(m_strChartboostAppIdAndroid,m_strChartboostAppSignatureAndroid,false);
		ChartboostAndroid.setImpressionsUseActivities(true);
	}
	
	protected override void Start ()
	{
		base.Start ();
	}

	
	public override void Init(string location, bool bBanner)
	{
		ChartboostAndroid.cacheInterstitial(location);
	}
	
	public override void InitRewarded(string location)
	{
		ChartboostAndroid.cacheRewardedVideo(location);
	}


	
	protected override void OnDestroy()
	{
		ChartboostAndroidManager.didFailToCacheInterstitialEvent -= didFailToLoadInterstitial;
		ChartboostAndroidManager.didCacheInterstitialEvent -= didCacheInterstitial;
		ChartboostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitial;
		
		ChartboostAndroidManager.didCacheRewardedVideoEvent -= didCacheRewardedVideo;
		ChartboostAndroidManager.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
		ChartboostAndroidManager.didFinishRewardedVideoEvent -= didFinishRewardedVideoEvent;
		ChartboostAndroidManager.didFailToLoadRewardedVideoEvent -= didFailToLoadRewardedVideoEvent;
		
		
		base.OnDestroy();
	}
	
	public override bool IsRewardedVideoReady( string location="" )
	{
		return ChartboostAndroid.hasCachedRewardedVideo( location );
	}
	
	public override void RequestRewardedVideo( string location="" )
	{
		// Skips the cache request when a video for this location is already cached.
		if(!IsRewardedVideoReady(location))
		{
			ChartboostAndroid.cacheRewardedVideo(location);
		}
	}
	
	public override bool ShowRewardedVideo( string location="" )
	{
		if(IsRewardedVideoReady(location))
		{
			ChartboostAndroid.showRewardedVideo(location);
			return true;
		}
		else
		{
			// Not ready: caching starts for this location and false is returned, so the caller has
			// to try again later.
			RequestRewardedVideo(location);
		}
		
		return false;
	}
	#endregion
	
	#region Events
	void didCacheInterstitial( string msg )
	{

	}
	
	void didFailToLoadInterstitial( string msg,string error )
	{

	}
	
	void didShowInterstitial( string msg )
	{

	}
	
	void didFailToLoadUrl( string msg )
	{

	}
	
	void didFailToCacheInterstitial( string msg )
	{

	}

	/// <summary>
	/// Both arguments are ignored; every finished interstitial is reported.
	/// </summary>
	void didFinishInterstitial( string location, string reason)
	{
		LaunchEventInterstitialDidFinish();
	}
	
	void didCacheRewardedVideo( string msg )
	{

	}
	
	void didCompleteRewardedVideoEvent( int nReward )
	{
		// Forwards the plugin's reward count unchanged to RewardedAdDidFinish listeners.
		LaunchRewardedAdDidFinish(nReward);
	}
	
	/// <summary>
	/// Empty, so a rewarded video closed without completing raises no adapter event.
	/// </summary>
	void didFinishRewardedVideoEvent( string strLocation, string strReason )
	{
	}
	
	void didFailToLoadRewardedVideoEvent( string strLocation, string strError )
	{
		LaunchRewardedAdDidFailed();
	}

	#endregion
}
