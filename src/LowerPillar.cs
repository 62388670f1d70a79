/// <summary>
/// Lower pillar part; all its behaviour comes from DestroyablePillar.
/// </summary>
public class LowerPillar : DestroyablePillar {
}
