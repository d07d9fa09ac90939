using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest, IDisposable
{
	readonly TextWriter m_console = Console.Out;
	readonly StringWriter m_log = new StringWriter();

	public PurchaseTests()
	{
		Console.SetOut(m_log);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	void IDisposable.Dispose()
	{
		GoogleIAB.testOnlyReset();
		Application.internetReachability = NetworkReachability.NotReachable;
		Console.SetOut(m_console);
		Dispose();
	}

	/// <summary>The buttons the menu scene lacks: get-full on the main page, restore in the options, remove-ads (kept over the reload).</summary>
	static GameObject AddStoreButtons()
	{
		Transform menus = MenuManager.instance.mainMenu.transform.parent;
		Scenes.Button("GetFull", menus.Find("Main"), -4f, 2f, ButtonType.GetFull);
		Scenes.Button("Restore", menus.Find("Options"), -2f, -1f, ButtonType.RestoreIAP);
		GameObject removeAds = MenuManager.instance.removeAdsButton = Scenes.Make("RemoveAds");
		UnityEngine.Object.DontDestroyOnLoad(removeAds);
		return removeAds;
	}

	[Fact]
	public void BuyingAnswersUnpaidRestoreFindsNoneAndAPaidPurchaseTurnsTheFullVersionOn()
	{
		Boot();
		MenuManager menu = MenuManager.instance;
		GameObject removeAds = AddStoreButtons();
		Tap("MenuManager/Menus/Main/GetFull");
		Assert.True(MenuManager.buyPressed);
		Assert.False(GameSettings.fullVersion);
		Tap("MenuManager/Menus/Main/Options");
		Tap("MenuManager/Menus/Options/Restore");
		Assert.Contains("No purchases to restore.", m_log.ToString());
		Assert.True(menu.IsInputEnabled());
		Tap("MenuManager/Menus/Options/Back");
		Assert.False(GameSettings.fullVersion);
		Assert.True(removeAds.activeSelf && MenuManager.instance == menu);

		GoogleIAB.testOnlyPurchaseSucceeds = true;
		Tap("MenuManager/Menus/Main/GetFull");
		Run(4f);
		Assert.True(GameSettings.fullVersion);
		Assert.False(removeAds.activeSelf);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(MenuManager.instance && MenuManager.instance != menu);
	}

	/// <summary>The game starts again from the first scene, on the save in this folder.</summary>
	static void Restart(string folder)
	{
		Application.persistentDataPath = folder;
		NewRun();
		Boot();
	}

	[Fact]
	public void TheFullVersionStaysOnARestartWithoutAdsAndAReinstallRestoresItFromTheStore()
	{
		Boot();
		string save = Application.persistentDataPath;
		AddStoreButtons();
		GoogleIAB.testOnlyPurchaseSucceeds = true;
		Tap("MenuManager/Menus/Main/GetFull");
		GoogleIAB.testOnlyPurchaseSucceeds = false;
		Restart(save);
		Assert.True(GameSettings.fullVersion);
		Assert.False(CreditsManager.singleton.CheckAd());
		Restart(Path.Combine(save, "reinstalled"));
		Assert.True(GameSettings.fullVersion);
	}
}
