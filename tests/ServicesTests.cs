/*
 * Two xunit tests drive the booted game through taps and timed runs. The first seeds the
 * play-services state and the locally kept scores, lets the game sign in, and checks that
 * achievements are merged both ways, that the score to beat shows with its avatar, and that the
 * kept list is trimmed after a restart. The second blocks the share picture path once, then frees
 * it, and checks the failure log and the written JPEG. ServiceHolds seeds the service, and
 * ServiceForgets resets it in finally so later tests start empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Key under which GameCenterWrapper keeps the local high score list.
	/// </summary>
	const string Global = "CK3_ScoreGlobal";

	// What the service kept from another phone: an achievement, this player's best and avatar.
	static void ServiceHolds(string avatarPath)
	{
		PlayGameServices.authenticate();
		PlayGameServices.unlockAchievement("CgkIrcL8kLgWEAIQJg", true);	// CK3_G1
		PlayGameServices.submitScore("CgkIrcL8kLgWEAIQSA", 5000, string.Empty);	// CK3_ScoreGlobal
		// An empty URL means no avatar; otherwise the Info menu can load the JPEG written by the
		// test.
		PlayGameServices.getLocalPlayerInfo().avatarUrl = avatarPath == null ? string.Empty : "file://" + avatarPath;
		// Signing out makes the game start signed out, so it has to sign in by itself.
		PlayGameServices.signOut();
	}

	static void ServiceForgets()
	{
		PlayGameServices.signOut();
		ServiceHolds(null);
		foreach (string name in new[] { "s_boards", "s_achievements" })
			((IDictionary)typeof(PlayGameServices).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	[Fact]
	public void SignInMergesAchievementsPostsScoresAndShowsTheScoreToBeatWithItsAvatar()
	{
		Texture2D picture = new Texture2D(64, 64);
		JPGEncoder encoder = new JPGEncoder(picture, 90f);
		encoder.doEncoding();
		string avatar = Path.Combine(Application.persistentDataPath, "me.jpg");
		File.WriteAllBytes(avatar, encoder.GetBytes());
		ServiceHolds(avatar);
		// scores kept by an earlier run: 60 players below this one
		HighScore[] kept = new HighScore[60];
		for (int i = 0; i < kept.Length; i++)
			kept[i] = new HighScore { playerId = "p" + i, alias = "P" + i, score = 4 * (i + 1) };
		GameCenterWrapper.SetObject(Global, kept);
		try
		{
			Boot();
			GameSettings.instance.statsCansKnocked = 7;
			GameSettings.instance.SetLevelScore(0, 250);
			GameSettings.instance.RecalcStats();
			Achievements.instance.reportAchievement("FP1");	// signed out: kept here only
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Tap("MenuManager/Menus/Main/Achievements");
			// Two seconds of game time let the sign-in, merge and avatar load finish.
			Run(2f);
			Tap("MenuManager/Menus/Main/Info");	// the avatar, loaded meanwhile, shows
			MenuInfo menuInfo = MenuManager.instance.currentMenu.GetComponent<MenuInfo>();

			List<GPGAchievementMetadata> service = PlayGameServices.getAllAchievementMetadata();
			// G1 comes from the service and FP1 from the local report.
			Assert.Equal(2, service.FindAll(a => a.progress >= 1f).Count);
			Assert.Equal("Player", menuInfo.scoreToBeatNick.text);
			Assert.Equal("5000", menuInfo.scoreToBeatValue.text);
			Assert.Equal(64, menuInfo.scoreToBeatAvatar.material.mainTexture.width);
			Assert.Equal(7, GameCenterWrapper.instance.GetHiscoreToBeat("CK3_CansKnocked", 0).score);

			// After the restart, the values read back are the persisted ones.
			NewRun();
			List<string> done = (List<string>)GameCenterWrapper.GetObject("AchievementsCompleted", typeof(List<string>));
			Assert.Equal(new[] { "CK3_FP1", "CK3_G1" }, done.ToArray());
			HighScore[] scores = (HighScore[])GameCenterWrapper.GetObject(Global, typeof(HighScore[]));
			Assert.Equal(50, scores.Length);
			Assert.Equal(5000, scores[0].score);
			// The 60 kept scores (4 to 240) plus the service's 5000, sorted descending and cut to
			// 50, give 5000, 240, 236 … 48.
			Assert.Equal(48, scores[49].score);
		}
		finally
		{
			ServiceForgets();
			Application.internetReachability = NetworkReachability.NotReachable;
		}
	}

	[Fact]
	public void ShareCapturesTheScreenAsAJpegAndHandsItOver()
	{
		Boot();
		EnterLevel1();
		Program.ThrowBalls(true);
		TextWriter console = Console.Out;
		StringWriter failed = new StringWriter();
		string picture = Path.Combine(Application.persistentDataPath, "CK3_score.jpg");
		// A directory at the file path makes the save fail, and the log line is split into exactly
		// 2 pieces.
		Directory.CreateDirectory(picture);
		Console.SetOut(failed);
		try { Tap("GUI/Menus/Success/Share"); }
		finally { Console.SetOut(console); Directory.Delete(picture); }
		Assert.Equal(2, failed.ToString().Split("Could not save picture").Length);
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { Tap("GUI/Menus/Success/Share"); }
		finally { Console.SetOut(console); }

		byte[] jpeg = File.ReadAllBytes(picture);
		// Every JPEG starts with the marker FF D8.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
		Assert.DoesNotContain("Could not save picture", log.ToString());
		Assert.Contains("[Progress] hidden", log.ToString());
		Assert.True(MenuManager.instance.IsInputEnabled());
	}
}
