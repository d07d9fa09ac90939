/*
 * Base component for ad-network adapters: virtual methods give do-nothing or false defaults that
 * each network subclass overrides, and protected Launch helpers raise static events that carry the
 * sender. The UnityAds and Vungle subclasses start their SDKs in InitRewarded, so that call comes
 * before readiness checks; ShowRewardedVideo then only reports whether playback began, and the
 * outcome arrives later through the events. The support flags are for subclasses to set, as the
 * Chartboost adapter does in Awake.
 */
using UnityEngine;

public class IDAdsAdapter : MonoBehaviour
{
	#region Variables
	protected bool m_bBannersSupported;
	protected bool m_bInterstitialSupported;
	protected bool m_bInterstitialVisible;
	
	private bool m_bIsVisible;
	#endregion
	
	#region Properties
	public bool IsVisible
	{
		get {return m_bIsVisible;}
	}
	
	public virtual string AdapterName
	{
		get { return "Unknown"; }
	}
	#endregion
	
	#region Events
	/// <summary>
	/// Static, so one subscription hears every adapter instance; the adapter argument tells which
	/// one raised it.
	/// </summary>
	public static event System.Action<IDAdsAdapter> EventInterstitialDidFinish;
	public static event System.Action<IDAdsAdapter> EventInterstitialDidInit;
	
	public static event System.Action<IDAdsAdapter> EventRewardedAdDidFailed;
	public static event System.Action<IDAdsAdapter> EventRewardedAdDidSkipped;
	/// <summary>
	/// The int is a reward amount: Chartboost forwards its plugin's value, while UnityAds and
	/// Vungle pass -1.
	/// </summary>
	public static event System.Action<IDAdsAdapter, int> EventRewardedAdDidFinish;
	public static event System.Action<IDAdsAdapter> EventRewardedAdDidInit;
	#endregion
	
	#region Methods
	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}
	
	public virtual void Init(string location, bool bBanner)
	{
		
	}
	
	public virtual void InitRewarded(string location)
	{
		
	}


	
	protected virtual void OnDestroy()
	{

	}
	
	public virtual bool IsRewardedVideoReady( string location="" )
	{
		return false;
	}
	
	public virtual void RequestRewardedVideo( string location="" )
	{

	}
	
	/// <summary>
	/// True only when playback was started; the base returns false.
	/// </summary>
	public virtual bool ShowRewardedVideo( string location="" )
	{
		return false;
	}
	
	public virtual void RequestBanner( string location="" )
	{
		
	}
	

	
	
	
	
	
	
	
	protected void LaunchEventInterstitialDidFinish()
	{
		// Guards against raising an event with no subscribers, which would throw.
		if(EventInterstitialDidFinish!= null)
		{
			EventInterstitialDidFinish(this);
		}
	}
	
	protected void LaunchEventInterstitialDidInit()
	{
		if(EventInterstitialDidInit!= null)
		{
			EventInterstitialDidInit(this);
		}
	}
	
	protected void LaunchRewardedAdDidFinish(int nReward)
	{
		if(EventRewardedAdDidFinish!= null)
		{
			EventRewardedAdDidFinish(this, nReward);
		}
	}
	
	protected void LaunchRewardedAdDidInit()
	{
		if(EventRewardedAdDidInit!= null)
		{
			EventRewardedAdDidInit(this);
		}
	}
	
	protected void LaunchRewardedAdDidSkipped()
	{
		if(EventRewardedAdDidSkipped!= null)
		{
			EventRewardedAdDidSkipped(this);
		}
	}
	
	protected void LaunchRewardedAdDidFailed()
	{
		if(EventRewardedAdDidFailed!= null)
		{
			EventRewardedAdDidFailed(this);
		}
	}
	#endregion
	
	
	/// <summary>
	/// Calls, including their string concatenation, are compiled out unless ENABLE_LOGS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
    protected void Log(string msg) 
	{
        Debug.Log("ID ADS<" + GetType() + ">: "+msg);
    }
}
