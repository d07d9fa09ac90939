using UnityEngine;

/// <summary>
/// One lighting of a stage: background lightmap, colours and light probe coefficients. LightManager
/// keys the setups by object name.
/// </summary>
public class LightSetup : MonoBehaviour
{
	public string lightmapPath;
	public Texture2D bkgLightmap;
	public GameObject dynamicLight;

	public Color bkgDiffuse = Color.white;
	public Color bkgEmissive = Color.black;
	public Color shadowColor = Color.black;
	public Color ambientColor = Color.black;
	public Color bloomFilter = Color.black;
	public Color bloomCutoff = Color.black;
	public Color ballSpecular = Color.white;
	public float ballSpecularIntensity = 1f;

	public float[] coefficients = new float[0];

	public void LoadLightmap()
	{
		if (!bkgLightmap && !string.IsNullOrEmpty(lightmapPath))
		{
			bkgLightmap = (Texture2D)Resources.Load(lightmapPath, typeof(Texture2D));
		}
	}

	public float[] GetCoefficients()
	{
		return coefficients;
	}

	public int GetCoefficientsSize()
	{
		return coefficients.Length;
	}
}
