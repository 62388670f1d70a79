/// <summary>
/// Each value indexes PlayerStatistics.Consumables and names its "&lt;Type&gt;Description" key.
/// </summary>
public enum ConsumableTypes {
	EatSpeed
}
