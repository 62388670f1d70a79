using UnityEngine;

/// <summary>
/// Raised by UpperPillar and LowerPillar when lightning destroys them.
/// </summary>
public delegate void PillarAction();

/// <summary>
/// A part of a falling pillar that lightning destroys, telling whoever waits on it.
/// </summary>
public class DestroyablePillar : DestroyableObjectWithSound {
	public event PillarAction OnPillarDestruction;

	public override int GetDestroyableType() {
		return (int)Constants.IDestroyableType.PILLAR;
	}

	public override void Destroy(int attackPower) {
		if(OnPillarDestruction != null)
			OnPillarDestruction();
		base.Destroy(attackPower);
	}
}
