/*
 * Shows the finger hint after the player has been idle: the timer starts at initialWaitTime,
 * restarts at waitTime whenever any key or mouse button is held, and at zero turns on the swipe
 * hint, or in Level03 the god-power hint while the progress point is stopped. The
 * OnTutorialTrigger event turns both hints off for good.
 */
using UnityEngine;

public class TutorialFinger : MonoBehaviour {

	public float waitTime = 10.0f;
	public float initialWaitTime = 3f;

	private Animator animator;
	private float animationTimer;
	private bool isTutorialOver;


	private void Start() {
		this.animator = this.GetComponent<Animator>();
		this.animationTimer = this.initialWaitTime;
		LevelEvents.OnTutorialTrigger += this.TurnOffOnTutorialEnd;
	}


	private void Update() {
		if(this.isTutorialOver || Input.anyKey) {
			this.animator.SetBool("SwipeTutorial", false);
			this.animator.SetBool("GodpowerTutorial", false);
			this.animationTimer = this.waitTime;
		}
		else {
			this.animationTimer -= Time.deltaTime;

			if(this.animationTimer <= 0) {
				if(Application.loadedLevelName == "Level03") {
					if(!SceneSingleton<ProgressPoint>.Instance.IsMoving) {
						this.animator.SetBool("GodpowerTutorial", true);
					}
				}
				else {
					this.animator.SetBool("SwipeTutorial", true);
				}
			}
		}
	}

	private void TurnOffOnTutorialEnd() {
		this.isTutorialOver = true;
	}

	private void OnDestroy() {
		LevelEvents.OnTutorialTrigger -= this.TurnOffOnTutorialEnd;
	}

}
