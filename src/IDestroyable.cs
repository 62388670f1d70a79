using UnityEngine;

/// <summary>
/// Something Zeus's lightning can strike. GetDestroyableType returns a Constants.IDestroyableType
/// value as int.
/// </summary>
public interface IDestroyable {
	int GetDestroyableType();
	Vector3 GetLightningHitPosition();
	void Destroy(int attackPower);
}
