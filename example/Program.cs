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
		Camera cam = MenuManager.isGame ? MenuManager.instance.guiCamera.camera : Camera.main;
		Input.mousePosition = cam.WorldToScreenPoint(target.transform.position);
		Input.SetMouseButton(0, true);
		Run(0.1f);
		Input.SetMouseButton(0, false);
		Run(1.5f);
	}

	public static void Tap(string path) { Tap(GameObject.Find(path)); }

	/// <summary>Throws every ball, as the player's swipe would: aimed, each at its own can; else away from the stage.</summary>
	public static void ThrowBalls(bool aim)
	{
		int can = 0;
		foreach (Ball ball in UnityEngine.Object.FindObjectsOfType<Ball>())
		{
			Vector3 target = GameObject.Find("Level/Can" + can++).transform.position;
			ball.rigidbody.useGravity = true;
			// aimed: a half-second arc that lands on the can against gravity
			ball.rigidbody.velocity = aim ? (target - ball.transform.position) * 2f - Physics.gravity * 0.25f : Vector3.back * 10f;
			Run(1.5f);
		}
		Run(6f);
	}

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
		Show("paused again");
		Tap("GUI/Menus/Pause/Quit");
		Run(4f);
		Show("quit");
		Tap("MenuManager/Menus/Levels/Level1");
		Run(4f);
		ThrowBalls(false);
		Show("missed");
		Tap("GUI/Menus/Failed/Restart");
		Run(4f);
		ThrowBalls(true);
		Show("level won");
		Console.WriteLine("saved: level 1 score {0}, stars {1}", GameSettings.instance.GetLevelScore(0), GameSettings.instance.GetLevelStars(0));
		Tap("GUI/Menus/Success/Quit");
		Run(4f);
		Show("back at the menu");
	}
}
