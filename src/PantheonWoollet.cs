/*
 * Shows the player's wool as a number grouped for the current language. It refreshes on Start, on
 * each wool-change event and on a language switch. Both subscriptions are made in Awake and
 * removed in OnDestroy.
 */
using SmartLocalization;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PantheonWoollet : MonoBehaviour {
		/*
		 * Private variables
		 */
		Text woolletText;


		public static string FormatWool (int wool) {
				// N0 gives grouping separators and no decimals in the loaded culture, so 12345
				// shows as "12,345" in English and "12.345" in German.
				return string.Format (CultureInfo.GetCultureInfo (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode), "{0:N0}", wool);
		}


		/*
		 * Monobehaviour methods
		 */
		public void Awake () {
				woolletText = GetComponent<Text> ();
				PantheonEvents.OnChangeWoollet += HandleOnChangeWoollet;
				LanguageManager.Instance.OnChangeLanguage += HandleOnChangeLanguage;
		}

		public void Start () {
				UpdateWoolValue (FormatWool (IOManager.PlayerStatistics.Wool));
		}

		public void HandleOnChangeLanguage (LanguageManager thisManager) {
				UpdateWoolValue (FormatWool (IOManager.PlayerStatistics.Wool));
		}

		/// <summary>
		/// Uses the value carried by the event instead of rereading the statistics.
		/// </summary>
		public void HandleOnChangeWoollet (int newWoolValue) {
				UpdateWoolValue (FormatWool (newWoolValue));
		}

		public void UpdateWoolValue (string value) {
				woolletText.text = value;
		}

		void OnDestroy () {
				PantheonEvents.OnChangeWoollet -= HandleOnChangeWoollet;
				LanguageManager.Instance.OnChangeLanguage -= HandleOnChangeLanguage;
		}
}
