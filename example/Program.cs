// The start: plays the engine's part. Loads the first scene, runs frames and taps through the game, printing what it shows.
using System;
using UnityEngine;

public static class Program
{
	public const float Frame = 1f / 30f;

	public static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += Frame) EngineHost.RunFrame(Frame);
	}

	/// <summary>Presses and releases the mouse on the named object, as a finger tap on the screen.</summary>
	public static void Tap(GameObject target)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
		Input.SetMouseButton(0, true);
		Run(0.1f);
		Input.SetMouseButton(0, false);
		Run(1.5f);
	}

	public static void Tap(string path) { Tap(GameObject.Find(path)); }

	static void Show(string step)
	{
		MenuManager mm = MenuManager.instance;
		Console.WriteLine("== {0}: scene {1}, menu {2}, score {3}, cans {4}", step, Application.loadedLevelName,
			mm && mm.currentMenu ? mm.currentMenu.name : "-", GameStatusSingleplayer.instance ? GameStatusSingleplayer.instance.GetScore().ToString() : "-",
			GameSettings.instance ? GameSettings.instance.cansTotal.ToString() : "-");
	}

	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("Boot");
		Run(4f);
		Show("boot");
		Tap("MenuManager/Menus/Main/Play");
		Show("world selector");
		Tap("MenuManager/Menus/Worlds/World1/Enter");
		Show("level selector");
		Tap("MenuManager/Menus/Levels/Level1");
		Run(4f);
		Show("level");
		Tap("GUI/Menus/Main/Pause");
		Show("paused");
		Tap("GUI/Menus/Pause/Resume");
		Show("resumed");
		Tap("GUI/Menus/Main/Pause");
		Tap("GUI/Menus/Pause/Quit");
		Run(4f);
		Show("quit");
	}
}
