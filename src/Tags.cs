/// <summary>
/// Tag names as string constants; SHEEP and TERRAIN repeat the Layers values, though Unity tags and
/// layers are separate settings.
/// </summary>
public class Tags
{
	public const string SHEEP = "Sheep";
	public const string WORLD_MAP_LEVEL = "WorldMapLevel";
	public const string GRASS = "Grass";
	public const string STATIC = "Static";
	public const string GOAL = "Goal";
	public const string BALL = "Ball";
	public const string FLOWER = "Flower";
	public const string WIND = "Wind";
	public const string PANTHEON_TIER = "PantheonTier";
	public const string TERRAIN = "Terrain";
	public const string PILLAR = "Pillar";
}
