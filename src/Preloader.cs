using UnityEngine;

/// <summary>
/// The splash shown while the game boots; the loader destroys it once the menu is ready.
/// </summary>
public class Preloader : MonoBehaviour
{
	public static Preloader instance;
	public static bool isFinished = false;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		isFinished = true;
	}
}
