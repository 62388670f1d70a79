/*
 * Test buttons that reset or grant saved progress through IOManager and PlayerStatistics.
 */
using UnityEngine;

public class PantheonTestTools : MonoBehaviour {
		public void ResetWool () {
				// The boolean flags choose which parts of the saved data IOManager.Reset clears,
				// and each method here passes its own pattern.
				IOManager.Reset (false, false, true, true, false);
		}

		public void ResetProgress () {
				PlayerPrefs.DeleteAll ();
				IOManager.Reset (true, true, false, true, false);
				PlayerPrefs.DeleteAll ();
				// World map levels found by tag refresh their lock state and labels, so the reset
				// shows without reloading the scene.
				foreach (var go in GameObject.FindGameObjectsWithTag("WorldMapLevel")) {
						var worldMapLevel = go.GetComponent<WorldMapLevel> ();
						worldMapLevel.UpdateLockState ();
						worldMapLevel.UpdateLevelLabels ();
				}
				IOManager.Save ();
		}

		public void BuyWool () {
				IOManager.PlayerStatistics.Wool = IOManager.PlayerStatistics.Wool + 1000;
				IOManager.Save ();
		}

		public void UnlockAllLevels () {
				// The "00" format pads to two digits, so this completes "Level01" through
				// "Level20", then both comic entries.
				for (int i = 1; i <= 20; i++) {
						IOManager.PlayerStatistics.CompleteLevel ("Level" + i.ToString ("00"), 1, 0, 0, 0, false);
				}
				IOManager.PlayerStatistics.CompleteLevel ("Comic1", 1, 0, 0, 0, false);
				IOManager.PlayerStatistics.CompleteLevel ("Comic2", 1, 0, 0, 0, false);
				IOManager.Save ();
		}

		public void ResetConsumables () {
				// Like ResetWool, this does not call IOManager.Save, unlike the other methods
				// here.
				IOManager.PlayerStatistics.Reset (false, false, false, true);
		}
}
