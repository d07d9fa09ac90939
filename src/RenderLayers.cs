using UnityEngine;

/// <summary>
/// The camera that draws the level layers, with the blurred screenshot blended over them.
/// </summary>
public class RenderLayers : MonoBehaviour
{
	public static RenderLayers instance;

	void Awake()
	{
		instance = this;
	}

	void LateUpdate()
	{
		// Runs the blur blend each frame; its fade-out ends the pause.
		if (CameraControl.instance)
		{
			CameraControl.instance.UpdateBlur();
		}
	}
}
