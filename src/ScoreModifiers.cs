/// <summary>
/// Being const, each value is copied into every caller when it compiles.
/// </summary>
public static class ScoreModifiers {
	public const int sheepBonusWool = 10;
	public const int perfectLevelBonusWool = 50;
	public const int scorchedSheepPenalty = 20;
}
