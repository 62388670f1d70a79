/*
 * Checks what happens when Level02 ends: the score data raised through LevelEvents.OnLevelEnd, the
 * wool and counts kept in PlayerStatistics and PlayerPrefs, and the analytics strings gathered in
 * GA.Events. The constructor subscribes Record and Dispose removes it, so score holds this test's
 * last ending and stays null until the level ends. ToFold and StartAt move the game forward; the
 * analytics tests start through the loading screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests : GameTest, IDisposable
{
	/// <summary>
	/// Stays null until OnLevelEnd fires in this test, so asserting it null shows the level has not
	/// ended.
	/// </summary>
	ScoreScreen.ScoreScreenInfo score;

	public LevelEndTests() { LevelEvents.OnLevelEnd += Record; }
	/// <summary>
	/// LevelEvents is static, and xUnit builds and disposes a new instance for each test, so
	/// without this every earlier test's handler would keep receiving endings.
	/// </summary>
	public void Dispose() { LevelEvents.OnLevelEnd -= Record; }
	void Record(ScoreScreen.ScoreScreenInfo info) { score = info; }

	static void ToFold(Sheep sheep)
	{
		sheep.transform.position = GoalSegment.Instance.FoldLocation;
		// Two frames let the fold react to the moved sheep.
		Host.Frames(2);
	}

	[Fact]
	public void SheepInTheFoldEndTheLevelAndTheScoreIsSaved()
	{
		OpenLevel("Level02", 2);
		ToFold(AllSheep[0]);
		Assert.Null(score);
		ToFold(AllSheep[1]);

		// Two sheep at 100 wool each give 200; the level's one flower was not eaten, so the run is
		// not perfect.
		Assert.Equal(2, score.sheepCollected);
		Assert.Equal(2, score.sheepTotal);
		Assert.Equal(200, score.woolCollected);
		Assert.Equal(1, score.flowersTotal);
		Assert.False(score.isPerfectRun);
		Assert.Equal(2, IOManager.PlayerStatistics.GetCollectedSheepCount("Level02"));
		// Only the sheep bonus is added to the saved wool, with no perfect-level bonus.
		Assert.Equal(200 + 2 * ScoreModifiers.sheepBonusWool, IOManager.PlayerStatistics.Wool);
		Assert.Contains("Level02", PlayerPrefs.GetString("PlayerStatistics"));
		Program.Swipe(new Vector3(0, 0, 20), new Vector3(0, 0, 24));
		// Once the level has ended, a swipe raises no gust.
		Assert.Null(UnityEngine.Object.FindObjectOfType<Wind>());
	}

	[Fact]
	public void DeadSheepCountAndScorchedSheepCostWool()
	{
		OpenLevel("Level02", 3);
		var sheep = AllSheep;
		// Both are scorched; the one that dies in the fold takes its penalty back.
		sheep[0].GetComponent<DestroyableSheep>().Destroy(1);
		sheep[1].GetComponent<DestroyableSheep>().Destroy(1);
		ToFold(sheep[0]);
		ToFold(sheep[1]);
		// A sheep dying in the fold moves from the fold's count to the dead.
		sheep[1].ChangeState(Sheep.SheepState.DEAD);
		// Sheep 2 is still alive, so the level has not ended.
		Assert.Null(score);
		sheep[2].ChangeState(Sheep.SheepState.DEAD);

		// Of the two scorched sheep only sheep 0 stays collected, so one scorched penalty is
		// charged.
		Assert.Equal(1, score.sheepCollected);
		Assert.Equal(100, score.woolCollected);
		Assert.Equal(ScoreModifiers.scorchedSheepPenalty, score.penalty);
		Assert.Equal(100 + ScoreModifiers.sheepBonusWool - ScoreModifiers.scorchedSheepPenalty, IOManager.PlayerStatistics.Wool);
	}

	[Fact]
	public void LosingAllSheepRecordsNothing()
	{
		OpenLevel("Level02", 2);
		foreach (var sheep in AllSheep)
			sheep.ChangeState(Sheep.SheepState.DEAD);

		// Losing every sheep still raises OnLevelEnd with none collected, but nothing is marked
		// completed or written to PlayerPrefs.
		Assert.Equal(0, score.sheepCollected);
		Assert.False(IOManager.PlayerStatistics.HasCompletedLevel("Level02"));
		Assert.False(PlayerPrefs.HasKey("PlayerStatistics"));
	}

	/// <summary>The game starts through the loading screen, which holds the analytics, into a level.</summary>
	static void StartAt(string level, int sheep)
	{
		PlayerPrefs.SetString(PlayerPrefsKeys.LEVEL_TO_LOAD, level);
		PlayerPrefs.SetInt(PlayerPrefsKeys.SHEEP_COUNT, sheep);
		Application.LoadLevel(LevelNames.LOADING_SCREEN);
		// Three frames let the loading screen open the requested level.
		Host.Frames(3);
	}

	[Fact]
	public void AnalyticsReportStartLevelCompletionAndQuit()
	{
		StartAt("Level01", 1);
		// Two starts in one test still give a single Application Start event, as asserted below.
		StartAt("Level02", 1);
		ToFold(AllSheep[0]);
		Application.Quit();

		Assert.Single(GA.Events, e => e.StartsWith("Design Application:Start:Time:"));
		Assert.Contains("Design Level:Completion:Collection:Level02:Sheep 1", GA.Events);
		Assert.Contains("Design Level:Completion:Collection:Level02:Flowers 0", GA.Events);
		Assert.Contains("Design Level:Completion:Collection:Level02:Wool 100", GA.Events);
		Assert.Contains(GA.Events, e => e.StartsWith("Design Level:Completion:Time:Level02:"));
		Assert.Contains("Design Application:Quit:Level:Level02", GA.Events);
	}

	[Fact]
	public void AnalyticsReportDeathsRestartLossAndFirstPurchaseOnce()
	{
		StartAt("Level02", 1);
		// Captured before the restart and formatted in invariant culture, the form the
		// premature-end events are expected to carry.
		var z = ProgressPoint.Instance.LevelProgressPoint.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
		LevelEvents.FireOnLevelRestart("Level02");
		// The death position (1,0,4) is what the two Death events report as x 1 and z 4.
		AllSheep[0].transform.position = new Vector3(1, 0, 4);
		AllSheep[0].ChangeState(Sheep.SheepState.DEAD);
		WoolPack pack = null;
		Host.Build(() =>
		{
			var go = new GameObject("Pack");
			go.AddComponent<Outline>();
			var text = go.AddComponent<Text>();
			pack = go.AddComponent<WoolPack>();
			pack.headlineText = pack.descriptionText = pack.woolGainText = pack.woolCostText = text;
		});
		pack.BuyPack();
		// Two purchases: the first-purchase event is expected once, the business event each time.
		pack.BuyPack();

		Assert.Contains("Design Level:PrematureEnd:PlayerRestarted:Level02 " + z, GA.Events);
		Assert.Contains("Design Death:Sheep:x 1", GA.Events);
		Assert.Contains("Design Death:Sheep:z 4", GA.Events);
		Assert.Contains("Design Level:PrematureEnd:AllSheepLost:Level02 " + z, GA.Events);
		Assert.Single(GA.Events, "Design RealMoneyPurchase:FirstPurchaseAtLevel: 0");
		Assert.Equal(2, GA.Events.FindAll(e => e == "Business RealMoneyPurchase:Wool GBP 100").Count);
	}
}
