using UnityEngine;

/// <summary>
/// Picks the quality settings for the device and publishes the render flags.
/// </summary>
public class QualityManager : MonoBehaviour
{
	[System.Serializable]
	public class Settings
	{
		public bool animateSceneLights = true;
		public bool summaryParticles = true;
		public bool renderShadows = true;
		public int shaderMaximumLOD = 300;
		public float fixedDeltaTime = 0.02f;
	}

	public Settings high = new Settings();
	public Settings low = new Settings();

	public static QualityManager singleton;
	public static Settings selected = new Settings();
	public static bool renderShadows = true;
	public static int shaderMaximumLOD = 300;
	public static RenderTextureFormat renderTextureDefaultFormat = RenderTextureFormat.Default;

	void Awake()
	{
		singleton = this;
		// selected refers to the high or low object itself, not a copy. Until Awake runs, readers
		// see the defaults: shadows on, LOD 300.
		selected = GameSettings.hiendDevice ? high : low;
		renderShadows = selected.renderShadows;
		shaderMaximumLOD = selected.shaderMaximumLOD;
	}

	public void CacheShaders()
	{
		Shader.WarmupAllShaders();
	}
}
