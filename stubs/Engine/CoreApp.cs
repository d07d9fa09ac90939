// Stand-in for the Unity engine's Application, scene loading, PlayerPrefs, Resources, WWW, Debug and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string m_persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");

		/// <summary>The folder kept between runs; the host may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(m_persistentDataPath); return m_persistentDataPath; }
			set { m_persistentDataPath = value; PlayerPrefs.Reload(); }
		}
		public static string loadedLevelName { get; internal set; } = "";
		public static NetworkReachability internetReachability { get; set; }

		public static void LoadLevel(string name) { EngineHost.Load(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadAsync(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.LoadAsync(name, true); }
		/// <summary>
		/// Only logs in this stub; Unity opens the address in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool additive;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>Kept as JSON in a file under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}
		internal static void Reload() { store = null; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Writes the file on every set, unlike Unity, which writes to disk on Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			if (Data.ints.Remove(key) | Data.floats.Remove(key) | Data.strings.Remove(key)) Save();
		}
		public static void DeleteAll() { store = new Store(); Save(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	/// <summary>Reads the project's data folder (Resources/ beside the program): text files as TextAsset, pictures as Texture2D.</summary>
	public static class Resources
	{
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(dataPath, Path.GetDirectoryName(path) ?? "");
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			bool picture = type == typeof(Texture2D) || files.Length > 0 && Array.IndexOf(new[] { ".png", ".jpg" }, Path.GetExtension(files[0])) >= 0;
			// A missing picture still gives a blank 2x2 texture here, where Unity's Resources.Load
			// gives null.
			if (picture)
			{
				Texture2D tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
				if (files.Length > 0) tex.LoadImage(File.ReadAllBytes(files[0]));
				return tex;
			}
			return files.Length == 0 ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(files[0]) };
		}
	}

	/// <summary>Reads file:// addresses; there is no network, so other addresses end in an error.</summary>
	public class WWW
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Always true in this stub; Unity's stays false until the download ends.
		/// </summary>
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			string file = url.StartsWith("file://") ? url.Substring(7) : null;
			if (file != null && File.Exists(file)) bytes = File.ReadAllBytes(file);
			else error = file != null ? "file not found: " + file : "no network: " + url;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (bytes != null) tex.LoadImage(bytes);
				return tex;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}
}
