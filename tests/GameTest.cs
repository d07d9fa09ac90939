using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with its own save folder and the example's scenes.</summary>
public abstract class GameTest : IDisposable
{
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	// The game's static fields as a new process starts with them: every test starts as a fresh run of the game.
	static readonly Dictionary<FieldInfo, object> s_statics = new Dictionary<FieldInfo, object>();

	static GameTest()
	{
		foreach (Type type in typeof(MenuManager).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) s_statics[f] = f.GetValue(null);
		}
	}

	protected GameTest()
	{
		Application.persistentDataPath = m_folder;
		NewRun();
	}

	/// <summary>Ends this run of the game and starts a new one on the same save, as quitting and starting again does.</summary>
	protected static void NewRun()
	{
		EngineHost.Reset();
		foreach (var pair in s_statics) pair.Key.SetValue(null, pair.Value);
		Scenes.Register();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
	}

	/// <summary>Loads the first scene and runs until the menu has started.</summary>
	protected static void Boot()
	{
		Application.LoadLevel("Boot");
		Program.Run(4f);
	}

	/// <summary>From the main menu into world 1's first level, and on until it has started.</summary>
	protected static void EnterLevel1()
	{
		Tap("MenuManager/Menus/Main/Play");
		Tap("MenuManager/Menus/Worlds/World1/Enter");
		Tap("MenuManager/Menus/Levels/Level1");
		Run(4f);
	}

	protected static void Run(float seconds) { Program.Run(seconds); }
	protected static void Tap(string path) { Program.Tap(path); }
}
