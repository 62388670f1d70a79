// Stands in for the Unity engine (UnityEngine): time, input, screen, log, saved preferences,
// resources, scene loading and the device, with only the members the game calls plus the setters
// its host needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The host sets what the player does for the next frame; it is cleared after it.</summary>
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static bool multiTouchEnabled { get; set; }
		public static bool anyKey { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool mouseButtonDown { get; set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }

		internal static void Clear()
		{
			touches = new Touch[0];
			anyKey = mouseButtonDown = EventSystems.EventSystem.current.pointerOverUI = false;
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Debug
	{
		/// <summary>Every line logged, errors and warnings marked, for the host to read.</summary>
		public static readonly List<string> Logged = new List<string>();
		public static bool printToConsole = true;

		static void Write(string line)
		{
			Logged.Add(line);
			if (printToConsole)
				Console.WriteLine(line);
		}

		public static void Log(object message) { Write(message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Error: " + exception); }
	}

	/// <summary>Kept in a file, written on each change: PlayerPrefs.json in the working folder, or the file that the PLAYERPREFS_FILE environment variable names.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		static string Get(string key, string type)
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith(type) ? value.Substring(type.Length) : null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }

		public static void DeleteAll()
		{
			Values.Clear();
			File.WriteAllText(FilePath, "{}");
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get; internal set; }

		/// <summary>At the end of the frame the scene goes, but for kept objects, and the host's scene builder builds the named one.</summary>
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }

		public static void Quit() { Engine.Quit(); }
	}

	/// <summary>No assets ship: each path loads a blank placeholder, the same one each time.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!assets.TryGetValue(path, out asset))
				assets[path] = asset = systemTypeInstance == typeof(GameObject) ? Host.NewPrefab(path) : (Object)Activator.CreateInstance(systemTypeInstance);
			return asset;
		}
	}

	public static class Handheld
	{
		/// <summary>There is no device to vibrate.</summary>
		public static void Vibrate() { }
	}
}
