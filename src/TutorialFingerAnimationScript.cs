/*
 * Counts RerunAnimation calls and deactivates this object when the count reaches RerunAmount.
 */
using UnityEngine;

public class TutorialFingerAnimationScript : MonoBehaviour {
	public int RerunAmount = 1;

	private int currentRerunAmount = 0;

	public void RerunAnimation() {
		currentRerunAmount++;

		if(RerunAmount == currentRerunAmount) {
			this.gameObject.SetActive(false);
		}
	}
}
