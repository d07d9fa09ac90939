using UnityEngine;

/// <summary>
/// The bloom pass; LightManager sets its filter and cutoff colours.
/// </summary>
public class BloomRenderer : MonoBehaviour
{
	public static BloomRenderer instance;

	public Color filterColor = Color.black;
	public Color cutoffColor = Color.black;

	void Awake()
	{
		instance = this;
	}
}
