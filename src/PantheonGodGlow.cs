/*
 * Pulses the alpha of two glow images up and down over glowPulseTimer seconds, keeping each
 * image's original RGB as captured in Start.
 */
using UnityEngine;

public class PantheonGodGlow : MonoBehaviour {
		/*
		 * Public variables
		 */
		public float glowPulseTimer = 1;
		public UnityEngine.UI.Image outerGlowImage;
		public UnityEngine.UI.Image innerGlowImage;

		/*
		 * Private variables
		 */
		float elapsedGlowTimer = 0;
		Color defaultOuterGlowColor;
		Color defaultInnerGlowColor;
		bool glowIsIncreasing = true;
		
		void Start () {
				defaultOuterGlowColor = outerGlowImage.color;
				defaultInnerGlowColor = innerGlowImage.color;
		}
		
		void Update () {
				// The timer ping-pongs between 0 and glowPulseTimer. It can overshoot by one
				// frame's delta before turning, and Mathf.Lerp clamps that ratio back into range.
				if (glowIsIncreasing) {
						elapsedGlowTimer = elapsedGlowTimer + Time.deltaTime;
						if (elapsedGlowTimer >= glowPulseTimer) {
								glowIsIncreasing = false;
						}
				} else {
						elapsedGlowTimer = elapsedGlowTimer - Time.deltaTime;
						if (elapsedGlowTimer <= 0f) {
								glowIsIncreasing = true;
						}
				}

				// Outer alpha runs from 0.5 to 1 and inner alpha from 0 to 0.3, so halfway through
				// the pulse the outer is 0.75 and the inner 0.15.
				defaultOuterGlowColor.a = Mathf.Lerp (.5f, 1f, elapsedGlowTimer / glowPulseTimer);
				outerGlowImage.color = defaultOuterGlowColor;
				defaultInnerGlowColor.a = Mathf.Lerp (0f, .3f, elapsedGlowTimer / glowPulseTimer);
				innerGlowImage.color = defaultInnerGlowColor;
		}
}
