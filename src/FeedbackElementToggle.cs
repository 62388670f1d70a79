using UnityEngine;

/// <summary>
/// A marker above a sheep that stays shown until hidden.
/// </summary>
public class FeedbackElementToggle : MonoBehaviour {

	public void Show() {
		this.gameObject.SetActive(true);
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}
}
