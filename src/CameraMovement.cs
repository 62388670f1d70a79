using UnityEngine;

/// <summary>
/// Keeps the main camera over the level's progress point and shakes it when asked to.
/// </summary>
public class CameraMovement : MonoBehaviour {

	public float cameraHeight = 20f;
	public bool shouldFollowSheep = true;
	public float shakeDistance;
	// How much shakeDistance falls per second.
	public float shakeDecay = 4f;

	private Vector3 shakeOffset;

	private void LateUpdate() {
		// The last frame's shake is taken off first, so shakes never add up to a drift.
		Vector3 position = this.transform.position - this.shakeOffset;
		if(this.shouldFollowSheep) {
			Vector3 progressPoint = SceneSingleton<ProgressPoint>.Instance.LevelProgressPoint;
			position = new Vector3(progressPoint.x, this.cameraHeight, progressPoint.z);
		}

		this.shakeOffset = Vector3.zero;
		if(this.shakeDistance > 0) {
			this.shakeOffset = Random.insideUnitSphere * this.shakeDistance;
			this.shakeDistance = Mathf.Max(0f, this.shakeDistance - this.shakeDecay * Time.deltaTime);
		}

		this.transform.position = position + this.shakeOffset;
	}
}
