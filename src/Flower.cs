using UnityEngine;
using System.Collections;

/// <summary>
/// A flower that one sheep at a time eats in bites, each bite growing the sheep's wool.
/// </summary>
public class Flower : MonoBehaviour {

	public int totalWool = 10;
	public int woolPerBite = 2;
	public float timePerBite = 0.5f;

	private int eatenWool;
	// Scales timePerBite while an eat-speed consumable is active, e.g. 0.5 halves it.
	private float biteTimeMultiplier = 1f;
	private Sheep eatingSheep;

	private void Start() {
		LevelEvents.FireOnFlowerSpawns(this.gameObject);
		LevelEvents.OnFlowerSpeedChange += this.HandleOnFlowerSpeedChange;
		LevelEvents.OnResetFlowerTimer += this.HandleOnResetFlowerTimer;
	}

	private void OnDestroy() {
		LevelEvents.OnFlowerSpeedChange -= this.HandleOnFlowerSpeedChange;
		LevelEvents.OnResetFlowerTimer -= this.HandleOnResetFlowerTimer;
	}

	private void OnTriggerEnter(Collider c) {
		if(this.eatingSheep != null || !c.CompareTag(Tags.SHEEP))
			return;

		Sheep sheep = c.GetComponent<Sheep>();
		if(sheep == null || sheep.State == Sheep.SheepState.DEAD || sheep.State == Sheep.SheepState.SQUASHED)
			return;

		this.eatingSheep = sheep;
		sheep.ChangeState(Sheep.SheepState.EATING);
		StartCoroutine(this.BeEaten(sheep));
	}

	/// <summary>
	/// Ends when all wool is eaten or the sheep stops eating (swiped, or rolled up at its wool cap);
	/// an interrupted flower keeps the rest of its wool for the next sheep.
	/// </summary>
	private IEnumerator BeEaten(Sheep sheep) {
		Wool wool = sheep.GetComponent<Wool>();
		while(this.eatenWool < this.totalWool) {
			float biteTime = this.timePerBite * this.biteTimeMultiplier;
			yield return new WaitForSeconds(biteTime);
			if(sheep == null || sheep.State != Sheep.SheepState.EATING)
				break;

			int bite = Mathf.Min(this.woolPerBite, this.totalWool - this.eatenWool);
			this.eatenWool += bite;
			wool.StartCoroutine(wool.IncreaseWoolSize(biteTime));
			wool.IncreaseWoolAmount(bite);
		}

		if(this.eatenWool >= this.totalWool) {
			LevelEvents.FireOnFlowerCollected(this.gameObject);
			sheep.ChangeState(Sheep.SheepState.IDLE_MOVING);
			Destroy(this.gameObject);
		}
		else {
			this.eatingSheep = null;
		}
	}

	private void HandleOnFlowerSpeedChange(float amount, float timer) {
		this.biteTimeMultiplier = amount;
	}

	private void HandleOnResetFlowerTimer() {
		this.biteTimeMultiplier = 1f;
	}
}
