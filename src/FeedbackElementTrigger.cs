using UnityEngine;

/// <summary>
/// A marker above a sheep that shows for showingDuration and then hides itself.
/// </summary>
public class FeedbackElementTrigger : MonoBehaviour {

	public float showingDuration = 1f;

	private float timeLeft;

	public void Show() {
		this.gameObject.SetActive(true);
		this.timeLeft = this.showingDuration;
	}

	/// <summary>
	/// Does nothing while a Show is still running, so Show followed by Hide still shows the marker.
	/// </summary>
	public void Hide() {
		if(this.timeLeft <= 0)
			this.gameObject.SetActive(false);
	}

	private void Update() {
		if(this.timeLeft > 0) {
			this.timeLeft -= Time.deltaTime;
			if(this.timeLeft <= 0)
				this.gameObject.SetActive(false);
		}
	}
}
