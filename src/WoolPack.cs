/*
 * One purchasable wool pack whose text, price and wool amount all come from localization keys
 * built from its WoolPackType name. Awake builds the keys and parses the gain and cost, OnEnable
 * writes the four labels, and Update pulses the outline alpha of the gain label. Buying fires the
 * purchase event with this pack, then adds the wool and saves.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class WoolPack : MonoBehaviour {
		/*
		 * Public variables
		 */
		public Text headlineText;
		public Text descriptionText;
		public Text woolGainText;
		public Text woolCostText;
		public float glowTime = 1f;
		public WoolPackType woolPackType;

		/*
		 * Private variables
		 */
		string woolPackCostKey;
		string woolPackGainKey;
		string woolPackDescriptionKey;
		string woolPackHeadlineKey;
		float elapsedGlowTime = 0;
		Color defaultColor;
		bool glowIsIncreasing = true;
		Outline woolGainTextOutline;
		int wool;


		/// <summary>
		/// The pack's price from its cost key, in whole currency units.
		/// </summary>
		public int PriceInSmartLocalizationUnit { get; private set; }


		/*
		 * Static methods
		 */
		public static void UpdateText (Text label, string key, string preText) {
				// Text labels take no numeric parse; the two-argument format leaves a string value
				// as it is.
				UpdateText (label, key, preText, false, false);
		}

		/// <summary>
		/// Numeric values are parsed as int and formatted in the loaded culture, either as currency
		/// ("C") or with grouped digits ("N0"). For example, a value of "5" shown as currency in
		/// en-US gives "$5.00". A non-integer value makes int.Parse throw. A string argument
		/// ignores the specifier, so text passes through unchanged.
		/// </summary>
		public static void UpdateText (Text label, string key, string preText, bool isNumeric, bool useCurrencySymbol) {
				if (LanguageManager.Instance.HasKey (key)) {
						var text = LanguageManager.Instance.GetTextValue (key);
						var currencySymbol = useCurrencySymbol ? "{0:C}" : "{0:N0}";
						if (isNumeric) {
								text = string.Format (CultureInfo.GetCultureInfo (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode), currencySymbol, int.Parse (text));
						} else {
								text = string.Format (CultureInfo.GetCultureInfo (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode), currencySymbol, text);
						}
						label.text = preText + text;
				} else {
						label.text = "Localization not set for: " + key;	
				}
		}


		/*
		 * Public methods
		 */
		public void BuyPack () {
				PantheonEvents.FireOnPurchaseWoolPack (this);
				// Adds the amount parsed in Awake, which is 0 if the gain key was missing. The
				// purchase event fires before the wool is added.
				IOManager.PlayerStatistics.Wool = IOManager.PlayerStatistics.Wool + wool;
				IOManager.Save ();
		}


		/*
		 * Monobehaviour methods
		 */
		void Awake () {
				// Each key is the type's enum name plus "Cost", "Gain", "Description" or
				// "Headline".
				woolPackCostKey = woolPackType.ToString () + "Cost";
				woolPackGainKey = woolPackType.ToString () + "Gain";
				woolPackDescriptionKey = woolPackType.ToString () + "Description";
				woolPackHeadlineKey = woolPackType.ToString () + "Headline";
				woolGainTextOutline = woolGainText.GetComponent<Outline> ();
				defaultColor = woolGainTextOutline.effectColor;
				// A missing key leaves the wool amount or price at 0. A value that is not an
				// integer makes int.Parse throw here.
				wool = LanguageManager.Instance.HasKey (woolPackGainKey) ? int.Parse (LanguageManager.Instance.GetTextValue (woolPackGainKey)) : 0;
				PriceInSmartLocalizationUnit = LanguageManager.Instance.HasKey (woolPackCostKey) ? int.Parse (LanguageManager.Instance.GetTextValue (woolPackCostKey)) : 0;
		}

		void Update () {
				if (glowIsIncreasing) {
						elapsedGlowTime = elapsedGlowTime + Time.deltaTime;
						if (elapsedGlowTime >= glowTime) {
								glowIsIncreasing = false;
						}
				} else {
						elapsedGlowTime = elapsedGlowTime - Time.deltaTime;
						if (elapsedGlowTime <= 0f) {
								glowIsIncreasing = true;
						}
				}

				// Alpha follows the 0-to-glowTime ping-pong linearly, so at 0.25 s of a 1 s glow
				// it is 0.25.
				defaultColor.a = Mathf.Lerp (0f, 1f, elapsedGlowTime / glowTime);
				woolGainTextOutline.effectColor = defaultColor;
		}

		void OnEnable () {
				UpdateLabels ();
		}

		void UpdateLabels () {
				UpdateText (woolCostText, woolPackCostKey, string.Empty, true, true);
				// The gain label gets a "+" prefix and grouped digits, while the cost uses the
				// culture's currency format.
				UpdateText (woolGainText, woolPackGainKey, "+", true, false);
				UpdateText (descriptionText, woolPackDescriptionKey, string.Empty);
				UpdateText (headlineText, woolPackHeadlineKey, string.Empty);
		}
}
