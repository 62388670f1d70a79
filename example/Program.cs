using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds each scene the game opens, plays the first level with swipes,
/// and tells what happened. Progress is saved in PlayerPrefs.json, so a second run goes on from it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Debug.printToConsole = false;
		Host.SceneBuilder = scene =>
		{
			Console.WriteLine("Scene opened: " + scene);
			Scenes.Build(scene);
		};
		ScoreScreen.ScoreScreenInfo score = null;
		LevelEvents.OnLevelEnd += info => score = info;
		LevelEvents.OnSheepReachesGoal += sheep => Console.WriteLine("  a sheep reached the fold at " + Time.time.ToString("F1") + " s");
		LevelEvents.OnFlowerCollected += flower => Console.WriteLine("  a sheep ate a flower");

		Application.LoadLevel(LevelNames.LOADING_SCREEN);
		Host.RunUntil(() => Application.loadedLevelName != LevelNames.LOADING_SCREEN && Time.frameCount > 2, 10);
		if (Application.loadedLevelName == LevelNames.INTRO_COMIC)
		{
			Host.Frame();
			var comic = UnityEngine.Object.FindObjectOfType<ComicOneLocalization>();
			Console.WriteLine("  comic: " + comic.text1.text + " / " + comic.text5.text);
			// Where the comic's animation ends, it calls LoadLevel1.
			UnityEngine.Object.FindObjectOfType<ComicControl>().LoadLevel1();
			Host.RunUntil(() => Application.loadedLevelName.StartsWith("Level"), 10);
		}
		Host.Frame();
		Console.WriteLine("  " + SheepManager.Instance.AllSheep.Count + " sheep graze; saved wool before: " + IOManager.PlayerStatistics.Wool);

		while (score == null && Time.time < 300)
		{
			var target = SheepManager.Instance.AllSheep.Where(s => !s.ReachedGoal).OrderBy(s => s.transform.position.z).FirstOrDefault();
			if (target != null)
			{
				// A finger drags from just behind the sheep three units towards the fold.
				var direction = GoalSegment.Instance.FoldLocation - target.transform.position;
				direction.y = 0;
				direction.Normalize();
				Swipe(target.transform.position - direction, target.transform.position + direction * 3);
			}
			Host.RunUntil(() => score != null, 60);
		}

		if (score == null)
			Console.WriteLine("The level did not end in time.");
		else
			Console.WriteLine(string.Format("Level end {0}: {1}/{2} sheep, {3}/{4} flowers, {5} wool collected, penalty {6}, perfect {7}",
				score.levelName, score.sheepCollected, score.sheepTotal, score.flowersCollected, score.flowersTotal, score.woolCollected, score.penalty, score.isPerfectRun));
		Console.WriteLine("Wool saved: " + IOManager.PlayerStatistics.Wool + ", levels completed: " + string.Join(", ", IOManager.PlayerStatistics.CompletedLevels.Select(l => l.Name)));
		Application.Quit();
		Console.WriteLine("Analytics events:");
		foreach (var line in GA.Events)
			Console.WriteLine("  " + line);
		foreach (var line in Debug.Logged.Where(l => l.StartsWith("Error")))
			Console.WriteLine(line);
	}

	/// <summary>A finger drags across the ground from one world point to another.</summary>
	public static void Swipe(Vector3 from, Vector3 to, int steps = 8)
	{
		for (int i = 0; i <= steps + 1; i++)
		{
			var phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
			var point = Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, (float)i / steps));
			Input.touches = new[] { new Touch { fingerId = 0, position = point, phase = phase } };
			Host.Frame();
		}
	}
}
