// Stands in for the game services plug-in (sign-in, leaderboards, achievements, saved games), kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope { AllTime }

public enum GPGSnapshotConflictPolicy { MostRecentlyModified }

public class GPGPlayerInfo
{
	public string playerId;
	public string name;
	public string avatarUrl;
}

public class GPGScore
{
	public string playerId;
	public string displayName;
	public long value;
}

public class GPGAchievementMetadata
{
	public string achievementId;
	public int completedSteps;
	public float progress;
}

public class GPGSnapshot
{
	public bool hasDataAvailable;
	public byte[] snapshotData;
}

public static class PlayGameServices
{
	// Incremental achievements count steps out of 100, the scale the game reports them in.
	const int AchievementSteps = 100;

	static readonly GPGPlayerInfo s_player = new GPGPlayerInfo { playerId = "local_player", name = "Player", avatarUrl = string.Empty };
	static bool s_signedIn;
	static readonly Dictionary<string, Dictionary<string, GPGScore>> s_boards = new Dictionary<string, Dictionary<string, GPGScore>>();
	static readonly Dictionary<string, GPGAchievementMetadata> s_achievements = new Dictionary<string, GPGAchievementMetadata>();
	static readonly Dictionary<string, byte[]> s_snapshots = new Dictionary<string, byte[]>();

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { }

	public static void enableDebugLog(bool shouldEnable) { }

	/// <summary>
	/// Signs in just as authenticate does, while the real silent sign-in shows no UI and fails for
	/// a player who has not signed in before.
	/// </summary>
	public static void attemptSilentAuthentication() { authenticate(); }

	/// <summary>
	/// Always succeeds and raises its event within the call; the real plug-in shows the sign-in
	/// flow and answers later, possibly with authenticationFailedEvent.
	/// </summary>
	public static void authenticate()
	{
		s_signedIn = true;
		GPGManager.RaiseAuthenticationSucceeded(s_player.playerId);
	}

	public static void signOut()
	{
		s_signedIn = false;
		GPGManager.RaiseUserSignedOut();
	}

	public static GPGPlayerInfo getLocalPlayerInfo() { return s_signedIn ? s_player : null; }

	public static void loadPlayer(string playerId)
	{
		if (playerId == s_player.playerId)
			GPGManager.RaiseLoadPlayerCompleted(s_player, null);
		else
			GPGManager.RaiseLoadPlayerCompleted(null, "unknown player " + playerId);
	}

	/// <summary>
	/// These three only log; the real calls open the service's own full-screen views.
	/// </summary>
	public static void showAchievements() { Debug.Log("[Game services] achievements shown"); }

	public static void showLeaderboards() { Debug.Log("[Game services] leaderboards shown"); }

	public static void showLeaderboard(string leaderboardId) { Debug.Log("[Game services] leaderboard " + leaderboardId + " shown"); }

