using UnityEngine;

/// <summary>
/// Trigger in front of the cyclops's hand; reports sheep and balls entering and leaving it through EventManager.
/// </summary>
public class DeathZone : MonoBehaviour {

	private void OnTriggerEnter(Collider c) {
		Sheep sheep = c.GetComponent<Sheep>();
		if(sheep != null)
			EventManager.FireOnEnterDeathZone(sheep);
	}

	private void OnTriggerExit(Collider c) {
		Sheep sheep = c.GetComponent<Sheep>();
		if(sheep != null)
			EventManager.FireOnExitDeathZone(sheep);
	}
}
