using UnityEngine;

/// <summary>
/// A lightning strike does not kill a sheep but scorches it; LevelManager takes a penalty for
/// every scorched sheep in the goal.
/// </summary>
public class DestroyableSheep : MonoBehaviour, IDestroyable {
	public bool isScorched;
	public Texture ScorchedTexture;

	public int GetDestroyableType() {
		return (int)Constants.IDestroyableType.SHEEP;
	}

	public Vector3 GetLightningHitPosition() {
		return this.transform.position;
	}

	public void Destroy(int attackPower) {
		this.isScorched = true;
		MeshSwitchResources meshResources = this.GetComponent<Sheep>().meshResources;
		meshResources.sheepRenderer.material.mainTexture = this.ScorchedTexture;
		meshResources.woolRenderer.material.mainTexture = this.ScorchedTexture;
	}
}