	static GPGAchievementMetadata Achievement(string id)
	{
		GPGAchievementMetadata a;
		if (!s_achievements.TryGetValue(id, out a))
			s_achievements[id] = a = new GPGAchievementMetadata { achievementId = id };
		return a;
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!s_signedIn) { GPGManager.RaiseUnlockAchievementFailed(achievementId, "not signed in"); return; }
		Achievement(achievementId).progress = 1f;
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		if (!s_signedIn) { GPGManager.RaiseIncrementAchievementFailed(achievementId, "not signed in"); return; }
		GPGAchievementMetadata a = Achievement(achievementId);
		a.completedSteps = Math.Max(0, a.completedSteps + numSteps);
		a.progress = Math.Min(1f, (float)a.completedSteps / AchievementSteps);
	}

	// Copies, so the caller's changes do not touch what the service keeps.
	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		List<GPGAchievementMetadata> list = new List<GPGAchievementMetadata>();
		foreach (GPGAchievementMetadata a in s_achievements.Values)
			list.Add(new GPGAchievementMetadata { achievementId = a.achievementId, completedSteps = a.completedSteps, progress = a.progress });
		return list;
	}

	// Keeps each player's best score on the board.
	public static void submitScore(string leaderboardId, long score, string metadata)
	{
		if (!s_signedIn) { GPGManager.RaiseSubmitScoreFailed(leaderboardId, "not signed in"); return; }
		Dictionary<string, GPGScore> board;
		if (!s_boards.TryGetValue(leaderboardId, out board))
			s_boards[leaderboardId] = board = new Dictionary<string, GPGScore>();
		GPGScore best;
		if (!board.TryGetValue(s_player.playerId, out best) || best.value < score)
			board[s_player.playerId] = best = new GPGScore { playerId = s_player.playerId, displayName = s_player.name, value = score };
		GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", best.value } });
	}

	/// <summary>
	/// Ignores the time scope, social and window arguments and returns only the local player's
	/// score, while a real board also holds other players' scores.
	/// </summary>
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		if (!s_signedIn) { NextFrame.Run(() => GPGManager.RaiseLoadScoresFailed(leaderboardId, "not signed in")); return; }
		List<GPGScore> scores = new List<GPGScore>();
		Dictionary<string, GPGScore> board;
		if (s_boards.TryGetValue(leaderboardId, out board))
			foreach (GPGScore s in board.Values)
				scores.Add(new GPGScore { playerId = s.playerId, displayName = s.displayName, value = s.value });
		scores.Sort((a, b) => b.value.CompareTo(a.value));
		// Answers on the next frame: the caller moves on to the next board only after its request returns.
		NextFrame.Run(() => GPGManager.RaiseLoadScoresSucceeded(scores));
	}

	/// <summary>
	/// The conflict policy has no effect here, where the only copy is one in memory; the real
	/// service uses it to settle differing device and server copies.
	/// </summary>
	public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
	{
		if (!s_signedIn) { GPGManager.RaiseSaveSnapshotFailed("not signed in"); return; }
		s_snapshots[snapshotName] = (byte[])data.Clone();
		GPGManager.RaiseSaveSnapshotSucceeded();
	}

	// A snapshot never saved loads as an empty one.
	public static void loadSnapshot(string snapshotName)
	{
		if (!s_signedIn) { GPGManager.RaiseLoadSnapshotFailed("not signed in"); return; }
		byte[] data;
		bool found = s_snapshots.TryGetValue(snapshotName, out data);
		GPGManager.RaiseLoadSnapshotSucceeded(new GPGSnapshot { hasDataAvailable = found, snapshotData = found ? (byte[])data.Clone() : new byte[0] });
	}

	// The key-value cloud store: the game never writes it, so every key is empty.
	public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		// Fails for every key, while the real call fetches the stored value and raises
		// loadCloudDataForKeySucceededEvent.
		GPGManager.RaiseLoadCloudDataForKeyFailed("no cloud data for key " + key);
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;
	public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
	public static event Action<string> loadSnapshotFailedEvent;
	public static event Action saveSnapshotSucceededEvent;
	public static event Action<string> saveSnapshotFailedEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
	internal static void RaiseUserSignedOut() { userSignedOutEvent?.Invoke(); }
	internal static void RaiseLoadPlayerCompleted(GPGPlayerInfo player, string error) { loadPlayerCompletedEvent?.Invoke(player, error); }
	internal static void RaiseUnlockAchievementFailed(string id, string error) { unlockAchievementFailedEvent?.Invoke(id, error); }
	internal static void RaiseIncrementAchievementFailed(string id, string error) { incrementAchievementFailedEvent?.Invoke(id, error); }
	internal static void RaiseSubmitScoreSucceeded(string id, Dictionary<string, object> report) { submitScoreSucceededEvent?.Invoke(id, report); }
	internal static void RaiseSubmitScoreFailed(string id, string error) { submitScoreFailedEvent?.Invoke(id, error); }
	internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores) { loadScoresSucceededEvent?.Invoke(scores); }
	internal static void RaiseLoadScoresFailed(string id, string error) { loadScoresFailedEvent?.Invoke(id, error); }
	internal static void RaiseLoadSnapshotSucceeded(GPGSnapshot snapshot) { loadSnapshotSucceededEvent?.Invoke(snapshot); }
	internal static void RaiseLoadSnapshotFailed(string error) { loadSnapshotFailedEvent?.Invoke(error); }
	internal static void RaiseSaveSnapshotSucceeded() { saveSnapshotSucceededEvent?.Invoke(); }
	internal static void RaiseSaveSnapshotFailed(string error) { saveSnapshotFailedEvent?.Invoke(error); }
	internal static void RaiseLoadCloudDataForKeyFailed(string error) { loadCloudDataForKeyFailedEvent?.Invoke(error); }
}
