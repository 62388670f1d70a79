using UnityEngine;

/// <summary>
/// The game's first scene, and the scene every other one loads through.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	public int startSheepCount = 5;

	private void Start() {
		// Nothing else loads the saved progress; Load does its work only once per run.
		IOManager.Load();

		if(!PlayerPrefs.HasKey(PlayerPrefsKeys.SHEEP_COUNT))
			PlayerPrefs.SetInt(PlayerPrefsKeys.SHEEP_COUNT, this.startSheepCount);

		string levelToLoad = PlayerPrefs.GetString(PlayerPrefsKeys.LEVEL_TO_LOAD);
		if(string.IsNullOrEmpty(levelToLoad))
			levelToLoad = LevelNames.INTRO_COMIC;
		Application.LoadLevel(levelToLoad);
	}
}
