using UnityEngine;

/// <summary>
/// A level on the world map, locked until the level before it is completed.
/// </summary>
public class WorldMapLevel : MonoBehaviour {

	public string levelName;
	// Empty for the first level, which is never locked.
	public string previousLevelName;
	public GameObject lockObject;
	public TextMesh sheepLabel;
	public TextMesh flowerLabel;

	private void Start() {
		this.UpdateLockState();
		this.UpdateLevelLabels();
	}

	public void UpdateLockState() {
		this.lockObject.SetActive(!string.IsNullOrEmpty(this.previousLevelName) && !IOManager.PlayerStatistics.HasCompletedLevel(this.previousLevelName));
	}

	public void UpdateLevelLabels() {
		this.sheepLabel.text = IOManager.PlayerStatistics.GetCollectedSheepCount(this.levelName).ToString();
		this.flowerLabel.text = IOManager.PlayerStatistics.GetCollectedFlowerCount(this.levelName).ToString();
	}
}
