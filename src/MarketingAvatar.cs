using UnityEngine;

/// <summary>
/// A picture under Resources/Marketing shown in place of a player's avatar.
/// </summary>
[System.Serializable]
public class MarketingAvatar
{
	public string avatarPath = string.Empty;
}
