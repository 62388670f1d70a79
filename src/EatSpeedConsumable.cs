/*
 * Holds the player's count of eat-speed consumables. Using one lowers the count, saves it into
 * IOManager.PlayerStatistics and broadcasts a flower speed change through LevelEvents. The same
 * component listens to that event to schedule the flower timer reset after the boost time. The
 * object hides itself when the count is zero at start, or when a boost ends with none left.
 */
using SmartLocalization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EatSpeedConsumable : MonoBehaviour {
		/*
		 * Public variables
		 */
		public Text buttonText;
		public float flowerSpeedChange = 0.5f;
		public float speedChangeTimer = 3f;
		public float soundVolume = 1f;
		public AudioClip consumableSound;

		/*
		 * Private variables
		 */
		int amount;
		ConsumableTypes consumableType;
		string eatSpeedText;




		/*
		 * Public methods
		 */
		public void UseConsumable () {
				// Decrementing first means a use at zero puts the count back to zero and returns
				// before saving, playing a sound or firing the event.
				if (--amount < 0) {
						amount = 0;
						return;
				}
				IOManager.PlayerStatistics.Consumables [(int)consumableType] = amount;
				buttonText.text = eatSpeedText + amount;
				SceneSingleton<AudioPool>.Instance.PlaySound (-1, soundVolume, consumableSound, 1f);
				LevelEvents.FireOnFlowerSpeedChange (flowerSpeedChange, speedChangeTimer);
		}

		public int GetAmount () {
				return amount;
		}
		
		public void ProxyUpdateIcon (float speedChange, float timeUntilRevert) {
				// A new boost replaces the running one, so only its own end resets the timer.
				StopAllCoroutines ();
				StartCoroutine (UpdateIcon (timeUntilRevert));
		}

		IEnumerator UpdateIcon (float timeUntilRevert) {
				yield return new WaitForSeconds (timeUntilRevert);
				LevelEvents.FireOnResetFlowerTimer ();
				// Hiding happens only after the revert, so the icon stays visible while the last
				// boost runs.
				if (amount == 0) {
						gameObject.SetActive (false);
				}
		}

		/*
		 * Monobehaviour methods
		 */
		void Start () {
				// The handler is removed in OnDestroy, so the static event does not keep calling a
				// destroyed object.
				LevelEvents.OnFlowerSpeedChange += ProxyUpdateIcon;
				eatSpeedText = LanguageManager.Instance.GetTextValue ("IngameConsumableButtonText");
				consumableType = ConsumableTypes.EatSpeed;
				amount = IOManager.PlayerStatistics.Consumables [(int)consumableType];
				buttonText.text = eatSpeedText + amount;
				if (amount == 0) {
						gameObject.SetActive (false);
				}
		}

		void OnDestroy () {
				LevelEvents.OnFlowerSpeedChange -= ProxyUpdateIcon;
		}
}
