/*
 * Drives the icon of an eat-speed consumable. A click blocks further clicks, swaps the background
 * to the default sprite, shows the empty overlay, plays two particle effects and restarts a timer.
 * While that timer runs, Update redraws the fill image between two UV heights. The timer length is
 * read once in Start from the sibling EatSpeedConsumable's speedChangeTimer, so the icon's
 * cooldown matches the boost duration. When the timer runs out, Update restores the selected
 * background, hides the overlay and re-enables the EventTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConsumableIconController : MonoBehaviour {
		/*
		 * Public variables
		 */
		public GameObject fillingOut;
		public GameObject backgroundObject;
		public GameObject emptySheep;
		public GameObject consumableEatCircle;
		public GameObject consumableEatParticle;
		public Sprite defaultBackground;
		public Sprite selectedBackground;
		public float startPointImage;
		public float endPointImage;

		/*
		 * Private variables
		 */
		RawImage img;
		float originalSize;
		Vector2 originalPosition;
		float elapsedFillingOutTimer = 0;
		float fillingOutTimer;
		EatSpeedConsumable eatSpeedConsumable;
		EventTrigger eventTrigger;
		Image backgroundImage;


		/*
		 * Monobehaviour methods
		 */
		public void Start () {
				eatSpeedConsumable = gameObject.GetComponent<EatSpeedConsumable> ();
				// Setting elapsed equal to the duration makes the icon start ready, so no fill
				// animation plays on the first frame.
				fillingOutTimer = elapsedFillingOutTimer = eatSpeedConsumable.speedChangeTimer;
				img = fillingOut.GetComponent<RawImage> ();
				originalSize = img.GetComponent<RectTransform> ().sizeDelta.y;
				originalPosition = img.rectTransform.anchoredPosition;
				backgroundImage = backgroundObject.GetComponent<Image> ();
				backgroundImage.sprite = selectedBackground;
				eventTrigger = GetComponent<EventTrigger> ();
		}

		public void Update () {
				elapsedFillingOutTimer = elapsedFillingOutTimer + Time.deltaTime;
				if (elapsedFillingOutTimer < fillingOutTimer) {
						UpdateConsumableFillingOut ();
				} else if (backgroundImage.sprite == defaultBackground) {
						backgroundImage.sprite = selectedBackground;
						emptySheep.SetActive (false);
						eventTrigger.enabled = true;
				}
		}

		public void ClickConsumable () {
				eventTrigger.enabled = false;
				elapsedFillingOutTimer = 0;
				backgroundImage.sprite = defaultBackground;
				emptySheep.SetActive (true);
				consumableEatCircle.particleSystem.Play ();
				consumableEatParticle.particleSystem.Play ();
		}
		
		/*
		 * Private methods
		 */
		void UpdateConsumableFillingOut () {
				Rect transparency = img.uvRect;
				// Height lerps from startPointImage toward endPointImage as elapsed goes from 0 to
				// the duration. For example, with start 1 and end 0.2, halfway gives 0.2 +
				// lerp(0.8, 0, 0.5) = 0.6.
				transparency.height = endPointImage + Mathf.Lerp (startPointImage - endPointImage, 0, elapsedFillingOutTimer / fillingOutTimer);
				if (transparency.height > 1f) {
						// A height above 1 collapses the image to zero size instead of stretching
						// past its original size.
						transparency.height = 0;
				}
				img.rectTransform.sizeDelta = new Vector2 (originalSize, transparency.height * originalSize);
				Vector2 tempPosition = new Vector2 (originalPosition.x, originalPosition.y);
				// The position moves by the height lost: with an original size of 100 and a new
				// height of 60, y ends 40 below its original value.
				tempPosition.y += img.rectTransform.sizeDelta.y;
				tempPosition.y -= originalSize;
				img.rectTransform.anchoredPosition = tempPosition;
				img.uvRect = transparency;
		}
}
