using UnityEngine;

public class UpperPillar : DestroyableObjectWithSound {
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
