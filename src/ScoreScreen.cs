/// <summary>
/// Only a container for the nested ScoreScreenInfo, with no members of its own; Program receives a
/// filled info through LevelEvents.OnLevelEnd.
/// </summary>
public class ScoreScreen {

	/// <summary>
	/// The end-of-level tally that LevelManager fills.
	/// </summary>
	public class ScoreScreenInfo {
		public string levelName;
		public int sheepTotal;
		public int sheepCollected;
		public int flowersCollected;
		public int flowersTotal;
		public int collectedFlowerWool;
		public int totalFlowerWool;
		public int woolCollected;
		public int woolTotal;
		public int totalSheepWool;
		public int penalty;
		public bool isPerfectRun;
	}
}
