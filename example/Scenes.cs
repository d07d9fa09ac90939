// The start's scene builders: they play the engine's part of loading a scene, creating the objects and the
// inspector fields that the game's scripts read, for each scene the game loads by name.
using System;
using UnityEngine;

/// <summary>
/// Each builder here creates its scene's objects and fills the public fields the game's scripts
/// read. The object names form the paths Program finds by name, such as MenuManager/Menus/Main/Play
/// and Level/Can0, so renaming an object breaks the matching tap or throw in Program.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Both world entries in Boot name this scene, and it is registered under the same name below,
	/// so both worlds open one shared scene.
	/// </summary>
	public const string World = "World1";

	/// <summary>Registers every scene the game loads by name; "Boot" is the first scene.</summary>
	public static void Register()
	{
		// Each scene name is paired with the method that builds that scene's objects.
		EngineHost.RegisterScene("Boot", Boot);
		EngineHost.RegisterScene("Menu", Menu);
		// Loading needs no builder method of its own: one object with the Loading script is the
		// whole scene.
		EngineHost.RegisterScene("Loading", () => Make("Loading").AddComponent<Loading>());
		EngineHost.RegisterScene(World, WorldScene);
		EngineHost.RegisterScene("GUI", Gui);
		// Stage names are padded to two digits, so level 1 gives w1_01 and level 20 gives w1_20.
		// All twenty share the three-can Stage builder, and the w1 prefix matches levelName in
		// Boot's world entries.
		for (int level = 1; level <= 20; level++)
			EngineHost.RegisterScene(string.Format("w1_{0:d2}", level), Stage);
	}

	/// <summary>
	/// Every object in these scenes comes through here. x, y and z are offsets from the parent, or
	/// world coordinates when there is no parent.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition. Reversed, the offset would be applied in world
		// space and then kept in world space by the reparenting.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// There is no z argument, so objects made through Add sit at local z 0.
	/// </summary>
	static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
	{
		return Make(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// Adds a mesh filter and a mesh renderer with no mesh set, and returns the renderer for the
	/// callers that store it as an icon, bar, avatar or fade plane.
	/// </summary>
	static Renderer Plane(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		return go.AddComponent<MeshRenderer>();
	}

	/// <summary>A touchable button: a box on the GUI layer.</summary>
	static MenuButton Button(string name, Transform parent, float x, float y, ButtonType type, MenuObject activate = null, int value = 0)
	{
		// The box collider gives a tap something to hit. Program.Tap presses at the screen point
		// of the object's centre, which lies inside the 1.5 by 0.8 box.
		GameObject go = Make(name, parent, x, y);
		go.layer = LayerMask.NameToLayer("GUI");
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.8f, 0.2f);
		MenuButton button = go.AddComponent<MenuButton>();
		// buttonType picks what the press does and activateMenu names the page it opens (null
		// where none). intValue carries a world or level number counted from 1, as in the w + 1
		// and l + 1 passed below.
		button.buttonType = type;
		button.activateMenu = activate;
		button.intValue = value;
		return button;
	}

	static MenuObject MenuPage(string name, Transform parent, MenuType type, float x, float y = 0f)
	{
		// Pages are spread out in space: in the menu scene Main and Options sit at x 0, and the
		// others at 20, 40, 60, 80 and 100.
		MenuObject menu = Add<MenuObject>(name, parent, x, y);
		menu.menuType = type;
		// An empty array rather than null, so the field always holds an array.
		menu.pivots = new GameObject[0];
		return menu;
	}

	static CustomTextMesh Text(string name, Transform parent)
	{
		// The TextMesh goes on first, because CustomTextMesh requires one on its object and reads
		// and writes its text through it.
		GameObject go = Make(name, parent);
		go.AddComponent<TextMesh>();
		return go.AddComponent<CustomTextMesh>();
	}

	/// <summary>A prefab: kept under an inactive holder, as an asset is outside the scene.</summary>
	static T Prefab<T>(string name) where T : Component
	{
		// Each call makes its own inactive Prefabs holder. The component under it is therefore
		// inactive in the hierarchy, and its scripts do not wake until a copy is made.
		GameObject holder = Make("Prefabs");
		holder.SetActive(false);
		return Add<T>(name, holder.transform);
	}

	static TouchFX TouchFx()
	{
		TouchFX fx = Prefab<TouchFX>("TouchFX");
		fx.gameObject.AddComponent<ParticleSystem>();
		return fx;
	}

	/// <summary>
	/// This is a camera 10 units back at z -10, facing the z 0 plane where the pages and stages are
	/// built.
	/// </summary>
	static Camera MainCamera(string name)
	{
		Camera cam = Add<Camera>(name, null, 0f, 0f);
		cam.transform.position = new Vector3(0f, 0f, -10f);
		// The MainCamera tag lets Camera.main find this camera, which Program.Tap uses for screen
		// points outside the game.
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<CameraAnimator>();
		return cam;
	}

	static CameraFX Fader(Transform parent)
	{
		// The fade plane sits one unit ahead of its camera (local z 1), so its colour covers the
		// view. CameraFX colours and hides the renderer that Plane adds.
		GameObject go = Make("CameraFX", parent, 0f, 0f, 1f);
		go.tag = "cameraFX";
		Plane(go);
		return go.AddComponent<CameraFX>();
	}

	static void Boot()
	{
		// One object carries the settings and every manager. The loader gets its progress bar as a
		// child, and the bar gets its renderer as a child of that.
		GameObject settings = Make("GameSettings");
		GameSettings gs = settings.AddComponent<GameSettings>();
		// Two enabled worlds share the World1 scene and the w1 stage prefix, told apart by
		// levelNum and saveIdx. The third entry is disabled and fills only save index 3.
		gs.worlds = new[]
		{
			new WorldName { sceneName = World, fullNameID = "ID_WORLD_01", levelName = "w1", levelNum = 1, saveIdx = 1 },
			new WorldName { sceneName = World, fullNameID = "ID_WORLD_02", levelName = "w1", levelNum = 2, saveIdx = 2, unlockWorld = 30 },
			new WorldName { enabled = false, saveIdx = 3 },
		};
		gs.finalWorld = 2;
		settings.AddComponent<QualityManager>();
		settings.AddComponent<LocalizationManager>();
		settings.AddComponent<GameCenterWrapper>();
		settings.AddComponent<BrateZoGameServices>();
		settings.AddComponent<IDGoogleIABEventListener>();
		settings.AddComponent<IDRewardedAdsManager>();
		settings.AddComponent<CreditsManager>();
		settings.AddComponent<ReklamyManaga>();
		Make("DownloadObb").AddComponent<DownloadObb>();
		Loader loader = Make("Loader").AddComponent<Loader>();
		loader._ProgressBar = Add<ProgressBar>("ProgressBar", loader.transform);
		// The loader reaches its bar through _ProgressBar and the bar's renderer through _Bar, so
		// both links are set here.
		loader._ProgressBar._Bar = Plane(Make("Bar", loader._ProgressBar.transform));
	}

	static void Menu()
	{
		// This is the front end: a GUI camera with its fader, then a MenuManager with its sounds,
		// text and light, then each page with its buttons.
		Camera cam = MainCamera("GuiCamera");
		CameraFX fx = Fader(cam.transform);
		MenuManager mm = Make("MenuManager").AddComponent<MenuManager>();
		mm.guiCamera = cam.gameObject;
		mm.cameraFX = fx;
		mm.touchFX = TouchFx();
		mm.audio.clip = new AudioClip { name = "Music", length = 120f };
		mm.pressedSfx = new AudioClip { name = "Pressed" };
		mm.lockedSfx = new AudioClip { name = "Locked" };
		mm.swapScreenSfx = new AudioClip { name = "Swap" };
		mm.cameraSpringAnim = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		mm.collectedStars = Text("CollectedStars", mm.transform);
		mm.collectedStars.gameObject.AddComponent<GuiTogglePlate>();
		mm.mainLight = Make("MainLight").AddComponent<Light>();
		mm.mainLight.gameObject.AddComponent<Animation>();
		mm.mainLight.gameObject.AddComponent<MenuLight>();
		// Menus hangs under the MenuManager object, which puts every page at the path
		// MenuManager/Menus/<page>.
		Transform menus = Make("Menus", mm.transform).transform;
		// Home hangs under the camera, so it moves with the camera. The same object serves every
		// slider made below.
		MenuBack home = Add<MenuBack>("Home", cam.transform, -6f, 3f);

		// Main starts as both the main menu and the current menu. disableOnAwake is turned off for
		// Main only.
		MenuObject main = mm.mainMenu = mm.currentMenu = MenuPage("Main", menus, MenuType.Main, 0f);
		main.disableOnAwake = false;
		// Options stands 10 units above Main (y 10) rather than further along x.
		MenuObject options = MenuPage("Options", menus, MenuType.Options, 0f, 10f);
		MenuObject worlds = mm.worldSelector = MenuPage("Worlds", menus, MenuType.SelectWorld, 20f);
		MenuObject levels = mm.levelSelector = MenuPage("Levels", menus, MenuType.SelectLevel, 40f);
		// The bonus page uses the same SelectLevel type as the level selector and has no buttons
		// of its own.
		mm.bonusSevelSelector = MenuPage("Bonus", menus, MenuType.SelectLevel, 60f);
		mm.unlockWorlds = MenuPage("UnlockWorlds", menus, MenuType.UnlockWorlds, 80f);
		MenuObject info = MenuPage("Info", menus, MenuType.Info, 100f);
		// Only these four pages get a slider and a 60 by 10 collider. Its centre is set one unit
		// behind the page (z 1), behind the buttons' boxes at z 0 as seen from the camera at z
		// -10.
		foreach (MenuObject menu in new[] { main, options, worlds, levels })
		{
			MenuSlider menuSlider = menu.gameObject.AddComponent<MenuSlider>();
			menuSlider.guiCamera = cam.gameObject;
			menuSlider.homeIcon = home;
			menu.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 10f, 0.1f);
			menu.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 1f);
		}

		// Play opens the world selector. Program reaches it by the path
		// MenuManager/Menus/Main/Play.
		Button("Play", main.transform, 0f, 0f, ButtonType.Play, worlds);
		Button("Options", main.transform, 0f, -2f, ButtonType.Options, options);
		main.backButton = Button("Quit", main.transform, -4f, -3f, ButtonType.Quit);
		// UnlockAll is the only main-page button that also gets a renderer.
		Plane(mm.unlockAll = Button("UnlockAll", main.transform, 4f, -3f, ButtonType.UnlockAll, mm.unlockWorlds).gameObject);
		mm.removeAdsButton = Button("GetFull", main.transform, -4f, 2f, ButtonType.GetFull).gameObject;
		Button("Achievements", main.transform, 4f, 2f, ButtonType.Achievements);
		Button("Leaderboards", main.transform, 4f, 1f, ButtonType.Leaderboards);
		Button("Info", main.transform, -4f, 1f, ButtonType.None, info);
		// The endless-unlock object hangs under the camera and starts inactive.
		mm.unlockEndless = Add<MenuUnlockEndless>("UnlockEndless", cam.transform, 0f, 3f).gameObject;
		mm.unlockEndless.SetActive(false);

		options.previousMenu = main;
		options.backButton = Button("Back", options.transform, -4f, -3f, ButtonType.Back, main);
		// These three buttons have no button type; the MenuOption added to each and its OptionType
		// decide what they switch.
		Button("Sound", options.transform, -2f, 1f, ButtonType.None).gameObject.AddComponent<MenuOption>().type = OptionType.Sound;
		Button("Music", options.transform, 0f, 1f, ButtonType.None).gameObject.AddComponent<MenuOption>().type = OptionType.Music;
		Button("Cloud", options.transform, 2f, 1f, ButtonType.None).gameObject.AddComponent<MenuOption>().type = OptionType.iCloud;
		Button("Language", options.transform, 0f, -1f, ButtonType.SwitchLanguage);
		mm.resetButton = Button("Restart", options.transform, 2f, -1f, ButtonType.Restart);
		Button("Restore", options.transform, -2f, -1f, ButtonType.RestoreIAP);
		MenuScroll credits = Add<MenuScroll>("Credits", options.transform, 6f, 0f);
		// The credits scroll uses the box collider added to its own object.
		credits.scrollCollider = credits.gameObject.AddComponent<BoxCollider>();
		mm.credits = credits.gameObject;

		worlds.previousMenu = main;
		worlds.backButton = Button("Back", worlds.transform, -4f, -3f, ButtonType.Back, main);
		Button("Unlock", worlds.transform, 4f, 3f, ButtonType.Unlock);
		// The world selector reuses the MenuSlider added in the loop above. step spaces the worlds
		// 8 units apart, and range is set equal to one step.
		MenuSlider slider = worlds.slider = worlds.GetComponent<MenuSlider>();
		PadlockDestroyed padlock = Prefab<PadlockDestroyed>("PadlockDestroyed");
		slider.step = 8f;
		slider.range = slider.step;
		// Both arrays hold two entries, one per enabled world in Boot.
		slider.worldList = new MenuWorld[2];
		slider.dots = new GuiDot[2];
		for (int w = 0; w < 2; w++)
		{
			// World w sits at x w * 8 in the page, so World1 is at 0 and World2 at 8.
			MenuWorld world = slider.worldList[w] = Add<MenuWorld>("World" + (w + 1), worlds.transform, w * slider.step);
			world.padlock = Make("Padlock", world.transform);
			world.padlockPrefab = padlock;
			// Enter opens the level selector with the world number (1 or 2); Program taps World1's
			// Enter. Endless carries the same number but opens no page.
			world.buttons = new[] { Button("Enter", world.transform, 0f, 0f, ButtonType.World, levels, w + 1), Button("Endless", world.transform, 0f, -2f, ButtonType.Classic, null, w + 1) };
			Make("Label", world.buttons[1].transform).AddComponent<TextMesh>().gameObject.AddComponent<LocalizationTextMesh>().textID = "ID_M_024";
			// The dots sit at x -0.5 and 0.5 below the worlds and carry world numbers 1 and 2.
			GuiDot dot = slider.dots[w] = Button("Dot" + (w + 1), worlds.transform, w - 0.5f, -3f, ButtonType.Dot, null, w + 1).gameObject.AddComponent<GuiDot>();
			dot.icon = Plane(Make("Icon", dot.transform));
			dot.highlight = Plane(Make("Highlight", dot.transform));
		}

		levels.previousMenu = worlds;
		levels.backButton = Button("Back", levels.transform, -4f, -3f, ButtonType.Back, worlds);
		for (int l = 0; l < 20; l++)
		{
			// Twenty level buttons form a 5 by 4 grid. l % 5 gives x from -3.2 to 3.2 in steps of
			// 1.6, and l / 5 gives rows at y 2, 0.8, -0.4 and -1.6. For example, Level1 (l 0) sits
			// at (-3.2, 2) and Level20 (l 19) at (3.2, -1.6).
			MenuButton button = Button("Level" + (l + 1), levels.transform, (l % 5) * 1.6f - 3.2f, 2f - (l / 5) * 1.2f, ButtonType.Level, null, l + 1);
			MenuLevel level = button.gameObject.AddComponent<MenuLevel>();
			// Each level button holds its three star objects, a score text and a padlock.
			level.stars = new[] { Make("Star1", button.transform), Make("Star2", button.transform), Make("Star3", button.transform) };
			level.scoreText = Text("Score", button.transform);
			level.padlock = Make("Padlock", button.transform);
		}

		info.previousMenu = main;
		info.backButton = Button("Back", info.transform, -4f, -3f, ButtonType.Back, main);
		// The info page's texts, avatar and challenge button are all set on its MenuInfo.
		MenuInfo infoPage = info.gameObject.AddComponent<MenuInfo>();
		infoPage.collectedStars = Text("Stars", info.transform);
		infoPage.totalScore = Text("TotalScore", info.transform);
		infoPage.speedyValue = Text("Speedy", info.transform);
		infoPage.scoreToBeatNick = Text("Nick", info.transform);
		infoPage.scoreToBeatValue = Text("ToBeat", info.transform);
		infoPage.scoreToBeatAvatar = Plane(Make("Avatar", info.transform));
		infoPage.challengeButton = Button("Challenge", info.transform, 4f, -3f, ButtonType.None);
	}

	static void WorldScene()
	{
		// The scene shared by both worlds: a tagged camera with fader, blur and render layers, the
		// game status with its spawner, the lights and the shoot area. The cans come from Stage.
		Camera cam = MainCamera("Camera");
		Fader(cam.transform);
		cam.gameObject.AddComponent<CameraControl>().blurAnim = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		cam.gameObject.AddComponent<RenderLayers>();
		Add<BloomRenderer>("Bloom");
		GameObject level = Make("Game");
		GameStatusSingleplayer status = level.AddComponent<GameStatusSingleplayer>();
		// The ball prefab stays inactive under its holder. Gravity is off, so a spawned ball rests
		// until ThrowBalls turns gravity on.
		Ball ball = Prefab<Ball>("Ball");
		ball.gameObject.layer = LayerMask.NameToLayer("Balls");
		ball.gameObject.AddComponent<SphereCollider>();
		ball.gameObject.AddComponent<Rigidbody>().useGravity = false;
		// The Ball type keeps balls out of LevelFinished's count of knocked targets.
		ball.gameObject.AddComponent<DynamicObject>().type = DynamicObjectType.Ball;
		// There is one prefab only, so CreateBalls' clamp on ballsLevel always picks index 0.
		status.ballPrefabs = new[] { ball.gameObject };
		level.AddComponent<LevelSpawner>();

		LightManager lights = Add<LightManager>("Lights");
		lights.ballsSpecularLight = Add<Light>("Specular", lights.transform);
		lights.shadowProjector = Add<ShadowProjector>("Shadow", lights.transform);
		Transform setups = Make("LightSetups", lights.transform).transform;
		lights.defaultSetup = Add<LightSetup>("Day", setups);
		// Day and Night each hold two coefficients, the same count as the light probe array set
		// below.
		lights.defaultSetup.coefficients = new[] { 1f, 1f };
		LightSetup night = Add<LightSetup>("Night", setups);
		night.ambientColor = Color.blue;
		night.coefficients = new[] { 0f, 0f };
		LightmapSettings.lightProbes = new LightProbes { coefficients = new float[2] };
		// One light animation entry per stage, twenty in all, each going back and forth between
		// Day and Night over 4 seconds.
		lights.lightAnimSave = new LightAnimSave[20];
		for (int i = 0; i < 20; i++)
			lights.lightAnimSave[i] = new LightAnimSave { animPath = "Blend", animTime = 4f, wrapMode = WrapMode.PingPong, primaryLightSetupID = "Day", secondaryLightSetupID = "Night" };

		// The shoot area sits at y -1 with a 20 by 20 by 30 box. The box is a trigger, so balls
		// pass through it rather than bouncing off.
		ShootArea shoot = Add<ShootArea>("ShootArea", null, 0f, -1f);
		shoot.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 30f);
		shoot.GetComponent<BoxCollider>().isTrigger = true;
		shoot.leftBarrier = Make("Left", shoot.transform, -5f);
		shoot.rightBarrier = Make("Right", shoot.transform, 5f);
		// With the area at y -1, the spawn point lands at world (-1, -1, -2). CreateBalls lines up
		// further balls from there along ballSpacing.
		shoot.ballSpawnPoint = Make("Spawn", shoot.transform, -1f, 0f, -2f);
	}

	static void Gui()
	{
		// The in-game GUI camera hangs under a pivot at local z -10 and is not tagged MainCamera.
		Camera cam = Add<Camera>("GuiCamera", Make("GuiPivot").transform, 0f, 0f);
		cam.transform.localPosition = new Vector3(0f, 0f, -10f);
		cam.gameObject.AddComponent<CameraAnimator>();
		// A second MenuManager sits on an object named GUI, so Program's in-game paths read
		// GUI/Menus/<page>/<button>.
		MenuManager mm = Make("GUI").AddComponent<MenuManager>();
		mm.guiCamera = cam.gameObject;
		mm.touchFX = TouchFx();
		mm.pressedSfx = new AudioClip { name = "Pressed" };
		// The spring curve rises to 1 at 0.3 and falls back to 0 at 1.
		mm.cameraSpringAnim = new AnimationCurve(new UnityEngine.Keyframe(0f, 0f), new UnityEngine.Keyframe(0.3f, 1f), new UnityEngine.Keyframe(1f, 0f));
		mm.scoreText = Text("Score", Make("ScorePlate", Make("ScorePivot", mm.transform).transform).transform);
		mm.scoreTextGlow = Text("ScoreGlow", mm.transform);
		mm.scoreToBeatPivot = Make("ScoreToBeat", mm.transform);
		mm.scoreMyBest = Text("MyBest", mm.scoreToBeatPivot.transform);
		mm.scoreMyBestWP8 = Text("MyBestWP8", mm.scoreToBeatPivot.transform);
		mm.scoreToBeatNick = Text("Nick", mm.scoreToBeatPivot.transform);
		mm.scoreToBeatValue = Text("ToBeat", mm.scoreToBeatPivot.transform);
		mm.scoreToBeatAvatar = Plane(Make("Avatar", mm.scoreToBeatPivot.transform));
		Transform menus = Make("Menus", mm.transform).transform;
		// Main and Pause share x 100. Failed at 130, Balls at 150 and Congratulations at 160 stand
		// further off.
		MenuObject main = mm.mainMenu = mm.currentMenu = MenuPage("Main", menus, MenuType.GUIMain, 100f);
		MenuObject pause = MenuPage("Pause", menus, MenuType.GUIPause, 100f);
		// the menus a switch under the frozen GUI goes between stand near the main one: that switch only completes near
		MenuObject success = MenuPage("Success", menus, MenuType.GUISuccess, 101.8f);
		MenuObject failed = MenuPage("Failed", menus, MenuType.GUIFailed, 130f);
		MenuObject tutorial = MenuPage("Tutorial", menus, MenuType.GUITutorial, 98.2f);
		MenuObject balls = mm.ballSelector = MenuPage("Balls", menus, MenuType.GUIBalls, 150f);
		// These three pages carry tags, and each has Main as its previous menu.
		success.tag = "success"; failed.tag = "failed"; tutorial.tag = "tutorial";
		success.previousMenu = failed.previousMenu = tutorial.previousMenu = main;
		// The Pause button opens the pause page. Program reaches it as GUI/Menus/Main/Pause.
		Button("Pause", main.transform, 4f, 3f, ButtonType.Pause, pause);
		Button("Balls", main.transform, -4f, 3f, ButtonType.Show, balls);
		pause.previousMenu = main;
		pause.gameObject.AddComponent<GuiPause>();
		// Resume is the pause page's back button and leads to Main. Program taps it as
		// GUI/Menus/Pause/Resume.
		pause.backButton = Button("Resume", pause.transform, 0f, 1f, ButtonType.Back, main);
		Button("Restart", pause.transform, 0f, 0f, ButtonType.Restart);
		Button("Quit", pause.transform, 0f, -1f, ButtonType.Quit);
		success.gameObject.AddComponent<GuiSuccess>();
		Button("Next", success.transform, 0f, 1f, ButtonType.Next);
		Button("Restart", success.transform, 0f, 0f, ButtonType.Restart);
		Button("Quit", success.transform, 0f, -1f, ButtonType.Quit);
		Button("Share", success.transform, 3f, -2f, ButtonType.Share);
		// The failed page's plate carries an Animation component.
		failed.gameObject.AddComponent<GuiFailed>().plate = Make("Plate", failed.transform);
		failed.GetComponent<GuiFailed>().plate.AddComponent<Animation>();
		Button("Restart", failed.transform, 0f, 0f, ButtonType.Restart);
		Button("Quit", failed.transform, 0f, -1f, ButtonType.Quit);
		tutorial.backButton = Button("Back", tutorial.transform, 0f, 0f, ButtonType.Back, main);
		balls.previousMenu = main;
		balls.gameObject.AddComponent<GuiPause>();
		balls.backButton = Button("Back", balls.transform, -4f, -3f, ButtonType.Back, main);
		Button("Upgrade", balls.transform, 0f, 1f, ButtonType.UpgradeBall);
		Button("Skip", balls.transform, 0f, 0f, ButtonType.SkipLevel);
		Button("Powerup", balls.transform, 0f, -1f, ButtonType.Powerup);

		// The congratulations page holds one child per kind of unlock, matching the unlocked
		// fields in GameStatusSingleplayer.
		MenuObject plate = mm.congratulationsMenu = MenuPage("Congratulations", menus, MenuType.GUIUnlocked, 160f);
		mm.menuShadowProjector = Make("MenuShadow");
		GuiCongratulations congrats = plate.gameObject.AddComponent<GuiCongratulations>();
		congrats.pivot = Make("Pivot", plate.transform);
		congrats.pivot.AddComponent<Animation>();
		congrats.unlockWorld = Make("UnlockWorld", plate.transform);
		congrats.worldIcon = congrats.unlockWorld.AddComponent<MeshRenderer>();
		congrats.unlockWorldNameText = Make("Name", plate.transform).AddComponent<TextMesh>();
		congrats.unlockEndless = Make("UnlockEndless", plate.transform);
		congrats.unlockBuyFull = Make("BuyFull", plate.transform);
		congrats.unlockComingSoon = Make("ComingSoon", plate.transform);
		congrats.unlockOutOfCredits = Make("OutOfCredits", plate.transform);
		// The out-of-credits part starts hidden. Its Watch button has the Credits type.
		congrats.unlockOutOfCredits.SetActive(false);
		Button("Watch", congrats.unlockOutOfCredits.transform, 0f, 1f, ButtonType.Credits);
		congrats._AudienceHappy = Add<CustomAudioSource>("Crowd", plate.transform);
		// The crowd plays from a single cheer clip.
		congrats._AudienceHappy.data = new CustomAudioSourceData { clips = new[] { new AudioClip { name = "Cheer" } } };
		Button("Back", plate.transform, 0f, -1f, ButtonType.Back);
	}

	/// <summary>A stage: three cans in a row; its root is "Level", which the spawner clears on a restart.</summary>
	public static void Stage()
	{
		// The stage's root carries the LevelConfig that GameStatusSingleplayer finds by type.
		GameObject stage = Make("Level");
		stage.AddComponent<LevelConfig>();
		for (int i = 0; i < 3; i++)
		{
			// The cans stand at local x -1, 0 and 1, y 0, z 5, named Can0 to Can2, which
			// Program.ThrowBalls finds by Level/Can plus a counter from 0.
			GameObject can = Make("Can" + i, stage.transform, i - 1f, 0f, 5f);
			can.layer = LayerMask.NameToLayer("Dynamic");
			can.AddComponent<BoxCollider>();
			// Gravity is off, so the cans stand still. The DynamicObject keeps its default type,
			// Can, and knockDistance 0.5, so a can counts as knocked once it moves more than 0.5
			// from where it woke.
			can.AddComponent<Rigidbody>().useGravity = false;
			can.AddComponent<DynamicObject>();
		}
	}
}
