/*
 * Exercises PlayerStatistics and IOManager directly: saving and loading, replay scoring, god power
 * tiers, consumable slots, the test tools, and how the world map locks levels. NewRun clears
 * IOManager's private isLoaded flag by reflection, so Load reads the save again as a fresh start
 * of the app would. Marker builds a world map entry in code, and the entries read the statistics
 * on the next frame.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	static PlayerStatistics Stats { get { return IOManager.PlayerStatistics; } }

	/// <summary>A fresh run: IOManager's once-per-run load has not happened yet.</summary>
	static void NewRun()
	{
		// Without this, Load skips reading because a load already happened in this process; the
		// second Load below leaves a changed Wool of 7 untouched.
		typeof(IOManager).GetField("isLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	[Fact]
	public void SavedProgressLoadsInANewRunAndResetClearsIt()
	{
		Stats.CompleteLevel("Level01", 3, 1, 300, 0, false);
		Stats.GodPowers.Add(new GodPower(God.Zeus, 2));
		Stats.AddConsumable(ConsumableTypes.EatSpeed, 4);
		IOManager.Save();
		// With the fourth flag false, the saved data survives the reset and loads back; with it
		// true, further down, the save is gone as well.
		IOManager.Reset(true, true, true, false, true);
		NewRun();
		IOManager.Load();

		Assert.Equal(300 + 3 * ScoreModifiers.sheepBonusWool, Stats.Wool);
		Assert.Equal(3, Stats.GetCollectedSheepCount("Level01"));
		Assert.Equal(1, Stats.GetCollectedFlowerCount("Level01"));
		Assert.True(Stats.HasGodPowerLevel(God.Zeus, 2));
		Assert.Equal(new[] { 4 }, Stats.Consumables);
		Stats.Wool = 7;
		IOManager.Load();
		Assert.Equal(7, Stats.Wool);

		IOManager.Reset(true, true, true, true, true);
		NewRun();
		IOManager.Load();
		Assert.Equal(0, Stats.Wool);
		Assert.Empty(Stats.GodPowers);
		Assert.Empty(Stats.CompletedLevels);
		Assert.Equal(new[] { 0 }, Stats.Consumables);
	}

	[Fact]
	public void ReplaysKeepTheBestCountsAndPayTheSheepBonusOnlyForNewSheep()
	{
		Stats.CompleteLevel("Level02", 3, 2, 300, 0, false);
		Stats.CompleteLevel("Level02", 5, 1, 500, 20, true);
		Stats.CompleteLevel("Level02", 2, 0, 200, 0, false);

		Assert.Single(Stats.CompletedLevels);
		// Sheep and flowers each keep their own best: 5 from the second run and 2 from the first.
		Assert.Equal(5, Stats.GetCollectedSheepCount("Level02"));
		Assert.Equal(2, Stats.GetCollectedFlowerCount("Level02"));
		// Each run's wool is added. The first adds its sheep bonus. The second adds a bonus for
		// the sheep beyond the earlier best of three and the perfect bonus, less its penalty
		// argument of 20. The third, which beats no record, adds only its 200.
		Assert.Equal(330 + (500 + 20 + ScoreModifiers.perfectLevelBonusWool - 20) + 200, Stats.Wool);
	}

	[Fact]
	public void GodPowersCountFromLevelZeroAndRiseATierAtATime()
	{
		// Unlocking a god the player has no entry for adds nothing.
		Stats.UnlockNextGodTier(God.Zeus);
		Assert.Empty(Stats.GodPowers);
		// Level -1 counts as not owned: HasGodPower is false and GetGodPower returns null.
		Stats.GodPowers.Add(new GodPower(God.Zeus, -1));
		Assert.False(Stats.HasGodPower(God.Zeus));
		Assert.Null(Stats.GetGodPower(God.Zeus));

		// Two unlocks raise the level from -1 to 0, then to 1.
		Stats.UnlockNextGodTier(God.Zeus);
		Stats.UnlockNextGodTier(God.Zeus);
		Assert.True(Stats.HasGodPower(God.Zeus));
		Assert.True(Stats.HasGodPowerLevel(God.Zeus, 1));
		Assert.False(Stats.HasGodPowerLevel(God.Zeus, 2));
		Assert.False(Stats.HasGodPowerLevel(God.Hermes, 0));
	}

	[Fact]
	public void AnOlderSavesConsumablesGetASlotPerType()
	{
		// An empty array, as an older save would hold; adding grows it to one slot per type, here
		// a single slot holding 2 + 1.
		Stats.Consumables = new int[0];
		Stats.AddConsumable(ConsumableTypes.EatSpeed, 2);
		Stats.AddConsumable(ConsumableTypes.EatSpeed, 1);
		Assert.Equal(new[] { 3 }, Stats.Consumables);
	}

	static WorldMapLevel Marker(string level, string previous)
	{
		var marker = Scenes.Add<WorldMapLevel>(level);
		marker.tag = Tags.WORLD_MAP_LEVEL;
		marker.levelName = level;
		marker.previousLevelName = previous;
		marker.lockObject = new GameObject("Lock");
		marker.sheepLabel = Scenes.Add<TextMesh>("Sheep", marker.transform);
		marker.flowerLabel = Scenes.Add<TextMesh>("Flowers", marker.transform);
		return marker;
	}

	[Fact]
	public void TestToolsBuyWoolUnlockAllLevelsAndResetProgressAndTheMap()
	{
		Stats.CompleteLevel("Level01", 2, 0, 0, 0, false);
		var marker = Marker("Level02", "Level01");
		var first = Marker("Level01", "");
		var tools = new GameObject("Tools").AddComponent<PantheonTestTools>();
		// One frame lets the markers read the statistics: Level02 is unlocked because Level01 is
		// complete, and Level01's sheep label shows its 2.
		Host.Frame();
		Assert.False(marker.lockObject.activeSelf);
		Assert.Equal("2", first.sheepLabel.text);

		tools.BuyWool();
		tools.UnlockAllLevels();
		Assert.True(Stats.HasCompletedLevel("Comic2") && Stats.HasCompletedLevel("Level10") && Stats.HasCompletedLevel("Level20"));
		Assert.True(Stats.HasGodPower(God.Hermes));
		Assert.Contains("Comic2", PlayerPrefs.GetString("PlayerStatistics"));
		var wool = Stats.Wool;
		Assert.True(wool > 1000);

		tools.ResetProgress();
		// ResetProgress keeps the wool but clears levels and powers; it relocks Level02, while
		// Level01, which has no previous level, stays open.
		Assert.Equal(wool, Stats.Wool);
		Assert.Empty(Stats.CompletedLevels);
		Assert.Empty(Stats.GodPowers);
		Assert.True(marker.lockObject.activeSelf);
		Assert.False(first.lockObject.activeSelf);
		Assert.Equal("0", first.sheepLabel.text);
		Assert.DoesNotContain("Level01", PlayerPrefs.GetString("PlayerStatistics"));

		Stats.AddConsumable(ConsumableTypes.EatSpeed, 3);
		tools.ResetConsumables();
		tools.ResetWool();
		Assert.Equal(new[] { 0 }, Stats.Consumables);
		Assert.Equal(0, Stats.Wool);
		// ResetWool also writes the save, whose text now holds a Wool of 0.
		Assert.Contains("<Wool>0</Wool>", PlayerPrefs.GetString("PlayerStatistics"));
	}

	static void CompleteLevel04()
	{
		OpenLevel("Level04", 1);
		AllSheep[0].transform.position = GoalSegment.Instance.FoldLocation;
		Host.Frames(2);
	}

	[Fact]
	public void CompletingLevel04OpensLevel05AndGrantsHermesOnce()
	{
		CompleteLevel04();
		// The first completion grants Hermes at level 0.
		Assert.Equal(0, Stats.GetGodPower(God.Hermes).Level);
		Stats.UnlockNextGodTier(God.Hermes);
		// Completing again neither adds a second Hermes entry nor drops the raised level.
		CompleteLevel04();
		Assert.Single(Stats.GodPowers);
		Assert.Equal(1, Stats.GetGodPower(God.Hermes).Level);

		// The map is rebuilt in an empty scene: Level04 stays locked because Level03 was never
		// completed, and Level05 opens because Level04 was.
		Host.ClearScene();
		var level04 = Marker("Level04", "Level03");
		var level05 = Marker("Level05", "Level04");
		Host.Frame();
		Assert.True(level04.lockObject.activeSelf);
		Assert.False(level05.lockObject.activeSelf);
		Assert.Equal("1", level04.sheepLabel.text);
		Assert.Equal("0", level04.flowerLabel.text);
	}
}
