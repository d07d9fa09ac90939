/*
 * Checks how progress is saved, raised, unlocked, reset and merged with a cloud snapshot, reading
 * results back through the settings singleton. NextStart restarts the game on the same save so a
 * fact can check what survives. SetStars selects a level before storing, because the one-argument
 * setters write to the selected level. The cloud fact fills the snapshot service with a JSON
 * object of encrypted pairs. It clears the cloud state in a finally block so a failure does not
 * carry it into other facts.
 */
using System.Text;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	static GameSettings Settings { get { return GameSettings.instance; } }

	/// <summary>The game closes and starts again on the same save folder.</summary>
	static void NextStart()
	{
		NewRun();
		Boot();
	}

	static void SetStars(int level, int stars)
	{
		Settings.selectedLevel = level;
		Settings.SetLevelStars(stars);
	}

	static void PlayFirstLevel(bool aim)
	{
		EnterLevel1();
		Program.ThrowBalls(aim);
	}

	[Fact]
	public void AWonLevelSavesScoreStarsAndUnlocksThatComeBackOnTheNextStart()
	{
		Boot();
		Settings.selectedWorld = 0;
		// Levels 1 to 19 get 3 stars each, 57 in all. The 3 stars won on level 0 below bring the
		// total to 60.
		for (int level = 1; level < 20; level++)
			SetStars(level, 3);
		// Marks one speedy level, which shows as 1 both in the achievements and after the restart.
		Settings.SetLevelSpeedy();
		PlayFirstLevel(true);

		Assert.Equal(60, Settings.GetWorldStars(0));
		Assert.Equal(2, MenuManager.WorldUnlock);
		Assert.Equal(1, MenuManager.EndlessUnlock);
		Assert.Equal(1, Achievements.instance.SpeedyNo);
		int score = Settings.GetLevelScore(0);
		Assert.True(score > 0);
		// totalScore equals level 0's score because the other levels were given stars but no
		// score.
		Assert.Equal(score, Settings.totalScore);

		NextStart();
		Settings.selectedWorld = 0;
		Assert.Equal(score, Settings.GetLevelScore(0));
		Assert.Equal(3, Settings.GetLevelStars(0));
		Assert.Equal(60, Settings.totalStars);
		Assert.Equal(score, Settings.totalScore);
		Assert.Equal(2, Settings.unlockedWorld);
		Assert.True(Settings.IsEndlessUnlocked(0));
		Assert.Equal(2, Settings.GetUnlockedLevel(0));
		Assert.Equal(1, Settings.GetSpeedyCount());
		// The 3 knocked cans are saved both as spendable cans and as the knocked-cans statistic.
		Assert.Equal(3, Settings.cansTotal);
		Assert.Equal(3, Settings.statsCansKnocked);
		// The pending world unlock value also survives the restart.
		Assert.Equal(2, MenuManager.WorldUnlock);
	}

	[Fact]
	public void ProgressOnlyRisesAndUnlocksWaitForTheirStars()
	{
		Boot();
		Settings.selectedWorld = 0;
		// Lower values never replace higher ones: 500 stays over 100, and 4 stars stay over 1.
		Settings.SetLevelScore(0, 500);
		Settings.SetLevelScore(0, 100);
		SetStars(0, 4);	// a perfect run counts 3 in the totals
		SetStars(0, 1);
		Assert.Equal(500, Settings.GetLevelScore(0));
		Assert.True(Settings.GetLevelPerfect(0));
		// With 4 stars (counted as 3) on level 0, 3 on each of levels 1 to 8 and 2 on level 9, the
		// total is 3 + 24 + 2 = 29, too few for an unlock, so -1 comes back.
		for (int level = 1; level < 9; level++)
			SetStars(level, 3);
		SetStars(9, 2);
		Settings.RecalcStats();
		Assert.Equal(29, Settings.totalStars);
		Assert.Equal(-1, Settings.CheckWorldUnlocked());
		// Level 9 at 3 and levels 10 to 18 at 3 make 19 levels of 3, which is 57 stars: enough for
		// a world but not yet for endless.
		SetStars(9, 3);
		for (int level = 10; level < 19; level++)
			SetStars(level, 3);
		Settings.RecalcStats();
		Assert.Equal(2, Settings.CheckWorldUnlocked());	// the third world is disabled
		Assert.Equal(-1, Settings.CheckEndlessUnlocked());
		// Level 19 lifts the total to 60 and unlocks endless for world 0. The check reports it
		// once and returns -1 on the next call.
		SetStars(19, 3);
		Settings.RecalcStats();
		Assert.Equal(0, Settings.CheckEndlessUnlocked());
		Assert.Equal(-1, Settings.CheckEndlessUnlocked());
	}

	[Fact]
	public void RestartInTheOptionsAsksAndResetsProgressButKeepsTheSettings()
	{
		Boot();
		Settings.selectedWorld = 0;
		SetStars(0, 3);
		Settings.cansTotal = 40;
		Settings.unlockedWorld = 2;
		// Sound, music, news version, push flag, language, full version and launch count are set
		// here so that after the reset the asserts can show each of them survived.
		PlayerPrefs.SetInt("EnableSound", 0);
		PlayerPrefs.SetInt("EnableMusic", 0);
		PlayerPrefs.SetInt("NewsVersion", 7);
		PlayerPrefs.SetInt("PushTokenSent2", 1);
		PlayerPrefsWrapper.SetIntSecure("SelectedLanguage", 1);
		GameSettings.fullVersion = true;
		int launches = PlayerPrefsWrapper.GetIntSecure("GameLaunchNo", 0);
		Tap("MenuManager/Menus/Main/Options");
		Tap("MenuManager/Menus/Options/Restart");

		// Answering the alert with the ID_SYS_020 text leaves the stars alone; the ID_SYS_021
		// answer runs the reset.
		Prime31.EtceteraAndroidManager.ClickAlertButton(LocalizationManager.singleton.GetText("ID_SYS_020"));
		Assert.Equal(3, Settings.GetLevelStars(0));
		Prime31.EtceteraAndroidManager.ClickAlertButton(LocalizationManager.singleton.GetText("ID_SYS_021"));
		Assert.True(MenuManager.instance.unlockAll.renderer.enabled);	// the handler ran to its end

		NextStart();
		Assert.Equal(0, Settings.GetLevelStars(0));
		Assert.Equal(0, Settings.totalStars);
		Assert.Equal(0, Settings.cansTotal);
		Assert.Equal(1, Settings.unlockedWorld);
		Assert.Equal(0, PlayerPrefs.GetInt("EnableSound"));
		Assert.Equal(0, PlayerPrefs.GetInt("EnableMusic"));
		Assert.Equal(7, PlayerPrefs.GetInt("NewsVersion"));
		Assert.Equal(1, PlayerPrefs.GetInt("PushTokenSent2"));
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("SelectedLanguage", 0));
		Assert.True(GameSettings.fullVersion);
		Assert.Equal(launches, GameSettings.launchNo);
	}

	// Another phone's save, as the cloud keeps it: encoded keys and values in one JSON object.
	static void CloudHolds(params object[] pairs)
	{
		// Pairs come in the order key, value, key, value. Keys and values are both encrypted, and
		// values are turned to strings first; the comma goes before every pair but the first.
		StringBuilder json = new StringBuilder("{");
		for (int i = 0; i < pairs.Length; i += 2)
			json.AppendFormat("{0}\"{1}\":\"{2}\"", i > 0 ? "," : "", SecurePrefs.Encrypt((string)pairs[i]), SecurePrefs.Encrypt(pairs[i + 1].ToString()));
		PlayGameServices.saveSnapshot("CanKnockdown3Save", true, Encoding.UTF8.GetBytes(json.Append("}").ToString()), "", GPGSnapshotConflictPolicy.MostRecentlyModified);
	}

	[Fact]
	public void TurningTheCloudOnMergesTheSnapshotTakingTheLargerValues()
	{
		Boot();
		BrateZoGameServices.singleton.Authenticate();
		Settings.selectedWorld = 0;
		// Level 0 holds 200 points and 1 star locally, while the cloud holds 100 points and 3
		// stars for it, 700 for level 1 and world 2 unlocked. The merge must keep 200, 3, 700 and
		// 2.
		Settings.SetLevelScore(0, 200);
		SetStars(0, 1);
		CloudHolds("lvlSc0101", 100, "lvlSt0101", 3, "lvlSc0102", 700, "unlockedWorld", 2);
		// a scene holding a second settings object: it goes, and no cloud change reaches it
		EngineHost.RegisterScene("Settings", () => Scenes.Make("GameSettings").AddComponent<GameSettings>().worlds = Settings.worlds);
		Application.LoadLevelAdditiveAsync("Settings");
		Run(0.5f);
		try
		{
			Tap("MenuManager/Menus/Main/Options");
			Tap("MenuManager/Menus/Options/Cloud");
			Assert.Equal(200, Settings.GetLevelScore(0));
			Assert.Equal(3, Settings.GetLevelStars(0));
			Assert.Equal(700, Settings.GetLevelScore(1));
			Assert.Equal(2, Settings.unlockedWorld);
			Assert.Equal(200, PlayerPrefsWrapper.GetIntSecureCloud("lvlSc0101", 0));

			Tap("MenuManager/Menus/Options/Back");
			// The local copy in cloud slot 0 must hold the merged value under its encrypted key,
			// and its data length must equal the stored AndroidCloudLength0.
			iCloudPrefsWrapper.AndroidCloudSlot mirror = new iCloudPrefsWrapper.AndroidCloudSlot(0);
			string key = SecurePrefs.Encrypt("lvlSc0101");
			Assert.Equal(SecurePrefs.Encrypt("200"), mirror.GetString(key));
			Assert.Equal(PlayerPrefs.GetInt("AndroidCloudLength0"), mirror.DataLength);

			// the service's answer in a menu is merged at once
			CloudHolds("lvlSc0102", 800);
			PlayGameServices.loadSnapshot("CanKnockdown3Save");
			Assert.Equal(800, Settings.GetLevelScore(1));

			// signed out, the save still reaches the phone's own copy, which the next start reads
			BrateZoGameServices.singleton.signOut();
			Settings.SetLevelScore(2, 300);
			Tap("MenuManager/Menus/Main/Options");
			Tap("MenuManager/Menus/Options/Back");
			Assert.Equal(SecurePrefs.Encrypt("300"), new iCloudPrefsWrapper.AndroidCloudSlot(0).GetString(SecurePrefs.Encrypt("lvlSc0103")));
			BrateZoGameServices.singleton.Authenticate();

			// Inside a level a loaded snapshot is not merged at once. Level 0 stays at 200 until
			// the game is back in the menu and a level is entered, and then 900 applies.
			EnterLevel1();
			CloudHolds("lvlSc0101", 900);
			PlayGameServices.loadSnapshot("CanKnockdown3Save");
			Assert.Equal(200, Settings.GetLevelScore(0));
			Tap("GUI/Menus/Main/Pause");
			Tap("GUI/Menus/Pause/Quit");
			Run(4f);
			Tap("MenuManager/Menus/Levels/Level1");
			Run(4f);
			Assert.Equal(900, Settings.GetLevelScore(0));
		}
		finally
		{
			// Turns the cloud off, deletes its stored data and signs out, so later facts start
			// without cloud state.
			Settings.EnableICloud(false);
			iCloudPrefsWrapper.DeleteAll();
			BrateZoGameServices.singleton.signOut();
		}
	}
}
