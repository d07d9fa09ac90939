// Stands in for the expansion file downloader: the expansion folder is "<persistentDataPath>/obb", a fetch writes the main file there.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string MainFile = "main.1.game.obb";

	/// <summary>
	/// Always true here, even off Android, while the real plugin reports whether the game runs on
	/// Android.
	/// </summary>
	public static bool RunningOnAndroid() { return true; }

	public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

	public static string GetMainOBBPath(string expansionFilePath) { return FindFile(expansionFilePath, "main.*.obb"); }

	public static string GetPatchOBBPath(string expansionFilePath) { return FindFile(expansionFilePath, "patch.*.obb"); }

	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, MainFile), new byte[16]);
	}

	static string FindFile(string folder, string pattern)
	{
		if (!Directory.Exists(folder))
			return null;
		string[] files = Directory.GetFiles(folder, pattern);
		return files.Length > 0 ? files[0] : null;
	}
}
