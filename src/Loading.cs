using System.Collections;
using UnityEngine;

/// <summary>
/// The "Loading" scene's object: loads loadLevel and stays until the level reports it is ready.
/// </summary>
public class Loading : MonoBehaviour
{
	public static string loadLevel;
	public static Loading instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		StartCoroutine(LoadC());
	}

	IEnumerator LoadC()
	{
		GameStatusSingleplayer.isLoading = true;
		yield return Application.LoadLevelAsync(loadLevel);
		// A scene without a level spawner (the menu) is ready once loaded; a level calls LevelLoaded.
		if (!LevelSpawner.instance)
		{
			LevelLoaded();
		}
	}

	public void LevelLoaded()
	{
		GameStatusSingleplayer.isLoading = false;
		instance = null;
		Destroy(gameObject);
	}
}
