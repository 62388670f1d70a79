/*
 * Shop button for one consumable type. Buying only fires PantheonEvents.FireOnActivateConsumable
 * with a localized description, the type and the inherited woolCost. Enabling the button refreshes
 * its tint and owned count from the saved statistics.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PantheonGodConsumable : PantheonGodBuyable {
		
		/*
		 * Public variables
		 */
		public ConsumableTypes consumable;
		public Text amountLabel;

		/*
		 * Public methods
		 */
		public void BuyConsumable () {
				PantheonEvents.FireOnActivateConsumable (GetProperLocalizationGodConsumableDescription (), consumable, woolCost);
		}

		public string GetProperLocalizationGodConsumableDescription () {
				// The key is the enum name plus "Description", and a missing key returns a visible
				// placeholder instead of failing.
				var localizationTag = consumable.ToString () + "Description";
				if (LanguageManager.Instance.HasKey (localizationTag)) {
						return LanguageManager.Instance.GetTextValue (localizationTag);
				} else {
						return "Localization not set for: " + localizationTag;	
				}
		}


		/*
		 * Monobehaviour methods
		 */
		public void OnEnable () {
				UpdateDetails ();
		}


		/*
		 * Public methods
		 */
		public void UpdateDetails () {
				// Owning at least one gives the bought tint; a count of zero gives the plain tint.
				if (IOManager.PlayerStatistics.Consumables [(int)consumable] > 0) {
						gameObject.GetComponent<Image> ().color = iconBackgroundColorBought;
				} else {
						gameObject.GetComponent<Image> ().color = iconBackgroundColor;
				}
				amountLabel.text = IOManager.PlayerStatistics.Consumables [(int)consumable].ToString ();
		}
}
