/// <summary>
/// What PantheonGodTier announces about a clicked tier.
/// </summary>
public class TierDetails {
	public int tier;
	public string description;
	public bool isBuyable;
	public int woolCost;
}
