/// <summary>
/// Raised by UpperPillar and LowerPillar when lightning destroys them.
/// </summary>
public delegate void PillarAction();
