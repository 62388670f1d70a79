/*
 * Fades a list of objects one at a time: each FadeNext call starts a coroutine for the next entry,
 * moving its renderer material alpha to 1 for FadeIn or 0 for FadeOut over fadeTime seconds. Calls
 * past the end of the list log an error and do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeSequence : MonoBehaviour {
	public FadeObject[] fadeSequence;

	private int currentIndex = 0;

	public enum FadeType { FadeIn, FadeOut };
	
	[System.Serializable]
	public class FadeObject {
		public GameObject gameObject;
		public FadeType fadeType = FadeType.FadeOut;
		public float fadeTime = 2.0f;
	}

	public void FadeNext() {
		if(currentIndex >= fadeSequence.Length) {
			Debug.LogError("No more objects to fade in the sequence");
			return;
		}

		this.StartCoroutine(this.Fade(this.fadeSequence[currentIndex]));
		currentIndex++;
	}

	private void Start() {
		// FadeIn objects start fully transparent so they can appear later, except an object listed
		// earlier as FadeOut, which stays visible until that fade-out runs.
		var toFade = new List<GameObject>();
		foreach(var fadeObject in this.fadeSequence) {
			if(fadeObject.fadeType == FadeType.FadeIn && !toFade.Contains(fadeObject.gameObject)) {
				ChangeOpacity(fadeObject, 0);
			}
			else if(fadeObject.fadeType == FadeType.FadeOut) {
				toFade.Add(fadeObject.gameObject);
			}
		}
	}

	private System.Collections.IEnumerator Fade(FadeObject fadeObject) {
		var currentAlpha = fadeObject.gameObject.renderer.material.color.a;
		var targetAlpha = fadeObject.fadeType == FadeType.FadeIn ? 1.0f : 0.0f;
		float timer = 0.0f;

		// The fade starts from whatever alpha the object has at that moment; the final
		// ChangeOpacity sets the exact target, because the last timer step can overshoot fadeTime.
		while(timer <= fadeObject.fadeTime) {
			var newAlpha = Mathf.Lerp(currentAlpha, targetAlpha, timer / fadeObject.fadeTime);
			ChangeOpacity(fadeObject, newAlpha);
			
			timer += Time.deltaTime;
			yield return null;
		}
		ChangeOpacity(fadeObject, targetAlpha);
	}

	private static void ChangeOpacity(FadeObject fadeObject, float alpha) {
		var currentColor = fadeObject.gameObject.renderer.material.color;
		currentColor.a = alpha;
		fadeObject.gameObject.renderer.material.color = currentColor;
	}
}
