using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's events and PlayerPrefs are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty scene with no saved progress, as a new player would.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
		Debug.printToConsole = false;
		Host.SceneBuilder = Scenes.Build;
		Host.ClearScene();
		// A new player starts a new app, so the analytics that an earlier test left running go.
		foreach (var analytics in UnityEngine.Object.FindObjectsOfType<AnalyticsManager>())
			UnityEngine.Object.Destroy(analytics.gameObject);
		Host.Frame();
		typeof(PersistentSingleton<AnalyticsManager>).GetField("applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PlayerPrefs.DeleteAll();
		IOManager.Reset(true, true, true, false, true);
		Debug.Logged.Clear();
		GA.Events.Clear();
	}

	/// <summary>Opens a level as the loading screen would, with the objects Scenes.Level builds.</summary>
	protected static void OpenLevel(string name = "Level02", int sheep = 5)
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.SHEEP_COUNT, sheep);
		Application.LoadLevel(name);
		Host.Frames(2);
	}

	protected static Sheep[] AllSheep { get { return SheepManager.Instance.AllSheep.ToArray(); } }

	protected static void Seconds(float seconds)
	{
		Host.Frames((int)(seconds * 60));
	}

	protected static string[] Errors { get { return Debug.Logged.Where(l => l.StartsWith("Error")).ToArray(); } }
}
