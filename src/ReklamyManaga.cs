using UnityEngine;

/// <summary>
/// Banners and interstitials of the free version, through the adapters IDRewardedAdsManager made;
/// DisableAds stops them for good.
/// </summary>
public class ReklamyManaga : MonoBehaviour
{
	#region Variables
	public static ReklamyManaga instance;
	
	public string location = "Default";
	
	bool m_bDisabled;
	bool m_bBannerVisible;
	#endregion
	
	#region Methods
	void Awake()
	{
		instance = this;
		// Survives scene loads, so the instance made in Boot serves every later scene.
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		// Cleared only if it still refers to this object, so another instance is not unset.
		if (instance == this)
			instance = null;
	}
	
	public void ShowInterstitialForLoading()
	{
		if (m_bDisabled)
			return;
		
		foreach (IDAdsAdapter adapter in IDRewardedAdsManager.singleton.GetComponents<IDAdsAdapter>())
		{
			adapter.Init(location, false);
		}
	}
	
	public void LevelStarted()
	{
		m_bBannerVisible = true;
		RefreshBanner();
	}
	
	public void RefreshBanner()
	{
		// After DisableAds nothing here sets m_bDisabled back, so banners stay off.
		if (m_bDisabled || !m_bBannerVisible)
			return;
		
		foreach (IDAdsAdapter adapter in IDRewardedAdsManager.singleton.GetComponents<IDAdsAdapter>())
		{
			adapter.RequestBanner(location);
		}
	}
	
	public void HideBanner(bool bHide)
	{
		// Showing again (bHide false) asks every adapter for a banner at once.
		m_bBannerVisible = !bHide;
		RefreshBanner();
	}
	
	public void DisableAds()
	{
		m_bDisabled = true;
		m_bBannerVisible = false;
	}
	#endregion
}
