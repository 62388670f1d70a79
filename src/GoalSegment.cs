using UnityEngine;

/// <summary>
/// The level's goal; sheep head for its fold.
/// </summary>
public class GoalSegment : SceneSingleton<GoalSegment> {

	public Vector3 FoldLocation {
		get { return this.transform.position; }
	}
}
