/*
 * Checks what a run does from the loading screen, after frames are stepped by the shared test
 * host. A fresh start restores saved wool, writes a sheep count and opens the intro comic. A
 * stored level name and sheep count send the game to that level with that many sheep. Scene
 * singletons are recreated on demand after their scene is gone.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>A fresh run: IOManager's once-per-run load has not happened yet.</summary>
	static void NewRun()
	{
		// Resets IOManager's private static isLoaded flag by reflection, so the next
		// loading-screen start reads saved statistics again.
		typeof(IOManager).GetField("isLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	[Fact]
	public void FirstStartLoadsProgressGivesSheepCountAndOpensTheIntroComic()
	{
		IOManager.PlayerStatistics.Wool = 321;
		IOManager.Save();
		// Wool is zeroed in memory after saving, so 321 can only come back from the save.
		IOManager.PlayerStatistics.Wool = 0;
		NewRun();

		Application.LoadLevel(LevelNames.LOADING_SCREEN);
		Host.Frames(3);

		Assert.Equal(LevelNames.INTRO_COMIC, Application.loadedLevelName);
		Assert.Equal(321, IOManager.PlayerStatistics.Wool);
		// Five is the sheep count a first start is expected to store.
		Assert.Equal(5, PlayerPrefs.GetInt(PlayerPrefsKeys.SHEEP_COUNT));
	}

	[Fact]
	public void SingletonsGoneWithTheirSceneAreMadeAgainOnDemand()
	{
		OpenLevel();
		Application.LoadLevel(LevelNames.INTRO_COMIC);
		Host.Frames(2);
		Assert.NotNull(SceneSingleton<AudioPool>.Instance);

		// Placed in a scene that goes before anything asks for it.
		Host.Build(() => new GameObject("Analytics").AddComponent<AnalyticsManager>());
		// The analytics object is cleared before anything asks for it, so the non-null Instance
		// below must be newly made.
		Host.ClearScene();
		Assert.NotNull(AnalyticsManager.Instance);
	}

	[Fact]
	public void StartOpensTheSavedLevelAndKeepsTheSheepCount()
	{
		// These stored keys act as earlier progress, which the loading screen should follow
		// instead of opening the intro comic.
		PlayerPrefs.SetString(PlayerPrefsKeys.LEVEL_TO_LOAD, LevelNames.LEVEL_02);
		PlayerPrefs.SetInt(PlayerPrefsKeys.SHEEP_COUNT, 3);

		Application.LoadLevel(LevelNames.LOADING_SCREEN);
		Host.Frames(3);

		Assert.Equal(LevelNames.LEVEL_02, Application.loadedLevelName);
		Assert.Equal(3, SheepManager.Instance.AllSheep.Count);
	}
}
