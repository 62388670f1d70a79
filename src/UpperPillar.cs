/// <summary>
/// Upper pillar part; it behaves exactly as DestroyablePillar and adds nothing.
/// </summary>
public class UpperPillar : DestroyablePillar {
}
