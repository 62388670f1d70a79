/*
 * Pauses, resumes and fast-forwards the assigned Animator by changing its speed; Resume restores
 * the speed recorded in Start.
 */
using UnityEngine;

public class AnimatorControl : MonoBehaviour {

	public Animator animator;

	private float currentSpeed;

	public void Pause() {
		animator.speed = 0;
	}

	public void Resume() {
		animator.speed = currentSpeed;
	}

	public void Skip() {
		animator.speed = 1000f;
	}
	
	// Use this for initialization
	void Start () {
		currentSpeed = animator.speed;
	}

}
