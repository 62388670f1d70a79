/// <summary>
/// Each name is the prefix of the pack's localization keys, e.g. "SmallPackCost".
/// </summary>
public enum WoolPackType {
	SmallPack
}
