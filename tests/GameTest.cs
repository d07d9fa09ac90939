using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with its own save folder and the example's scenes.</summary>
public abstract class GameTest : IDisposable
{
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		Application.persistentDataPath = m_folder;
		Scenes.Register();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(m_folder, true);
	}

	/// <summary>Loads the first scene and runs until the menu has started.</summary>
	protected static void Boot()
	{
		Application.LoadLevel("Boot");
		Program.Run(4f);
	}

	protected static void Run(float seconds) { Program.Run(seconds); }
	protected static void Tap(string path) { Program.Tap(path); }
}
