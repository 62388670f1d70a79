/*
 * Fills a god's shop panel with its localized name and flavour text each time the panel is
 * enabled. Two switch methods map the God enum to string keys. A key missing from the
 * LanguageManager shows a placeholder that names the key. For Hermes only, the tier tree child is
 * hidden until the player owns that god power.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PantheonGodShopArea : MonoBehaviour {
		/*
		 * Public variables
		 */
		public GameObject godNameLabel;
		public GameObject godFlavourLabel;
		public God god;

		

		/*
		 * Public methods
		 */
		public string GetProperLocalizationGodNameTag () {
				// Each listed god maps to "GodName" plus its name. Any other value yields "N/A",
				// which then goes through the same HasKey check in OnEnable as any other key.
				switch (god) {
				case God.Zeus:
						return "GodNameZeus";
				case God.Hermes:
						return "GodNameHermes";
				case God.Aphrodite:
						return "GodNameAphrodite";
				case God.Apollo:
						return "GodNameApollo";
				case God.Ares:
						return "GodNameAres";
				case God.Artemis:
						return "GodNameArtemis";
				case God.Athena:
						return "GodNameAthena";
				case God.Demeter:
						return "GodNameDemeter";
				case God.Dionysus:
						return "GodNameDionysus";
				case God.Hades:
						return "GodNameHades";
				case God.Poseidon:
						return "GodNamePoseidon";
				case God.Hephaestus:
						return "GodNameHephaestus";
				default:
						return "N/A";
				}
		}

		public string GetProperLocalizationGodFlavourTag () {
				// Same mapping as the name tag, with the "GodFlavour" prefix.
				switch (god) {
				case God.Zeus:
						return "GodFlavourZeus";
				case God.Hermes:
						return "GodFlavourHermes";
				case God.Aphrodite:
						return "GodFlavourAphrodite";
				case God.Apollo:
						return "GodFlavourApollo";
				case God.Ares:
						return "GodFlavourAres";
				case God.Artemis:
						return "GodFlavourArtemis";
				case God.Athena:
						return "GodFlavourAthena";
				case God.Demeter:
						return "GodFlavourDemeter";
				case God.Dionysus:
						return "GodFlavourDionysus";
				case God.Hades:
						return "GodFlavourHades";
				case God.Poseidon:
						return "GodFlavourPoseidon";
				case God.Hephaestus:
						return "GodFlavourHephaestus";
				default:
						return "N/A";
				}
		}


		/*
		 * Monobehaviour
		 */
		void OnEnable () {
				// Each tag method is called up to twice per label; both are plain switches on the
				// same field, so the calls agree.
				if (LanguageManager.Instance.HasKey (GetProperLocalizationGodNameTag ())) {
						godNameLabel.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue (GetProperLocalizationGodNameTag ());
				} else {
						godNameLabel.GetComponent<Text> ().text = "Localization not set for: " + GetProperLocalizationGodNameTag ();	
				}
				if (LanguageManager.Instance.HasKey (GetProperLocalizationGodFlavourTag ())) {
						godFlavourLabel.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue (GetProperLocalizationGodFlavourTag ());
				} else {
						godFlavourLabel.GetComponent<Text> ().text = "Localization not set for: " + GetProperLocalizationGodFlavourTag ();	
				}
				// Only Hermes gets this check, and other gods' tier trees are left as they are. If
				// no child named "TierTreeBackground" is found, nothing is hidden.
				if (god == God.Hermes && !IOManager.PlayerStatistics.HasGodPower (God.Hermes)) {
						Transform tierTree = gameObject.transform.FindChild ("TierTreeBackground");
						if (tierTree != null) {
								tierTree.gameObject.SetActive (false);
						}
				}
		}
}
