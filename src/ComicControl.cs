/*
 * Handles comic scene events: Pause and Resume stop the cached Animator and restart it at speed 1,
 * DestroyGameobject removes the parent object, and the load methods store a target scene name
 * under levelToLoad before loading LoadingScreen. When the player lacks Zeus's power, LoadWorldMap
 * also records Comic2, grants that power, saves, and sets the shop and pantheon highlight flags.
 */
using UnityEngine;

public class ComicControl : MonoBehaviour {

	Animator animatorCached;

	public void DestroyGameobject() {
		Object.Destroy(transform.parent.gameObject);
	}

	public void LoadLevel1() {
		PlayerPrefs.SetString("levelToLoad", "Level01");
		Application.LoadLevel("LoadingScreen");
	}

	public void LoadWorldMap() {
		if(!IOManager.PlayerStatistics.HasGodPower(God.Zeus)) {
			IOManager.PlayerStatistics.CompleteLevel("Comic2", 0, 0, 0, 0, false);
			IOManager.PlayerStatistics.GodPowers.Add(new GodPower(God.Zeus, 0));
			IOManager.Save();
			PlayerPrefs.SetInt("ShowShopOnSceneLoad", 1);
			PlayerPrefs.SetInt("PantheonHighlightGod", (int)God.Zeus);
			PlayerPrefs.SetInt("PantheonHighlightGodTier", 1);
			PlayerPrefs.SetString("levelToLoad", "WorldMap");
		}
		else {
			PlayerPrefs.SetString("levelToLoad", "WorldMap");
		}
		Application.LoadLevel("LoadingScreen");
	}

	public void Pause() {
		animatorCached.speed = 0;
	}

	public void Resume() {
		animatorCached.speed = 1f;
	}

	// Use this for initialization
	void Start () {
		animatorCached = GetComponent<Animator>();


	}
}
