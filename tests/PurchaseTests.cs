/*
 * Checks buying and restoring the full version against a billing stub whose purchases go through
 * only while its success flag is set. The constructor sends console output to a buffer, so the
 * restore message can be asserted, and marks the network as reachable. Dispose resets the stub,
 * sets the network back to unreachable and restores the console, then calls Dispose.
 */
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

	[Fact]
	public void BuyingAnswersUnpaidRestoreFindsNoneAndAPaidPurchaseTurnsTheFullVersionOn()
	{
		Boot();
		MenuManager menu = MenuManager.instance;
		Tap("MenuManager/Menus/Main/GetFull");
		// An unpaid purchase still marks the buy as pressed, but the full version stays off.
		Assert.True(MenuManager.buyPressed);
		Assert.False(GameSettings.fullVersion);
		Tap("MenuManager/Menus/Main/Options");
		Tap("MenuManager/Menus/Options/Restore");
		Assert.Contains("No purchases to restore.", m_log.ToString());
		Assert.True(menu.IsInputEnabled());
		Tap("MenuManager/Menus/Options/Back");
		Assert.False(GameSettings.fullVersion);
		Assert.True(menu.removeAdsButton.activeSelf && MenuManager.instance == menu);

		GoogleIAB.testOnlyPurchaseSucceeds = true;
		Tap("MenuManager/Menus/Main/Play");
		Tap("MenuManager/Menus/Worlds/Unlock");
		// A paid unlock reloads the menu scene, so the menu manager is a new instance with the
		// remove-ads button hidden.
		Run(4f);
		Assert.True(GameSettings.fullVersion);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(MenuManager.instance && MenuManager.instance != menu);
		Assert.False(MenuManager.instance.removeAdsButton.activeSelf);
	}

	/// <summary>The game starts again from the first scene, on the save in this folder.</summary>
	static void Restart(string folder)
	{
		// Pointing the persistent data path at another folder before restarting lets a fact stand
		// for a reinstall.
		Application.persistentDataPath = folder;
		NewRun();
		Boot();
	}

	[Fact]
	public void TheFullVersionStaysOnARestartWithoutAdsAndAReinstallRestoresItFromTheStore()
	{
		Boot();
		string save = Application.persistentDataPath;
		GoogleIAB.testOnlyPurchaseSucceeds = true;
		Tap("MenuManager/Menus/Main/GetFull");
		GoogleIAB.testOnlyPurchaseSucceeds = false;
		Restart(save);
		Assert.True(GameSettings.fullVersion);
		Assert.False(CreditsManager.singleton.CheckAd());
		// The fresh reinstalled folder holds no save, so the full version there comes back from
		// the store's restore.
		Restart(Path.Combine(save, "reinstalled"));
		Assert.True(GameSettings.fullVersion);
	}
}
