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

	/// <summary>Plays level 1 and adds the congratulations plate the GUI scene lacks, with its out-of-credits offer.</summary>
	void PlayLevel()
	{
		Boot();
		Tap("MenuManager/Menus/Main/Play");
		Tap("MenuManager/Menus/Worlds/World1/Enter");
		Tap("MenuManager/Menus/Levels/Level1");
		Run(2f);
		MenuManager mm = MenuManager.instance;
		MenuObject menu = mm.congratulationsMenu = Scenes.Make("Unlocked", GameObject.Find("GUI/Menus").transform, 160f).AddComponent<MenuObject>();
		menu.menuType = MenuType.GUIUnlocked;
		menu.pivots = new GameObject[0];
		mm.menuShadowProjector = Scenes.Make("Shadow");
		m_plate = menu.gameObject.AddComponent<GuiCongratulations>();
		m_plate.pivot = Scenes.Make("Pivot", menu.transform);
		m_plate.pivot.AddComponent<Animation>();
		m_plate.unlockWorld = Scenes.Make("World", menu.transform);
		m_plate.unlockEndless = Scenes.Make("Endless", menu.transform);
		m_plate.unlockOutOfCredits = Scenes.Make("OutOfCredits", menu.transform);
		m_plate.unlockOutOfCredits.SetActive(false);
		m_watch = Scenes.Make("Watch", m_plate.unlockOutOfCredits.transform);
		m_watch.layer = LayerMask.NameToLayer("GUI");
		m_watch.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.8f, 0.2f);
		m_watch.AddComponent<MenuButton>().buttonType = ButtonType.Credits;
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
