/*
 * Tutorial wall that, while it stands, hides the danger zone and sets the Zeus power cooldown to
 * cooldownTimeUntilDestroyed. When destroyed, it fires the tutorial trigger, starts the progress
 * point, restores the saved cooldown, spawns the cyclops prefab and shows the danger zone again
 * before the base destruction.
 */
using UnityEngine;

public class TutorialWallDestruction : DestroyableObjectWithSound {

	public int cooldownTimeUntilDestroyed = 3;
	public GameObject cyclopsPrefab;

	private ZeusPower zeusPower;
	private int originalCooldownTime;

	private GameObject dangerZone;
	
	
	public override void Start() {
		base.Start();

		this.dangerZone = FindObjectOfType<DangerZone>().gameObject;
		this.dangerZone.SetActive(false);


		this.zeusPower = SceneSingleton<ZeusPower>.Instance;
		this.originalCooldownTime = this.zeusPower.GetCooldownTime();

		this.zeusPower.SetCooldownTime(this.cooldownTimeUntilDestroyed); 
	}
	
	public override void Destroy(int attackPower) {
		LevelEvents.FireOnTutorialTrigger();

		SceneSingleton<ProgressPoint>.Instance.IsMoving = true;
		this.zeusPower.SetCooldownTime(this.originalCooldownTime);
		Instantiate(this.cyclopsPrefab);
		this.dangerZone.SetActive(true);

		base.Destroy(attackPower);
	}

}
