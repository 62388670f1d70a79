using UnityEngine;

public class TutorialFlowerDestruction : MonoBehaviour {
	
	/// <summary>
	/// Fires an event that fires when the tutorial flower is destroyed - that way the TutorialFinger can react and show a tutorial on how to swipe.
	/// Re-enables the camera to always follow the sheep.
	/// </summary>
	public void OnDestroy() {
		LevelEvents.FireOnTutorialTrigger();

		if(SceneSingleton<CameraMovement>.Instance != null) {
			SceneSingleton<CameraMovement>.Instance.shouldFollowSheep = true;
		}
	}
}
