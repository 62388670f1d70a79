/*
 * Tracks a sheep's wool amount and animates the fur shader when wool is added. IncreaseWoolAmount
 * adds to the count, switches the sheep to rolling at the cap and raises a wool-change event,
 * while IncreaseWoolSize is a coroutine that bumps the material's _Amount value with an overshoot
 * and settle.
 */
using UnityEngine;
using System.Collections;

public class Wool : MonoBehaviour {

	public float woolSizeIncrease = .1f;
	public float woolBounceMultiplier = 2f;
	public float woolBounceDuration = .2f;

	public AudioClip woolPopSound;

	private AudioSource woolIncreaseSound;

	public int defaultWool = 100;
	public int woolCap = 200;
	public float currentWool;
	private GameObject wool;
	private Sheep parentSheep;

	// Use this for initialization
	
	public void Awake () {
		parentSheep = GetComponent<Sheep>();
		currentWool = defaultWool;
	}
	
	public void Start () {

		woolIncreaseSound = gameObject.AddComponent<AudioSource>();
		woolIncreaseSound.clip = woolPopSound;

		wool = transform.Find ("sheepModel_grp/woolGeo").gameObject;

	}

	/// <summary>
	/// The bounce lasts at most timePerWoolBump; its first half grows toward an overshoot and its
	/// second half settles on the target, e.g. from 1.0 with defaults it aims at 1.2, then 1.1.
	/// </summary>
	public IEnumerator IncreaseWoolSize(float timePerWoolBump) { // Adjust size as after pick up wool
		float tempBounceTime = woolBounceDuration;
		if (woolBounceDuration > timePerWoolBump) {
			tempBounceTime = timePerWoolBump;
		}
		float tempGrowthTimer = tempBounceTime / 2.0f;
		float prevFurWidth = wool.renderer.material.GetFloat("_Amount");

		float maxFurWidth = prevFurWidth + woolSizeIncrease * woolBounceMultiplier;
		float targetFurWidth = prevFurWidth + woolSizeIncrease;
		float currentFurWidth = prevFurWidth;

		woolIncreaseSound.Play();
		parentSheep.ShowPositiveFeedback();

		while (tempGrowthTimer > 0.0f) {
			currentFurWidth = Mathf.Lerp(prevFurWidth, maxFurWidth, Mathf.Pow(Time.deltaTime / tempGrowthTimer, 2));
			wool.renderer.material.SetFloat("_Amount", currentFurWidth);
			yield return new WaitForEndOfFrame();
			tempGrowthTimer -= Time.deltaTime;
		}
		tempGrowthTimer = tempBounceTime / 2f;
		while (tempGrowthTimer > 0.0f) {
			currentFurWidth = Mathf.SmoothStep(maxFurWidth, targetFurWidth, Time.deltaTime / tempGrowthTimer);
			wool.renderer.material.SetFloat("_Amount", currentFurWidth);
			yield return new WaitForEndOfFrame();
			tempGrowthTimer -= Time.deltaTime;
		}
	}
	
	public void IncreaseWoolAmount(float amount)
	{
		this.currentWool += amount;

		// At or above the cap, 200 by default, every further call requests ROLLING again; the
		// event reports the added amount, not the total.
		if( this.currentWool >= woolCap )
			this.GetComponent<Sheep>().ChangeState(Sheep.SheepState.ROLLING);

		LevelEvents.FireOnWoolChange(this.gameObject, amount);
	}
}
