/*
 * Drives whole level sessions through the game's own GUI. Most facts boot to the menu, enter the
 * first level of the first world, and then either tap buttons by their scene paths or throw balls.
 * Each then checks what the singleplayer status, menu manager and settings singletons hold. The
 * static properties below read live state on every access, so they see the current objects after a
 * restart or reload. After a tap that loads a scene, a Run of a few seconds comes before the
 * asserts.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Read again on every access rather than kept in a field, so each read sees whatever instance
	/// is current after Restart or Next reloads the stage.
	/// </summary>
	static GameStatusSingleplayer Status { get { return GameStatusSingleplayer.instance; } }
	/// <summary>
	/// Counts live Ball objects in all loaded scenes. The stage registered in the first fact asks
	/// for 1 ball, and the stages in the other facts give 3.
	/// </summary>
	static int Balls { get { return Object.FindObjectsOfType<Ball>().Length; } }

	[Fact]
	public void LevelButtonLoadsTheWorldTheGuiAndTheNamedStageThenStartsIt()
	{
		string stage = null;
		// Replaces the w1_01 stage with one that records that it was loaded and builds a Level
		// object whose config asks for a single ball. This lets the asserts tell that the named
		// stage came in on top of World1.
		EngineHost.RegisterScene("w1_01", () =>
		{
			stage = "w1_01";
			Scenes.Make("Level").AddComponent<LevelConfig>().balls = 1;
		});
		Boot();
		EnterLevel1();
		Assert.Equal("World1", Loading.loadLevel);
		Assert.Equal("World1", Application.loadedLevelName);
		Assert.Equal("w1_01", stage);
		Assert.True(MenuManager.isGame);
		Assert.Equal("Success", Status.guiSuccess.name);
		Assert.Equal("Failed", Status.guiFailed.name);
		Assert.Equal("Tutorial", Status.guiTutorial.name);
		Assert.Same(MenuManager.instance.scoreText, Status.scoreText);
		// Loading.instance converting to false shows that the loading screen object is gone once
		// the stage has started.
		Assert.False(Loading.instance);
		Assert.False(GameStatusSingleplayer.isLoading);
		Assert.Equal(1, Balls);
		Assert.Same(Object.FindObjectOfType<Ball>(), Status.selectedBall);
		Assert.True(LightManager.instance.LightmapLerp < 1f);
	}

	[Fact]
	public void PauseBlursAndFreezesResumeLetsGoRestartAndQuit()
	{
		Boot();
		EnterLevel1();
		// Kept before pausing so its isKinematic flag can show the freeze: pause makes this body
		// kinematic and resume releases it.
		Rigidbody can = GameObject.Find("Level/Can0").rigidbody;
		Tap("GUI/Menus/Main/Pause");
		Assert.True(Status.IsPaused());
		Assert.Equal("Pause", MenuManager.instance.currentMenu.name);
		Assert.True(CameraControl.instance.blurShow);
		Assert.True(can.isKinematic);
		Tap("GUI/Menus/Pause/Resume");
		Assert.False(Status.IsPaused());
		Assert.False(CameraControl.instance.blurShow);
		Assert.False(can.isKinematic);
		Assert.Equal("Main", MenuManager.instance.currentMenu.name);
		Assert.True(MenuManager.instance.IsInputEnabled());

		// Moves the ball to a spot no fresh ball would be in, so after Restart the asserts can
		// prove every ball was built again rather than kept.
		Object.FindObjectOfType<Ball>().transform.position = Vector3.one * 50f;
		Tap("GUI/Menus/Main/Pause");
		Tap("GUI/Menus/Pause/Restart");
		// Restart reloads the stage, and 4 seconds of run time let the reload finish before the
		// balls are counted.
		Run(4f);
		Assert.False(Status.IsPaused());
		Assert.False(CameraControl.instance.blurShow);
		Assert.Equal(3, Balls);
		Assert.DoesNotContain(Object.FindObjectsOfType<Ball>(), b => b.transform.position == Vector3.one * 50f);
		Assert.Equal("Main", MenuManager.instance.currentMenu.name);
		Assert.True(MenuManager.instance.IsInputEnabled());

		Tap("GUI/Menus/Main/Pause");
		Assert.True(Status.IsPaused());
		Tap("GUI/Menus/Pause/Quit");
		Run(4f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(MenuManager.isGame);
		Assert.Equal(1f, AudioListener.volume);	// faded out with the level, back with the menu
	}

	[Fact]
	public void FailedRestartsSuccessSavesAndGoesToTheNextLevel()
	{
		Boot();
		EnterLevel1();
		int cans = GameSettings.instance.cansTotal;
		// With aim false the throws miss, so the level ends on the Failed menu and level 0 keeps 0
		// stars.
		Program.ThrowBalls(false);
		Assert.Equal("Failed", MenuManager.instance.currentMenu.name);
		Assert.Equal(0, GameSettings.instance.GetLevelStars(0));
		Tap("GUI/Menus/Failed/Restart");
		Run(4f);
		Assert.Equal("Main", MenuManager.instance.currentMenu.name);
		Assert.Equal(3, Balls);

		Program.ThrowBalls(true);
		Assert.Equal("Success", MenuManager.instance.currentMenu.name);
		// A full win of the first stage gives 300 points and 3 stars, and each of the 3 knocked
		// cans adds one to the can total.
		Assert.Equal(300, GameSettings.instance.GetLevelScore(0));
		Assert.Equal(3, GameSettings.instance.GetLevelStars(0));
		Assert.Equal(cans + 3, GameSettings.instance.cansTotal);
		// Winning only the first level unlocks no world here, so the Success screen's unlocked
		// flag stays false.
		Assert.False(GuiSuccess.unlocked);

		Tap("GUI/Menus/Success/Next");
		Run(4f);
		Assert.Equal(1, GameSettings.instance.selectedLevel);
		Assert.Equal("Main", MenuManager.instance.currentMenu.name);
		Assert.Equal(3, Balls);
		// Outside the endless mode the score belongs to one level, so the next level starts again
		// from 0.
		Assert.Equal(0, Status.GetScore());
	}

	[Fact]
	public void WinningThatUnlocksAWorldShowsTheCongratulationsPlateOnTheWayOut()
	{
		Boot();
		EnterLevel1();
		// Sets the unlockWorld value of world index 1 to 3, which the single three-star win then
		// meets. That world then reports as unlocked world number 2.
		GameSettings.instance.worlds[1].unlockWorld = 3;
		MenuManager mm = MenuManager.instance;
		MenuObject plate = mm.congratulationsMenu;
		GuiCongratulations congrats = plate.GetComponent<GuiCongratulations>();
		// The first clip of the happy-audience sound is kept so the fact can check that the plate
		// plays it when shown.
		AudioClip cheer = congrats._AudienceHappy.data.clips[0];

		Program.ThrowBalls(true);
		Assert.Equal(2, Status.unlockedWorld);
		Assert.Equal(2, MenuManager.WorldUnlock);
		Assert.True(GuiSuccess.unlocked);
		// After an unlock, Quit shows the congratulations plate before the menu scene loads; Back
		// on the plate finishes the way out.
		Tap("GUI/Menus/Success/Quit");
		Run(1f);
		Assert.Same(plate, mm.currentMenu);
		Assert.True(congrats.unlockWorld.activeSelf);
		Assert.False(congrats.unlockEndless.activeSelf);
		Assert.Contains(cheer, AudioSource.played);
		Assert.Equal(GameSettings.instance.GetFullName(1), congrats.unlockWorldNameText.text);
		Tap("GUI/Menus/Congratulations/Back");
		Run(4f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void EndlessGameOpensOnTheTutorialWhoseBackCreatesTheBallsAndNextGoesOnToTheNextStage()
	{
		EngineHost.RegisterScene("w1_01", () =>
		{
			Scenes.Stage();
			// The stage is built as usual, and its config's showTurorial flag makes the level open
			// on the Tutorial menu with no balls made yet.
			GameObject.Find("Level").GetComponent<LevelConfig>().showTurorial = true;
		});
		Boot();
		GameSettings gs = GameSettings.instance;
		gs.enableTutorials = true;
		gs.worldSettings[0].unlockedEndless = true;
		gs.selectedWorld = 0;
		// A stored classic best of 700 must show in the menu's best-score text after the endless
		// start.
		gs.SetScoreClassic(700);
		Tap("MenuManager/Menus/Main/Play");
		Tap("MenuManager/Menus/Worlds/World1/Endless");
		Run(4f);
		MenuManager mm = MenuManager.instance;
		Assert.Equal(GameMode.Classic, GameStatusSingleplayer.gameMode);
		Assert.Equal(0, gs.selectedLevel);
		Assert.Equal("700", mm.scoreMyBest.text);
		Assert.Equal("Tutorial", mm.currentMenu.name);
		Assert.Equal(0, Balls);
		Tap("GUI/Menus/Tutorial/Back");
		Run(1f);
		Assert.Equal(3, Balls);
		Assert.False(Status.IsPaused());
		Assert.Equal("Main", mm.currentMenu.name);

		Program.ThrowBalls(true);
		Tap("GUI/Menus/Success/Next");
		Run(4f);
		Assert.Equal(1, gs.selectedLevel);
		// In Classic mode the score carries across stages, so the 300 from the first win is still
		// there at level 1.
		Assert.Equal(300, Status.GetScore());
		Assert.Equal("Main", mm.currentMenu.name);
		Assert.True(mm.IsInputEnabled());
		Tap("GUI/Menus/Main/Pause");
		Assert.Equal("Pause", mm.currentMenu.name);
	}

	[Fact]
	public void BallShopSellsUpgradesSkipsAndPowerUpsForCans()
	{
		Boot();
		EnterLevel1();
		GameSettings gs = GameSettings.instance;
		// A copy of the first ball prefab, placed under the same parent, is the only power-up on
		// sale, for 100 cans.
		GameObject big = Object.Instantiate(Status.ballPrefabs[0]) as GameObject;
		big.transform.parent = Status.ballPrefabs[0].transform.parent;
		Status.ballPowerups = new[] { new ShopItem { cost = 100, prefab = big } };
		Run(0.1f);
		gs.cansTotal = 1000;
		Tap("GUI/Menus/Main/Balls");
		// An upgrade from level 0 costs 500 cans and closes the shop back to Main. The culling
		// mask of -1 shows the camera renders every layer again.
		Tap("GUI/Menus/Balls/Upgrade");
		Assert.Equal(1, gs.ballsLevel);
		Assert.Equal(500, gs.cansTotal);
		Assert.Equal("Main", MenuManager.instance.currentMenu.name);
		Assert.Equal(-1, CameraControl.instance.camera.cullingMask);

		// At level 4 the upgrade is refused, and both the level and the cans stay as they were.
		gs.ballsLevel = 4;
		Tap("GUI/Menus/Main/Balls");
		Tap("GUI/Menus/Balls/Upgrade");
		Assert.Equal(4, gs.ballsLevel);
		Assert.Equal(500, gs.cansTotal);

		Ball old = Status.selectedBall;
		Tap("GUI/Menus/Main/Balls");
		// Buying the power-up costs its 100 cans, destroys the old selected ball and selects a new
		// one, while the level still holds 3 balls.
		Tap("GUI/Menus/Balls/Powerup");
		Assert.Equal(400, gs.cansTotal);
		Assert.False(old);
		Assert.NotSame(old, Status.selectedBall);
		Assert.Equal(3, Balls);

		// With 40 cans Skip changes nothing and the shop stays open. With 60 cans it charges 50
		// and moves on to level 1.
		gs.cansTotal = 40;
		Tap("GUI/Menus/Main/Balls");
		Tap("GUI/Menus/Balls/Skip");
		Run(3f);
		Assert.Equal(0, gs.selectedLevel);
		Assert.Equal(40, gs.cansTotal);
		gs.cansTotal = 60;
		Tap("GUI/Menus/Balls/Skip");
		Run(5f);
		Assert.Equal(10, gs.cansTotal);
		Assert.Equal(1, gs.selectedLevel);
	}
}
