using UnityEngine;

/// <summary>
/// One world as set up in the inspector of GameSettings.
/// </summary>
[System.Serializable]
public class WorldName
{
	public string sceneName = string.Empty;
	public string fullNameID = string.Empty;
	public string levelName = string.Empty;	// stage prefix, "<levelName>_NN"
	public int levelNum;					// number shown before the level, "LEVEL 2-5"
	public bool enabled = true;
	public int unlockWorld;					// stars needed to unlock
	public int saveIdx;						// 1-based number in the save keys
	public string[] classicLevels = new string[0];
	public float endlessTimeLimit;
}
