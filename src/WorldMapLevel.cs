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

	public bool IsLocked { get; private set; }

	private void Start() {
		this.UpdateLockState();
		this.UpdateLevelLabels();
	}

	public void UpdateLockState() {
		this.IsLocked = !string.IsNullOrEmpty(this.previousLevelName) && !IOManager.PlayerStatistics.HasCompletedLevel(this.previousLevelName);
		if(this.lockObject != null)
			this.lockObject.SetActive(this.IsLocked);
	}

	public void UpdateLevelLabels() {
		if(this.sheepLabel != null)
			this.sheepLabel.text = IOManager.PlayerStatistics.GetCollectedSheepCount(this.levelName).ToString();
		if(this.flowerLabel != null)
			this.flowerLabel.text = IOManager.PlayerStatistics.GetCollectedFlowerCount(this.levelName).ToString();
	}
}
