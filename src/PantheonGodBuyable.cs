using UnityEngine;

/// <summary>
/// Base of the shop's buyable icons: their price and icon background colours.
/// </summary>
public class PantheonGodBuyable : MonoBehaviour {
	public int woolCost;
	public Color iconBackgroundColor;
	public Color iconBackgroundColorBought;
	public Color iconBackgroundColorClicked;
}
