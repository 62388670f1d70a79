using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger near the cyclops; reports sheep entering and leaving it through EventManager.
/// </summary>
public class DangerZone : MonoBehaviour {

	private List<Sheep> sheepInside = new List<Sheep>();

	private void OnTriggerEnter(Collider c) {
		Sheep sheep = c.GetComponent<Sheep>();
		if(sheep == null || !c.CompareTag(Tags.SHEEP) || this.sheepInside.Contains(sheep))
			return;

		this.sheepInside.Add(sheep);
		EventManager.FireOnEnterDangerZone(sheep);
	}

	private void OnTriggerExit(Collider c) {
		// Checked by membership, not tag: a sheep may have rolled up into a ball while inside.
		Sheep sheep = c.GetComponent<Sheep>();
		if(sheep == null || !this.sheepInside.Remove(sheep))
			return;

		EventManager.FireOnExitDangerZone(c.gameObject, this.gameObject);
		// Sheep taken away while inside (snatched by the cyclops) never exit.
		this.sheepInside.RemoveAll(s => s == null || !s.gameObject.activeInHierarchy);
		if(this.sheepInside.Count == 0)
			EventManager.FireOnLastSheepExitDangerZone(sheep);
	}
}
