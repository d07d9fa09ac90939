/*
 * Checks menu navigation on the menu scene: taps, Escape, horizontal swipes, the world slider, the
 * options toggles and the unlock sequences that play on return from a level. Swipe and Escape
 * build input from raw mouse and key states. Button joins the Menus prefix to a relative path to
 * find a button in the hierarchy. Camera x shows which page is on screen: 0 for main, 20 for the
 * first world and 28 for the second.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	const string Menus = "MenuManager/Menus/";

	static MenuManager Mm { get { return MenuManager.instance; } }
	static float CamX { get { return Camera.main.transform.position.x; } }

	/// <summary>Presses above the buttons and slides the finger by dx pixels; lifts it after if release.</summary>
	static void Swipe(float dx, bool release = true)
	{
		Vector3 p = new Vector3(Screen.width * 0.5f, Screen.height * 0.75f, 0f);
		Input.mousePosition = p;
		Input.SetMouseButton(0, true);
		Run(0.1f);
		// The slide is split into 5 equal steps of 0.05 seconds each, so a dx of -100 moves 20
		// pixels per step instead of jumping.
		for (int i = 0; i < 5; i++)
		{
			p.x += dx / 5f;
			Input.mousePosition = p;
			Run(0.05f);
		}
		// Without release the finger stays down so the caller can read the camera mid-drag. With
		// release, 2 seconds let the snap finish.
		if (!release) return;
		Input.SetMouseButton(0, false);
		Run(2f);
	}

	static void Escape()
	{
		// The key is held for 0.1 seconds, then 1.5 seconds run so the back transition ends before
		// the caller checks.
		Input.SetKey(KeyCode.Escape, true);
		Run(0.1f);
		Input.SetKey(KeyCode.Escape, false);
		Run(1.5f);
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so the button and all its parents must be
	/// active for this lookup to work.
	/// </summary>
	static MenuButton Button(string path) { return GameObject.Find(Menus + path).GetComponent<MenuButton>(); }

	[Fact]
	public void TapsRunTheirHandlersWithSoundsLockedOnesOnlySoundAndEscapeGoesBack()
	{
		Boot();
		AudioSource.played.Clear();
		Tap(Menus + "Main/Play");
		Assert.Contains(Mm.pressedSfx, AudioSource.played);
		Assert.Equal(Mm.worldSelector, Mm.currentMenu);
		Assert.Equal(20f, CamX, 2);
		Assert.True(Mm.IsInputEnabled());

		Tap(Menus + "Worlds/World1/Enter");
		Assert.Equal(Mm.levelSelector, Mm.currentMenu);
		Assert.Equal(Mm.levelSelector.transform.position.y, Camera.main.transform.position.y, 2);
		// the fade-in locked every level past the first
		Assert.False(Button("Levels/Level1").locked);
		Assert.True(Button("Levels/Level2").locked);
		AudioSource.played.Clear();
		// A locked button plays only the locked sound and leaves the menu where it is.
		Tap(Menus + "Levels/Level2");
		Assert.Contains(Mm.lockedSfx, AudioSource.played);
		Assert.DoesNotContain(Mm.pressedSfx, AudioSource.played);
		Assert.Equal(Mm.levelSelector, Mm.currentMenu);

		Escape();
		Assert.Equal(Mm.worldSelector, Mm.currentMenu);
		Escape();
		Assert.Equal(Mm.mainMenu, Mm.currentMenu);
		Assert.Equal(0f, CamX, 2);
	}

	[Fact]
	public void MenuDragFiresTheButtonOfTheSwipeDirectionOnlyPastItsDistance()
	{
		Boot();
		GameObject pad = Scenes.Make("Pad", Mm.mainMenu.transform, 0f, 0f, 1f);
		// A 40 by 20 pad in front of the main menu takes the drags. A left swipe fires
		// activateLeft (Options) only past the distance: -2 pixels does not reach it and -100
		// does.
		pad.AddComponent<BoxCollider>().size = new Vector3(40f, 20f, 0.1f);
		MenuDrag drag = pad.AddComponent<MenuDrag>();
		drag.guiCamera = Camera.main;
		drag.activateLeft = Button("Main/Options");
		drag.activateRight = Button("Main/Play");
		Swipe(-2f);
		Assert.Equal(Mm.mainMenu, Mm.currentMenu);
		Swipe(-100f);
		Assert.Equal(MenuType.Options, Mm.currentMenu.menuType);
	}

	[Fact]
	public void WorldSliderDragsSnapsLightsDotAndLightRubberBandsAtEndsAndFollowsTheSave()
	{
		Boot();
		MenuSlider slider = Mm.worldSelector.slider;
		// Tinting world 2 red lets the check after the snap see the main light take that color,
		// with its green below 0.01.
		slider.worldList[1].lightColor = Color.red;
		Tap(Menus + "Main/Play");
		Assert.True(Button("Worlds/World2/Enter").locked);
		Assert.True(Button("Worlds/World2/Endless").locked);
		Assert.True(slider.worldList[1].padlock.activeSelf);

		// Held mid-drag, a -100 pixel slide moves the camera between 0.5 and 7 units. That amount
		// is kept for the check at the far end.
		Swipe(-100f, false);
		float moved = CamX - 20f;
		Assert.InRange(moved, 0.5f, 7f);
		Input.SetMouseButton(0, false);
		Run(2f);
		// On release the slider snaps to world 2 at x 28, and the two dots swap their highlight
		// alpha.
		Assert.Equal(28f, CamX, 1);
		Assert.Equal(1f, slider.dots[1].highlight.material.color.a, 1);
		Assert.Equal(0f, slider.dots[0].highlight.material.color.a, 1);
		Assert.True(Mm.mainLight.color.g < 0.01f);

		// past the last world the camera follows half the finger, then springs back
		Swipe(-100f, false);
		// At the last world the same slide moves the camera by half as much, and release returns
		// it to 28.
		Assert.Equal(28f + moved / 2f, CamX, 1);
		Input.SetMouseButton(0, false);
		Run(2f);
		Assert.Equal(28f, CamX, 1);

		// Dot1 takes the slider back to the first world at x 20.
		Tap(Menus + "Worlds/Dot1");
		Run(1f);
		Assert.Equal(20f, CamX, 1);
		Assert.Equal(1f, slider.dots[0].highlight.material.color.a, 1);

		// Raising unlockedWorld and then reopening the world page clears World2's lock and
		// padlock, because the page reads the save when it opens.
		GameSettings.instance.unlockedWorld = 2;
		Escape();
		Tap(Menus + "Main/Play");
		Assert.False(Button("Worlds/World2/Enter").locked);
		Assert.False(slider.worldList[1].padlock.activeSelf);
	}

	[Fact]
	public void OptionsToggleSoundMusicCloudAndLanguageAndKeepThemOverARestart()
	{
		Boot();
		Tap(Menus + "Main/Options");
		Assert.True(Mm.audio.isPlaying);
		string english = LocalizationManager.singleton.GetText("ID_SYS_003");
		Tap(Menus + "Options/Sound");
		Tap(Menus + "Options/Music");
		Tap(Menus + "Options/Cloud");
		// Each option is a toggle: one tap each turns sound and music off, the cloud on and the
		// language to Polish.
		Tap(Menus + "Options/Language");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Mm.audio.isPlaying);
		Assert.True(GameSettings.useICloud && iCloudPrefsWrapper.CloudEnabled);
		string polish = LocalizationManager.singleton.GetText("ID_SYS_002");
		Assert.Equal("Brak połączenia z internetem.", polish);
		Tap(Menus + "Options/Back");
		Tap(Menus + "Main/Play");	// a page that was hidden at the switch shows the new language
		Assert.Equal("Bez końca", GameObject.Find(Menus + "Worlds/World1/Endless/Label").GetComponent<TextMesh>().text);

		// NewRun then Boot starts the game again on the same saved prefs, and the toggled settings
		// must survive it. A second tap on Sound and on Language turns them back.
		NewRun();
		Boot();
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Mm.audio.isPlaying);
		Assert.Equal(polish, LocalizationManager.singleton.GetText("ID_SYS_002"));
		Tap(Menus + "Main/Options");
		Tap(Menus + "Options/Sound");
		Tap(Menus + "Options/Language");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("No internet connection.", LocalizationManager.singleton.GetText("ID_SYS_002"));
	}

	[Fact]
	public void BackFromALevelThatUnlockedAWorldAndEndlessTheirSequencesPlayAndGiveTheTouchBack()
	{
		Boot();
		GameSettings.instance.selectedWorld = 0;
		GameSettings.instance.unlockedWorld = 2;
		// Both static unlock values set to 2 before Menu loads make the menu open on the world
		// selector and play the world and endless unlock sequences.
		MenuManager.WorldUnlock = 2;
		MenuManager.EndlessUnlock = 2;
		Application.LoadLevel("Menu");
		Run(3.5f);
		Assert.Equal(Mm.worldSelector, Mm.currentMenu);
		MenuButton world2 = Button("Worlds/World2/Enter");
		Assert.True(Mm.unlockEndless.activeSelf);
		// Input stays off while the endless unlock shows, and comes back once it ends and
		// EndlessUnlock is reset to 0.
		Assert.False(Mm.IsInputEnabled());
		Run(3f);
		Assert.False(Mm.unlockEndless.activeSelf);
		Assert.Equal(0, MenuManager.EndlessUnlock);
		Assert.True(Mm.IsInputEnabled());

		Escape();
		// World2 stays locked until the world page is opened again; its unlock sequence then
		// plays, clears WorldUnlock and unlocks the button.
		Assert.True(world2.locked);
		Tap(Menus + "Main/Play");
		Run(2f);
		Assert.Equal(0, MenuManager.WorldUnlock);
		Assert.False(world2.locked);
		Assert.True(Mm.IsInputEnabled());
	}
}
