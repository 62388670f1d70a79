using UnityEngine;

/// <summary>
/// Blows leaves off foliage that the wind passes through.
/// </summary>
public class WindFeedbackSpawner : SceneSingleton<WindFeedbackSpawner> {

	public GameObject leaves;

	public void SpawnLeaves(Transform foliage, Vector3 direction, float force) {
		Quaternion rotation = direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction);
		Instantiate(this.leaves, foliage.position, rotation);
	}
}
