using UnityEngine;

/// <summary>
/// Particles that follow the finger on the menu.
/// </summary>
public class TouchFX : MonoBehaviour
{
	public void Emit(bool emit)
	{
		particleSystem.enableEmission = emit;
	}
}
