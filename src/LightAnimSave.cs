using UnityEngine;

/// <summary>
/// A level's light animation: the curve file under Resources/LightAnimations, its duration, wrap
/// mode and the two setups it blends.
/// </summary>
[System.Serializable]
public class LightAnimSave
{
	public string animPath;
	public float animTime;
	public WrapMode wrapMode;
	public string primaryLightSetupID;
	public string secondaryLightSetupID;
}
