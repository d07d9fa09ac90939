/*
 * Keeps the game's settings and saved progress in one MonoBehaviour that persists across scenes.
 * Awake counts the enabled worlds, reads screen metrics, and on the first instance loads one
 * WorldSettings record per world and sums the totals. Most accessors read or write the level
 * records of the world and level picked through selectedWorld and selectedLevel, clamping indices
 * first. Scalar values are written to prefs by their property setters, and Save flushes the
 * wrapper store and reports leaderboard scores. With cloud sync on, local and cloud values are
 * merged by keeping the larger number: at once in menus, or deferred during play until merged by
 * the next menu-time change or OnDisable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The instance assigned to the static instance field survives scene loads; any later copy destroys
/// its own GameObject during Awake.
/// </summary>
public class GameSettings : MonoBehaviour {
	public bool enableTutorials = false;
	public bool buildForScreenshots = false;
	public bool leftHandedPlayer = false;

	/// <summary>
	/// Awake overwrites this with the number of enabled worlds plus one, so the Inspector value is
	/// not used; it sets the size of worldSettings and the bound of most world loops.
	/// </summary>
	[HideInInspector]
	public int maxWorlds = 5;
	public int finalWorld = 9;
	public int androidFreeWorlds = 4; //--- For free on android or free mode. Show if user purchase the total version
	public int androidFreeLevel = 13; //--- For free on android or free mode
	/// <summary>
	/// Count of entries in worlds whose enabled flag is set, rebuilt from zero in each Awake.
	/// </summary>
	private int activeWorlds = 0;
	public WorldName[] worlds;
	public float timeBonus = 1000.0f;
	public int twitterCans;
	public int facebookCans;
	public string moreGamesIOS;
	public string moreGamesAndroid;

	/// <summary>
	/// One progress record per world index, created by Load and filled from each world's saveIdx;
	/// indices here match indices into worlds.
	/// </summary>
	[HideInInspector]
	public WorldSettings[] worldSettings;
	/// <summary>
	/// Set by the first Awake; other code reaches the settings through it.
	/// </summary>
	public static GameSettings instance;

	private int ballsLevel_local;
	[HideInInspector]
	public int totalStars=0;//overall
	[HideInInspector]
	public int totalScore=0;//overall
	private int cansTotal_local = 0;
	[HideInInspector]
	public bool isNewGame;
	[HideInInspector]
	public bool randomClassicLevels;
	public bool customClassicLevels;
	private int selectedWorld_local = 0;
	private int selectedLevel_local = 0;
	public static float aspectRatio = 1.0f;
	/// <summary>
	/// The setter stores the flag as 1 or 0 under a secure key, and Awake reads that key back, so
	/// setting it also persists it.
	/// </summary>
	public static bool fullVersion
	{
		get {
			return fullVersion_local;
		}
		set
		{
			fullVersion_local = value;
			PlayerPrefsWrapper.SetIntSecure("FullVersion", value ? 1 : 0);
		}
	}
	private bool iapUnlockAll_local = false;
	private int unlockedWorld_local = 0;
	/// <summary>
	/// Holds one more than the highest unlocked world index: CheckWorldUnlocked stores i + 1, and
	/// RefreshICloud_Global defaults it to 1. The setter always writes the local secure key, and
	/// writes the cloud copy only while useICloud is on.
	/// </summary>
	public int unlockedWorld 
	{
		get{
			return unlockedWorld_local;
		}
		
		set {
			unlockedWorld_local = value;
			PlayerPrefsWrapper.SetIntSecure("unlockedWorld", unlockedWorld_local);
			if(useICloud)
				PlayerPrefsWrapper.SetIntSecureCloud ("unlockedWorld", unlockedWorld_local);
		}
	}
	/// <summary>
	/// Setting true also writes the cloud key even when useICloud is off; setting false clears only
	/// the local value.
	/// </summary>
	public bool iapUnlockAll 
	{
		get{
			return iapUnlockAll_local;
		}
		
		set {
			iapUnlockAll_local = value;
			if(value)
				PlayerPrefsWrapper.SetIntSecureCloud("iap_UnlockAll", 1);
			PlayerPrefsWrapper.SetIntSecure("iap_UnlockAll", value? 1 : 0);
		}
	}
	private static bool fullVersion_local = false;
	
	public static float screenSize = 24.0f;// in inches
	public static float dpi; // dots per inch
	public static bool isTablet;
	public static bool hiendDevice = true;
	private int statsCansKnocked_local = 0;
	/// <summary>
	/// Writes the secure pref only when the value changes; statsBallsThrown, ballsLevel and
	/// cansTotal follow the same pattern.
	/// </summary>
	public int statsCansKnocked 
	{
		get{
			return statsCansKnocked_local;
		}
		
		set {
			if(statsCansKnocked_local != value)
				SecurePrefs.SetInt("statsCansKnocked", value);
			statsCansKnocked_local = value;
		}
	}
	private int statsBallsThrown_local = 0;
	public int statsBallsThrown 
	{
		get{
			return statsBallsThrown_local;
		}
		
		set {
			if(statsBallsThrown_local != value)
				SecurePrefs.SetInt("statsBallsThrown", value);
			statsBallsThrown_local = value;
		}
	}
	public static bool useICloud = false;
	public static string menuSceneName = "Menu";
	public static string gameIDPrefix = "CK3_";
	private static Vector2 m_vScreenResolution;
	public static float masterVolume;
	public static float musicVolume;
	public static bool demoVersion;
	public static int launchNo;
	private static float m_fTouchScreenScale = 1.0f;
	/// <summary>
	/// Collects the keys reported by the cloud change event until MergeICloudData processes and
	/// clears them.
	/// </summary>
	private List<string> iCloudKeysChangedList;
	public bool iCloudKeysChanged = false;// Flag to inform User that some keys were changed while the in-game
	public MarketingAvatar[] marketingAvatars;

	/// <summary>
	/// Stored in plain PlayerPrefs, unlike the secure progress keys. A value of -1 means no world
	/// is chosen; the many accessors that clamp and assign it back turn -1 into 0 and write that to
	/// the pref.
	/// </summary>
	public int selectedWorld 
	{
		get{
			return selectedWorld_local;
		}
		
		set {
			if(selectedWorld_local != value)
				PlayerPrefs.SetInt("selectedWorld", value);
			selectedWorld_local = value;
		}
	}
	/// <summary>
	/// Zero-based level index, usually 0 to 19; the setter writes the pref even when the value is
	/// unchanged.
	/// </summary>
	public int selectedLevel 
	{
		get{
			return selectedLevel_local;
		}
		
		set {
			PlayerPrefs.SetInt("selectedLevel", value);
			selectedLevel_local = value;
		}
	}
	
	public int ballsLevel//global
	{
		get{
			return ballsLevel_local;
		}
		
		set {
			if(ballsLevel_local != value)
				SecurePrefs.SetInt("ballsLevel", value);
			ballsLevel_local = value;
		}
	}
	
	public int cansTotal //global
	{
		get{
			return cansTotal_local;
		}
		
		set {
			if(cansTotal_local != value)
				SecurePrefs.SetInt("cansTotal", value);
			cansTotal_local = value;
		}
	}

	/// <summary>
	/// The order matters: activeWorlds must be counted before maxWorlds is derived, and maxWorlds
	/// must be set before Load sizes worldSettings by it.
	/// </summary>
	void Awake()
	{
		iCloudPrefsWrapper.Init();

		GameSettings.useICloud = false;
		
		activeWorlds = 0;

		iCloudKeysChangedList = new List<string>();
		demoVersion = false;
		menuSceneName = "Menu";
		gameIDPrefix = "CK3_";
		GameSettings.fullVersion = PlayerPrefsWrapper.GetIntSecure("FullVersion",0) != 0;
		m_vScreenResolution = new Vector2(Screen.width, Screen.height);
		// For example, a worlds array of six entries with four enabled gives activeWorlds 4 and
		// maxWorlds 5.
		foreach(WorldName w in worlds)
			activeWorlds += w.enabled? 1 : 0;
		
		maxWorlds = activeWorlds + 1;
		// These lines run before the singleton check, so a duplicate instance's Awake also
		// increments the launch counter.
		launchNo = PlayerPrefsWrapper.GetIntSecure("GameLaunchNo",0);
		PlayerPrefsWrapper.SetIntSecure("GameLaunchNo", launchNo + 1);
		// The cloud switch comes from a plain pref set elsewhere; it must be read before Load,
		// whose RefreshICloud_Global consults it.
		GameSettings.useICloud = PlayerPrefs.GetInt("EnableiCloud",0) != 0;

		// Cleared so the singleton branch below always runs Load for the first instance.
		worldSettings = null;

		float width = Screen.width;
		float height = Screen.height;
		float dpi = Screen.dpi;
		GameSettings.aspectRatio = width / height;

		// Queries Android's Configuration.screenLayout through JNI; masking with 15 keeps the
		// screen-size bits, and a size above 3 (the xlarge category) marks a tablet. isTablet is
		// never set back to false here.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources"))
				{
					using (AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration"))
					{
						int screenLayoutSize = configuration.Get<int>("screenLayout") & 15;
						if (screenLayoutSize > 3)
						{
							isTablet = true;
						}
					}
				}
			}
		}

		// set DPI with forced replacement if iOS simulator did not return real DPI

		GameSettings.dpi = dpi;
		// A zero or negative reported DPI would make the size division below meaningless, so a
		// fixed value is used instead.
		if( dpi <= 0 )
				{
						dpi = GameSettings.dpi = 94.34f;
				}
		

		// screen inches
		GameSettings.screenSize = Mathf.Sqrt (width*width + height*height)/dpi;
		// Diagonal pixels divided by DPI gives inches; e.g. 1280×800 at 160 dpi gives about 1509 /
		// 160 ≈ 9.43 inches, and a power-shot margin of about 1.18.
		Ball.powerShotMargin = GameSettings.screenSize / 8.0f;

		Time.timeScale = 1;
		
		// Singleton: a second copy destroys itself at once, so only the first instance loads saves,
		// listens for cloud changes and survives scene loads.
		if (instance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			// Entering the menu scene leaves no world selected.
			if(Application.loadedLevelName == menuSceneName)
				selectedWorld = -1;
			if(worldSettings == null || worldSettings.Length != maxWorlds)
			{
				Load();
				RecalcStats();
			}
			// OnDestroy removes this handler, so a destroyed singleton never receives cloud
			// changes.
			iCloudPrefsWrapper.AndroidCloudSlot.keyValueStoreDidChangeEvent += EvKeyValueStoreDidChange;
		}

		// Always assume that multi-touch is enabled for simpler code
		Input.multiTouchEnabled = true;

		// force turn on sound if the toggle was somehow lost (or init non-existent value)
		// set user-enabled or preset by editor as initial value
		float val = Mathf.Clamp01(PlayerPrefs.GetInt("EnableSound",1));
		// The pref is an int, so the clamp yields a volume of exactly 0 or 1.
		AudioListener.volume = masterVolume = val;
		musicVolume = Mathf.Clamp01(PlayerPrefs.GetInt("EnableMusic",1));
		// Adds a camera on this object that clears to solid magenta, draws no layers, and at depth
		// -10 renders before other cameras.
		if (buildForScreenshots)
		{
			gameObject.AddComponent<Camera>();
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.backgroundColor = new Color(1, 0, 1, 1f);
			camera.depth = -10;
			camera.cullingMask = 0;
		}
	}

	/// <summary>
	/// Runs a merge that was deferred because cloud keys changed during gameplay.
	/// </summary>
	void OnDisable() 
	{
		if(iCloudKeysChanged)
			MergeICloudData();
	}

	void OnDestroy()
	{
		iCloudPrefsWrapper.AndroidCloudSlot.keyValueStoreDidChangeEvent -= EvKeyValueStoreDidChange;
	}

	public static bool IsSoundEnabled()
	{
		return GameSettings.masterVolume > float.Epsilon;
	}

	/// <summary>
	/// On resume the cloud store is synchronized first; audio is muted on pause and restored from
	/// the EnableSound pref on resume, but only once Preloader.isFinished is set.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		if(bPause)
			{}
		else
		{
			iCloudPrefsWrapper.synchronize();
		}

		if(Preloader.isFinished)
		{
			if(bPause)
			{
				AudioListener.volume = masterVolume = 0;
				AudioListener.pause  = true;
			}
			else
			{
				float val = Mathf.Clamp01(PlayerPrefs.GetInt("EnableSound",1));
				AudioListener.volume = masterVolume = val;
				AudioListener.pause  = false;
			}
		}
	}
	
	/// <summary>
	/// Returns the position unchanged.
	/// </summary>
	public static Vector2 CorrectTouchPosition (Vector2 vPosition) {
		return vPosition;
	}

	public int GetActiveWorldsNum()
	{
		return activeWorlds;
	}

	/// <summary>
	/// Indices are clamped before lookup, so a negative world reads world 0; the other per-world
	/// getters and resetters below use the same clamp.
	/// </summary>
	public int GetWorldScore(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetScore();
	}

	public int GetWorldScoreClassic(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetScoreClassic();
	}

	public int GetWorldStars(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetStars();
	}

	/// <summary>
	/// The clamped value is assigned back through the setter, so calling this can change
	/// selectedWorld and its pref.
	/// </summary>
	public int GetCurrentWorldScore()
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].GetScore();
	}

	public int GetCurrentWorldScoreClassic()
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].GetScoreClassic();
	}

	public int GetPrevWorldScore(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetPrevScore();
	}
	/// <summary>
	/// Copies the level's stars into prevStars, the same assignment ResetPrevLevelStars makes.
	/// </summary>
	public void ResetPrevLevelScore(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[level].prevStars = worldSettings[selectedWorld].levelSettings[level].stars;
	}
	public void ResetPrevLevelSpeedy(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[level].prevSpeedy = worldSettings[selectedWorld].levelSettings[level].speedy;
	}
	public void ResetPrevWorldScore(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		worldSettings[world].ResetPrevScore();
	}

	public int GetCurrentWorldStars()
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].GetStars();
	}
	
	public int GetPrevWorldStars(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetPrevStars();
	}

	public void ResetPrevWorldStars(int world)
	{	
		world = Mathf.Clamp(world, 0, maxWorlds);
		worldSettings[world].ResetPrevStars();
	}
	
	/// <summary>
	/// Returns the star total the world's config requires before CheckWorldUnlocked opens it.
	/// </summary>
	public int GetWorldStarsRequired(int world)
	{		
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worlds[world].unlockWorld;
	}
	
	/// <summary>
	/// Counts speedy flags over the first 20 levels of each of the maxWorlds worlds.
	/// </summary>
	public int GetSpeedyCount()
	{
		int count = 0;
		for(int i = 0; i < maxWorlds; i++)
		{
			LevelSettings[] l = worldSettings[i].levelSettings;
			for(int j = 0; j < 20; j++)
				count +=  l[j].speedy? 1 : 0;
		}
		return count;
	}

	public int GetLevelStars(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		// Stored stars may be 4, which GetLevelPerfect reads as a perfect level; the clamp reports
		// such a level as 3.
		return Mathf.Clamp(worldSettings[selectedWorld].levelSettings[level].stars,0,3);
	}

	public int GetLevelStars()
	{
		selectedLevel = Mathf.Clamp(selectedLevel, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return Mathf.Clamp(worldSettings[selectedWorld].levelSettings[selectedLevel].stars,0,3);
	}

	public bool GetLevelSpeedy(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].levelSettings[level].speedy;
	}

	public void SetLevelSpeedy()
	{
		selectedLevel = Mathf.Clamp(selectedLevel, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[selectedLevel].speedy = true;
	}

	public bool GetPrevLevelSpeedy(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].levelSettings[level].prevSpeedy;
	}

	public int GetPrevLevelStars(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return Mathf.Clamp(worldSettings[selectedWorld].levelSettings[level].prevStars,0,3);
	}
	public void ResetPrevLevelStars(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[level].prevStars = worldSettings[selectedWorld].levelSettings[level].stars;
	}
	public bool GetLevelPerfect(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].levelSettings[level].stars == 4;
	}

	public void DebugSetLevelStars(int val)
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[selectedLevel].stars = val;
	}
	public void DebugSetLevelScore(int val)
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		worldSettings[selectedWorld].levelSettings[selectedLevel].score = val;
	}
	/// <summary>
	/// Keeps the best score: with 1500 stored, a val of 1200 leaves 1500 and a val of 1800 stores
	/// 1800.
	/// </summary>
	public void SetLevelScore(int level, int val)
	{
		level = Mathf.Clamp(level, 0, 19);
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		if(worldSettings[selectedWorld].levelSettings[level].score  < val)
			worldSettings[selectedWorld].levelSettings[level].score = val;
	}
	
	/// <summary>
	/// Uses selectedWorld and selectedLevel unclamped, so both must already be valid indices.
	/// </summary>
	public void SetLevelScore(int val)
	{	
		if(worldSettings[selectedWorld].levelSettings[selectedLevel].score  < val)
			worldSettings[selectedWorld].levelSettings[selectedLevel].score = val;
	}

	public void SetScoreClassic(int val)
	{
		if(worldSettings[selectedWorld].scoreClassic < val)
			worldSettings[selectedWorld].scoreClassic = val;
	}

	/// <summary>
	/// Keeps the highest star count, like SetLevelScore does for scores.
	/// </summary>
	public void SetLevelStars(int val)
	{
		if(worldSettings[selectedWorld].levelSettings[selectedLevel].stars   < val)
			worldSettings[selectedWorld].levelSettings[selectedLevel].stars = val;

		WorldSettings w = worldSettings[selectedWorld];
		int tmp = 0;
		foreach(LevelSettings l in w.levelSettings)
		{
			tmp += Mathf.Clamp(l.stars,0,3);
		}
	}
	
	public int GetLevelScore(int level)
	{
		level = Mathf.Clamp(level, 0, 19);
		return worldSettings[selectedWorld].levelSettings[level].score;
	}
	
	public int GetLevelScore()
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].levelSettings[selectedLevel].score;
	}

	public int GetScoreClassic()
	{
		selectedWorld = Mathf.Clamp(selectedWorld, 0, maxWorlds);
		return worldSettings[selectedWorld].scoreClassic;
	}
	
	public int GetPrevWorldScoreClassic(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		return worldSettings[world].GetPrevScoreClassic();
	}
	public void ResetPrevWorldScoreClassic(int world)
	{
		world = Mathf.Clamp(world, 0, maxWorlds);
		worldSettings[world].ResetPrevScoreClassic();
	}
	
	/// <summary>
	/// Each world recomputes its own score and stars before the totals are summed;
	/// CheckWorldUnlocked reads totalStars, so this must run after level results change.
	/// </summary>
	public void RecalcStats()
	{
		int tmpStars = 0;
		int tmpScore = 0;
		for(int i = 0; i < maxWorlds; i++)
		{
			worldSettings[i].RecalcScore();
			worldSettings[i].RecalcStars();
			tmpStars += worldSettings[i].GetStars();
			tmpScore += worldSettings[i].GetScore();
		}
		totalStars = tmpStars;
		totalScore = tmpScore;
	}

	public void RecalcStars()
	{
		totalStars = 0;
		for(int i = 0; i < maxWorlds; i++)
		{
			worldSettings[i].RecalcStars();
			totalStars += worldSettings[i].GetStars();
		}
	}

	/// <summary>
	/// Every enabled world whose index is not below unlockedWorld and whose star requirement
	/// totalStars meets raises unlockedWorld to index + 1. With unlockedWorld 2, totalStars 50 and
	/// world 2 needing 45, the result is 3; -1 means nothing new.
	/// </summary>
	public int  CheckWorldUnlocked()
	{
		int newWorld = -1;
		
		for(int i=0; i< maxWorlds; i++)
		{
			if(unlockedWorld-1 < i && totalStars >= worlds[i].unlockWorld && worlds[i].enabled)
				newWorld = unlockedWorld = i +1;
		}
		
		return newWorld;
	}

	/// <summary>
	/// Sixty stars is 20 levels at 3 stars each. Returns the zero-based index of the last world
	/// newly opened, unlike CheckWorldUnlocked, and also passes the total speedy count to
	/// Achievements.
	/// </summary>
	public int  CheckEndlessUnlocked()
	{
		int newWorld = -1;
		
		int EndlessNo = 0;
		int SpeedyNo = 0;
		for(int i = 0; i < maxWorlds; i++)
		{
			int stars = worldSettings[i].GetStars();
			if(!worldSettings[i].unlockedEndless && stars >= 60 && worlds[i].enabled)
			{
				worldSettings[i].unlockedEndless = true;
				newWorld = i;
			}
			if(worldSettings[i].unlockedEndless)
				EndlessNo++;


			for(int j = 0; j < worldSettings[i].levelSettings.Length; j++)
			{
				if(worldSettings[i].levelSettings[j].speedy)
					SpeedyNo++;
			}
		}
		Achievements.instance.SpeedyNo = SpeedyNo;
		return newWorld;
	}
	public bool IsEndlessUnlocked()
	{
		return IsEndlessUnlocked(selectedWorld);
	}
	/// <summary>
	/// Negative indices, such as the no-selection value -1, report false.
	/// </summary>
	public bool IsEndlessUnlocked(int world)
	{
		if(world < 0)
			return false;
		return worldSettings[world].unlockedEndless;
	}
	public bool IsEndlessLaunched(int world)
	{
		if(world < 0)
			return false;
		return worldSettings[world].launchedEndless;
	}
	public bool IsWorldLaunched(int world)
	{
		if(world < 0)
			return false;
		return worldSettings[world].launchedWorld;
	}
	public void EndlessLaunched(int world)
	{
		if(world >= 0)
			worldSettings[world].launchedEndless = true;
	}
	public void WorldLaunched(int world)
	{
		if(world >= 0)
			worldSettings[world].launchedWorld = true;
	}
	/// <summary>
	/// Returns 0 when no valid world is selected; a stored value of 0 or less is repaired to 1, so
	/// a selected world always has its first level open.
	/// </summary>
	public int GetUnlockedLevel()
	{
		if(selectedWorld < 0 || selectedWorld >= worldSettings.Length)
			return 0;
		if( worldSettings[selectedWorld].unlockedLevel <=0)
					worldSettings[selectedWorld].unlockedLevel = 1;
		return worldSettings[selectedWorld].unlockedLevel;
	}
	
	public int GetUnlockedLevel(int world)
	{
		if(world < 0 || world >= worldSettings.Length)
			return 0;
		if(worldSettings[world].unlockedLevel <=0 )
					worldSettings[world].unlockedLevel = 1;
		return worldSettings[world].unlockedLevel;
	}
	
	/// <summary>
	/// Starts at 20; Classic mode with custom lists uses the world's list length, and worlds at or
	/// after finalWorld always have 2 levels, whichever rule came first.
	/// </summary>
	public int GetLevelsNum()
	{
		int number = 20;

		if (GameStatusSingleplayer.gameMode == GameMode.Classic && customClassicLevels && worlds[selectedWorld].classicLevels.Length > 0)
			number = worlds[selectedWorld].classicLevels.Length;
		if(selectedWorld >= finalWorld)
			number = 2;
		return number;
	}
	
	public string[] GetCustomClassicLevels()
	{
			return worlds[selectedWorld].classicLevels;
	}
	
	public string GetWorldName(int idx)
	{
		return worlds[Mathf.Clamp(idx,0,worlds.Length)].sceneName;
	}

	public string GetFullNameID(int idx)
	{
		return worlds[Mathf.Clamp(idx,0,worlds.Length)].fullNameID;
	}

	public string GetFullName(int idx)
	{
		// An empty ID is returned as-is; any other ID is looked up through LocalizationManager.
		string retVal = worlds[Mathf.Clamp(idx,0,worlds.Length)].fullNameID;
		if(retVal != string.Empty)
		{
			return LocalizationManager.singleton.GetText(retVal);
		}
		return retVal;
	}

	public string GetLevelNamePrefix(int idx)
	{
		return worlds[Mathf.Clamp(idx,0,worlds.Length)].levelName;
	}
	
	public float GetWorldEndlessTimeLimit()
	{
		return worlds[selectedWorld].endlessTimeLimit;
	}
	
	/// <summary>
	/// A name that matches no world returns 0, the same as the first world.
	/// </summary>
	public int	 GetWorldIndex(string world_name)
	{
		int Index = 0;
		for(int i = 0; i < worlds.Length; i++)
		{
			if(world_name.CompareTo(worlds[i].sceneName) == 0)
			{
				Index = i;
				break;
			}
		}

		return Index;
	}
	
	public string GetSelectedWorldName()
	{
		return worlds[selectedWorld].sceneName;
	}

	/// <summary>
	/// The index is clamped to the last avatar, so larger world numbers reuse it.
	/// </summary>
	public MarketingAvatar GetMarketingAvatar(int world){
		int index = Mathf.Clamp(world,0,marketingAvatars.Length - 1);
		return marketingAvatars[index];
	}

	public Texture2D GetMarketingAvatarTexture(int world){
		int index = Mathf.Clamp(world,0,marketingAvatars.Length - 1);
		return (Texture2D)Resources.Load("Marketing/" + marketingAvatars[index].avatarPath);
	}
	/// <summary>
	/// Pads the level to two digits, so ("w", 3) gives "w03"; the int overload pads both parts, so
	/// (2, 15) gives "0215", which forms keys like "lvlSc0215".
	/// </summary>
	public static string GetLevelSaveName(string world, int level)
	{
		return string.Format("{0}{1:00}", world, level);
	}
	public static string GetLevelSaveName(int world, int level)
	{
		return string.Format("{0:00}{1:00}", world, level);
	}
	/// <summary>
	/// Deletes local and cloud copies of every progress key for one-based worlds 1 to maxWorlds and
	/// levels 1 to 20, then resets each in-memory record. The backing fields are set directly so no
	/// setter writes the values back.
	/// </summary>
	public void ResetICloud()
	{
		iapUnlockAll_local = false;
		PlayerPrefsWrapper.DeleteKeySecure("iap_UnlockAll");
		PlayerPrefsWrapper.DeleteKeySecureCloud("iap_UnlockAll");
		unlockedWorld_local = 1;
		PlayerPrefsWrapper.DeleteKeySecure("unlockedWorld");
		PlayerPrefsWrapper.DeleteKeySecureCloud("unlockedWorld");

		for(int i = 0; i < maxWorlds; i++)
		{
			int world = i + 1;
			PlayerPrefsWrapper.DeleteKeySecure("unlockedLevel" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecureCloud("unlockedLevel" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecure("unlockedEndless" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecureCloud("unlockedEndless" + world.ToString());
			
			PlayerPrefsWrapper.DeleteKeySecure("lvlCSc" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecureCloud("lvlCSc" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecure("launchedEndless" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecureCloud("launchedEndless" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecure("launchedWorld" + world.ToString());
			PlayerPrefsWrapper.DeleteKeySecureCloud("launchedWorld" + world.ToString());
			for(int j = 0; j < 20; j++)
			{
				string key =GetLevelSaveName(world, j + 1);
				PlayerPrefsWrapper.DeleteKeySecure("lvlSc" + key.ToString());
				PlayerPrefsWrapper.DeleteKeySecureCloud("lvlSc" + key.ToString());
				PlayerPrefsWrapper.DeleteKeySecure("lvlSt" + key.ToString());
				PlayerPrefsWrapper.DeleteKeySecureCloud("lvlSt" + key.ToString());
				PlayerPrefsWrapper.DeleteKeySecure("speedy" + key.ToString());
				PlayerPrefsWrapper.DeleteKeySecureCloud("speedy" + key.ToString());
			}
			worldSettings[i].Reset();
		}
	}
	
	/// <summary>
	/// Load runs first so worldSettings exist. Language, sound, music, news, push-token,
	/// full-version and launch-count values are read before DeleteAll and written back afterwards,
	/// while cloud sync is forced off. The final Load rereads scalars but keeps the existing
	/// worldSettings, which were already reset.
	/// </summary>
	[ContextMenu("ResetSave")]
	public void ResetSave()
	{
		Load();

		iapUnlockAll = false;
		ballsLevel = 0;
		statsBallsThrown = 0;
		statsCansKnocked = 0;
		unlockedWorld = 1;
		selectedLevel = 0;
		selectedWorld = 0;
		int SelectedLanguage = PlayerPrefsWrapper.GetIntSecure("SelectedLanguage",0);
		int EnableSound = PlayerPrefs.GetInt("EnableSound",1);
		int EnableMusic = PlayerPrefs.GetInt("EnableMusic",1);
		int NewsVersion = PlayerPrefs.GetInt("NewsVersion",0);
		int PushTokenSent = PlayerPrefs.GetInt("PushTokenSent2",0);
		int FullVersion = PlayerPrefsWrapper.GetIntSecure("FullVersion",0);
		int GameLaunchNo = PlayerPrefsWrapper.GetIntSecure("GameLaunchNo",0);
		PlayerPrefs.DeleteAll();
		MenuManager.WorldUnlock = 0;
		MenuManager.EndlessUnlock = 0;
		MenuManager.finishedWorld = -1;
		for(int i = 0; i < maxWorlds; i++)
		{	
			worldSettings[i].Reset();
		}
		unlockedWorld_local = 1;
		PlayerPrefsWrapper.SetIntSecure("SelectedLanguage", SelectedLanguage);
		PlayerPrefs.SetInt("PushTokenSent2", PushTokenSent);
		PlayerPrefs.SetInt("EnableSound", EnableSound);
		PlayerPrefs.SetInt("EnableiCloud", 0);
		PlayerPrefs.SetInt("EnableMusic", EnableMusic);
		PlayerPrefs.SetInt("NewsVersion", NewsVersion);
		PlayerPrefsWrapper.SetIntSecure("FullVersion", FullVersion);
		PlayerPrefsWrapper.SetIntSecure("GameLaunchNo", GameLaunchNo);
		Save(0);
		iCloudPrefsWrapper.synchronize ();
		Load();
		RecalcStats();
	}
	//Debug
	public void UnlockLevel()
	{
		int newLvl = selectedLevel + 2;
		if(worldSettings[selectedWorld].unlockedLevel < newLvl)
			worldSettings[selectedWorld].unlockedLevel = newLvl;
	}
	public void UnlockAll()
	{
		unlockedWorld = 100; // number that guaranty unlock all worlds and levels
		iapUnlockAll = true;
	}
	
	public void DebugUnlockEndless()
	{
		foreach(WorldSettings wx in worldSettings)
		{
			wx.unlockedEndless = true;
		}
	}
	
	/// <summary>
	/// Writes fixed values to the cloud store only; local prefs are untouched.
	/// </summary>
	public void DebugCloudKeys()
	{
		PlayerPrefsWrapper.SetIntSecureCloud("unlockedWorld", 3);
		for(int i = 0; i < maxWorlds; i++)
		{
			int world = i + 1;
			PlayerPrefsWrapper.SetIntSecureCloud("unlockedLevel" + world.ToString(), 0);
			PlayerPrefsWrapper.SetIntSecureCloud("unlockedEndless" + world.ToString(), 0);
			
			PlayerPrefsWrapper.SetIntSecureCloud("lvlCSc" + world.ToString(), 0);
			PlayerPrefsWrapper.SetIntSecureCloud("launchedEndless" + world.ToString(), 0);
			PlayerPrefsWrapper.SetIntSecureCloud("launchedWorld" + world.ToString(), 0);
			for(int j = 0; j < 20; j++)
			{
				string key =GetLevelSaveName(world, j + 1);
				PlayerPrefsWrapper.SetIntSecureCloud("lvlSc" + key.ToString(), 1000);
				PlayerPrefsWrapper.SetIntSecureCloud("lvlSt" + key.ToString(), 0);
				PlayerPrefsWrapper.SetIntSecureCloud("speedy" + key.ToString(), 0);
			}
		}
	}
	
	[ContextMenu("59 stars")]
	public void Debug59Stars()
	{
		Debug59Stars(selectedWorld);
	}
	/// <summary>
	/// Nineteen levels at 3 stars plus one at 2 gives 59, one short of the 60 CheckEndlessUnlocked
	/// needs; Debug60Stars below gives exactly 60.
	/// </summary>
	public void Debug59Stars(int world)
	{
		LevelSettings[] l= worldSettings[world].levelSettings;
		
		for(int j = 0; j <= 19; j++)
		{
			l[j].stars = 3;
			l[j].score = 2000;
		}
		l[19].stars = 2;
		RecalcStats();
	}

	public void Debug60Stars(int world)
	{
		LevelSettings[] l= worldSettings[world].levelSettings;
		
		for(int j = 0; j < 20; j++)
		{
			l[j].stars = 3;
			l[j].score = 2000;
		}
		RecalcStats();
	}
	
	public void DebugSpeedy(int world)
	{
		print("DebugSpeedy: " + world);
		LevelSettings[] l= worldSettings[world].levelSettings;
		
		for(int j = 0; j < 20; j++)
		{
			l[j].speedy = true;
			l[j].prevSpeedy = false;
		}
		worldSettings[world].levelSettings = l;
	}
	
	public void DebugClassicScore(int world)
	{
		worldSettings[world].scoreClassic = 200;
		
		RecalcStats();
	}
	
	/// <summary>
	/// Raises the world's unlockedLevel to 20 and every level score to at least 9999; Save(0) then
	/// reports no classic world score.
	/// </summary>
	public void DebugFinishWorld(int world)
	{
		int score = 9999;
		int friend = world-1;
		
		if (worldSettings[world].unlockedLevel < 20)
			worldSettings[world].unlockedLevel = 20;
		
		for(int j = 0; j < 20; j++)
		{
			if(worldSettings[world].levelSettings[j].score < score)
				worldSettings[world].levelSettings[j].score = score;
		}
		
		Save(0);
	}
	
	
	/// <summary>
	/// Negative stored counters are raised to 0. worldSettings is only built when null, so later
	/// calls keep the existing records; worlds must have at least maxWorlds entries.
	/// </summary>
	private void Load()
	{
		cansTotal_local = Mathf.Max(SecurePrefs.GetInt("cansTotal", 0),0);
		ballsLevel_local = Mathf.Max(SecurePrefs.GetInt("ballsLevel", 0),0);
		statsBallsThrown_local = Mathf.Max(SecurePrefs.GetInt("statsBallsThrown", 0),0);
		statsCansKnocked_local = Mathf.Max(SecurePrefs.GetInt("statsCansKnocked", 0),0);

		RefreshICloud_Global();

		//load world settings
		if(worldSettings == null) 
		{
			worldSettings = new WorldSettings[maxWorlds];
			
			for(int i = 0; i < maxWorlds; i++)
			{
				worldSettings[i] = new WorldSettings();
				worldSettings[i].Init(worlds[i].saveIdx);
			}
		}
	}

	/// <summary>
	/// Rereads the global unlock values and makes every world record reload its stored keys.
	/// </summary>
	public void RefreshICloud()
	{
		RefreshICloud_Global();
		
		for (int i = 0; i < maxWorlds; i++) 
		{
			worldSettings[i].Reload();
		}
	}
	
	/// <summary>
	/// Local values come first; with cloud on, the unlock-all flag is set on both sides if either
	/// has it, and unlockedWorld takes the larger value, e.g. local 2 and cloud 4 gives local 4,
	/// while local 5 and cloud 3 pushes 5 to the cloud.
	/// </summary>
	private void RefreshICloud_Global()
	{
		unlockedWorld_local = PlayerPrefsWrapper.GetIntSecure("unlockedWorld",1);
		
		iapUnlockAll_local = PlayerPrefsWrapper.GetIntSecure("iap_UnlockAll",0) > 0;
		if(useICloud)
		{
			bool b = PlayerPrefsWrapper.GetIntSecureCloud("iap_UnlockAll",0) > 0;
			
			if(b && !iapUnlockAll_local)
			{
				iapUnlockAll_local = true;
				PlayerPrefsWrapper.SetIntSecure("iap_UnlockAll", 1);
			}
			else if(!b && iapUnlockAll_local)
			{
				PlayerPrefsWrapper.SetIntSecureCloud ("iap_UnlockAll", 1);
			}
		}
		if(useICloud)
		{
			int v = PlayerPrefsWrapper.GetIntSecureCloud("unlockedWorld",0);
			if(v > unlockedWorld_local)
			{
				unlockedWorld_local = v;
				PlayerPrefsWrapper.SetIntSecure("unlockedWorld", unlockedWorld_local);
			}
			else if(v < unlockedWorld_local)
			{
				PlayerPrefsWrapper.SetIntSecureCloud ("unlockedWorld", unlockedWorld_local);
			}
		}
	} 

	/// <summary>
	/// Leaderboard reporting happens only with a valid selected world; the summed score covers
	/// every world. Classic mode reports score_world only when positive, to the board named for
	/// world + 1, and Standard reports the summed total. The wrapper store is saved in every case.
	/// </summary>
	public void Save(int score_world)
	{
		if(selectedWorld >= 0 && selectedWorld < maxWorlds)
		{
			string name = GameStatusSingleplayer.GetBoardName(selectedWorld+1);
			
			int score = 0;

			// Recalc all
			for (int i = 0; i < worldSettings.Length; i++) {
				worldSettings [i].RecalcScore ();
				score += worldSettings [i].GetScore ();
			}
		
			// Copies the achievement counter into the stat, whose setter persists it when changed.
			statsCansKnocked = Achievements.instance.CansKnocked;

			if(GameCenterWrapper.instance) {
				GameCenterWrapper.instance.reportScore(statsCansKnocked, gameIDPrefix +"CansKnocked");
				if(GameStatusSingleplayer.gameMode == GameMode.Classic)
				{
					if(score_world > 0)
						GameCenterWrapper.instance.reportScore(score_world, name);
				}
				else if (GameStatusSingleplayer.gameMode == GameMode.Standard)
					GameCenterWrapper.instance.reportScore(score, gameIDPrefix +"ScoreGlobal");
			}
		}

		iCloudPrefsWrapper.Save();
	}

	/// <summary>
	/// Sets volume to 0 or 1 without writing the EnableSound pref, which Awake and resume read.
	/// </summary>
	public void EnableSound(bool on)
	{
		int soundFlag = on ? 1 : 0; 
		AudioListener.volume = masterVolume = soundFlag;
		if(on)
			FlurryWrapper.logEvent("Button pressed: Sound On");
		else
			FlurryWrapper.logEvent("Button pressed: Sound Off");
	}
	
	public void EnableMusic(bool on)
	{
		int soundFlag = on ? 1 : 0; 
		musicVolume = soundFlag;
		if(on)
			FlurryWrapper.logEvent("Button pressed: Music On");
		else
			FlurryWrapper.logEvent("Button pressed: Music Off");
		if(MenuManager.instance)
		{
			if(on)
				MenuManager.instance.PlayMusic();
			else
				MenuManager.instance.PauseMusic();
		}
	}
	
	/// <summary>
	/// Turning cloud on merges at once under a progress dialog: the wrapper is enabled before
	/// RefreshICloud so that reads see cloud data, then totals are recomputed. The choice is not
	/// written to the EnableiCloud pref here.
	/// </summary>
	public void EnableICloud(bool on)
	{
		int soundFlag = on ? 1 : 0; 
		useICloud = on;
		if(on)
			FlurryWrapper.logEvent("Button pressed: Cloud On");
		else
			FlurryWrapper.logEvent("Button pressed: Cloud Off");

		if(on) {

			Prime31.EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
			
			iCloudPrefsWrapper.CloudEnabled = on;
			RefreshICloud();
			RecalcStats();

			Prime31.EtceteraAndroid.hideProgressDialog();
			
		} else {
			
			iCloudPrefsWrapper.CloudEnabled = on;
		}
	}

	/// <summary>
	/// During gameplay the keys are only queued and flagged, and OnDisable or a later menu-time
	/// change merges them; otherwise they merge immediately. Each element is cast to string by the
	/// foreach.
	/// </summary>
	void EvKeyValueStoreDidChange( ArrayList keys )
	{
		if(useICloud)
		{
			foreach(string key in keys)
				iCloudKeysChangedList.Add (key);
				
			if(MenuManager.isGame)
				iCloudKeysChanged = true;
			else
				MergeICloudData ();
		}
	}

	/// <summary>
	/// Same handling as the ArrayList overload, for events that deliver a List of objects.
	/// </summary>
	void EvKeyValueStoreDidChange( List<object> keys )
	{
		if(useICloud)
		{
			foreach(string key in keys)
				iCloudKeysChangedList.Add (key);
			
			if(MenuManager.isGame)
				iCloudKeysChanged = true;
			else
				MergeICloudData ();
		}
	}
	
	/// <summary>
	/// Each received key passes through SecurePrefs.Decrypt before matching; "lvlS" matches both
	/// the level score and star keys. For a matched key the larger value wins, e.g. cloud 1800 and
	/// local 1500 for "lvlSc0103" sets local 1800.
	/// </summary>
	public void MergeICloudData()
	{
		iCloudKeysChanged = false;
		
		foreach(string k in iCloudKeysChangedList)
		{
			string key = SecurePrefs.Decrypt(k);
			
			if(key.Contains("lvlS") || key.Contains("speedy") || key.Contains("unlockedEndless")
			    || key.Contains("lvlCSc") || key.Contains("launchedWorld") || key.Contains("launchedEndless")
				|| key.Contains("unlockedLevel") || key.Contains("unlockedWorld"))
			{
				int iCloud=  PlayerPrefsWrapper.GetIntSecureCloud(key,0);
				int iStorage = PlayerPrefsWrapper.GetIntSecure(key,0);
				if(GameSettings.useICloud)
				{
					if(iCloud > iStorage)
						PlayerPrefsWrapper.SetIntSecure(key, iCloud);
					else if(iCloud < iStorage)
						PlayerPrefsWrapper.SetIntSecureCloud(key, iStorage);
				}
			}
		}
		
		// After the list is cleared, world records reload the merged values and totals are
		// recomputed.
		iCloudKeysChangedList.Clear();
		
		RefreshICloud();
		RecalcStats();
	}
}
