using UnityEngine;

/// <summary>
/// The level's shadow camera; LightManager sets its colour and lightmap merge LOD.
/// </summary>
public class ShadowProjector : MonoBehaviour
{
	public static ShadowProjector main;

	public Camera mergeLightmap;
	public Color shadowColor = Color.black;
	public int lightmapMergeLOD = 94;

	void Awake()
	{
		main = this;
	}

	/// <summary>
	/// Clears the shadow target by rendering it once with nothing culled in.
	/// </summary>
	public void Reset()
	{
		if (camera)
		{
			int mask = camera.cullingMask;
			camera.cullingMask = 0;
			camera.Render();
			camera.cullingMask = mask;
		}
	}
}
