/*
 * Copies the light animation set in the inspector into a new LightConfig on each Convert call, one
 * field at a time.
 */
using UnityEngine;

/// <summary>
/// A light configuration kept in the inspector.
/// </summary>
[System.Serializable]
public class LightSet
{
	public LightSetup primaryLightSetup;
	public LightSetup secondaryLightSetup;
	public AnimationCurve lerpAnim;
	public float animTime;
	public WrapMode wrapMode;

	public LightConfig Convert()
	{
		LightConfig config = new LightConfig();
		// The setups and the curve are objects, so the config shares them with this set.
		config.primaryLightSetup = primaryLightSetup;
		config.secondaryLightSetup = secondaryLightSetup;
		config.lerpAnim = lerpAnim;
		config.animTime = animTime;
		config.wrapMode = wrapMode;
		return config;
	}
}
