/// <summary>
/// Rewards for completing a level the first time; PlayerStatistics.CompleteLevel calls this.
/// </summary>
public static class Unlockables {

	public static void CheckForUnlocks(string levelName) {
		// Hermes at level 0 only shows his tier tree in the Pantheon; tiers are still bought.
		if(levelName == LevelNames.LEVEL_04 && !IOManager.PlayerStatistics.HasGodPower(God.Hermes))
			IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Hermes, 0));
	}
}
