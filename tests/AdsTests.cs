using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : GameTest, IDisposable
{
	GuiCongratulations m_plate;
	GameObject m_watch;

	void IDisposable.Dispose()
	{
		Advertisement.testOnlyShowResult = ShowResult.Finished;
		Dispose();
	}

	/// <summary>Plays level 1; the GUI scene's congratulations plate holds the out-of-credits offer.</summary>
	void PlayLevel()
	{
		Boot();
		EnterLevel1();
		m_plate = MenuManager.instance.congratulationsMenu.GetComponent<GuiCongratulations>();
		m_watch = m_plate.unlockOutOfCredits.transform.Find("Watch").gameObject;
	}

	/// <summary>Out of credits: the plate comes up offering an ad, which is watched; true when the level then restarted.</summary>
	bool WatchAdOnPlate()
	{
		GameObject stage = GameObject.Find("Level");
		Assert.True(stage);
		GameStatusSingleplayer.instance.unlockedOutOfCredits = true;
		MenuManager.instance.SwitchToMenu(MenuManager.instance.congratulationsMenu);
		Run(1f);
		Assert.True(m_plate.unlockOutOfCredits.activeInHierarchy);
		Program.Tap(m_watch);
		Run(1.5f);
		return !stage && GameObject.Find("Level") && MenuManager.instance.currentMenu.menuType == MenuType.GUIMain && MenuManager.instance.IsInputEnabled();
	}

	[Fact]
	public void OutOfCreditsTheAdOnThePlatePaysCreditsAndRestartsTheLevel()
	{
		PlayLevel();
		Assert.Equal(0, CreditsManager.singleton.credits);
		Assert.True(WatchAdOnPlate());
		Assert.Equal(10, CreditsManager.singleton.credits);

		// shown again for a world unlock, on a plate without the world's name text: the world panel shows alone
		GameStatusSingleplayer.instance.unlockedWorld = 2;
		m_plate.unlockWorldNameText = null;
		MenuManager.instance.congratulationsMenu.FireFadeInEvent();
		Assert.True(m_plate.unlockWorld.activeSelf);
		Assert.False(m_plate.unlockOutOfCredits.activeSelf);
	}

	[Fact]
	public void TheNetworksTakeTurnsAndASkippedOrFailedAdPaysNothingButStillRestarts()
	{
		PlayLevel();
		Advertisement.testOnlyShowResult = ShowResult.Skipped;
		Assert.True(WatchAdOnPlate());
		Assert.Equal(0, CreditsManager.singleton.credits);
		// Vungle names no reward, so the default 10; Chartboost pays its own 1
		Assert.True(WatchAdOnPlate());
		Assert.True(WatchAdOnPlate());
		Assert.Equal(11, CreditsManager.singleton.credits);
		Advertisement.testOnlyShowResult = ShowResult.Failed;
		Assert.True(WatchAdOnPlate());
		Assert.Equal(11, CreditsManager.singleton.credits);
	}
}
