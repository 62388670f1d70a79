/// <summary>
/// Key strings for stored preference entries, held as constants so every read and write of a
/// setting agrees; changing a value here leaves data saved under the old key out of reach.
/// </summary>
public class PlayerPrefsKeys
{
	public const string SHEEP_COUNT = "SheepCount";
	public const string HAS_BEEN_PLAYED_BEFORE = "HasBeenPlayedBefore";
	public const string SHOW_SHOP_ON_SCENE_LOAD = "ShowShopOnSceneLoad";
	public const string LEVEL_TO_LOAD = "levelToLoad";
	public const string PANTHEON_HIGHLIGHT_GOD = "PantheonHighlightGod";
	public const string PANTHEON_HIGHLIGHT_GOD_TIER = "PantheonHighlightGodTier";
	public const string WORLDMAP_TOKEN_START_LEVEL = "WorldmapTokenStartLevel";
	public const string PLAYER_HAS_USED_REAL_MONEY = "PlayerHasUsedRealMoney";
	public const string LANGUAGE_SETTING = "LanguageSetting";
}
