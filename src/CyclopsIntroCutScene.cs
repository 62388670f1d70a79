/*
 * Runs the cyclops intro cutscene: Start zooms the camera out to initialCameraHeight, stops the
 * progress point, turns off wind control and hides the real Cyclops. StartMovingSheep, StartLevel,
 * InstantiateNormalCyclops, BeginCutscene and EndCutscene are separate steps, none of them called
 * within this class. Once StartLevel sets isZooming, Update eases the camera back to its saved
 * height and the progress point from double its saved speed down to that speed over zoomInTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class CyclopsIntroCutScene : MonoBehaviour {
	
	public float initialCameraHeight = 13.0f;
	public float zoomInTime = 0.5f;
	public Transform motherUI;

	public Cyclops realCyclops;

	private float originalCameraHeight;
	private float originalProgressPointSpeed;

	private bool isZooming = false;
	private float elapsedZoomingTime = 0f;
	private GameObject dangerZone;
	private CameraMovement mainCamera;

	private ProgressPoint progressPoint;

	
	public void Start() {

		this.dangerZone = FindObjectOfType<DangerZone>().gameObject;
		this.mainCamera = Camera.main.GetComponent<CameraMovement>();
		this.progressPoint = SceneSingleton<ProgressPoint>.Instance;

		this.originalCameraHeight = this.mainCamera.cameraHeight;
		this.mainCamera.cameraHeight = this.initialCameraHeight;

		this.originalProgressPointSpeed = this.progressPoint.progressPointSpeed;
		this.progressPoint.progressPointSpeed = 0;

		SceneSingleton<WindControlManager>.Instance.Deactivate();
		this.realCyclops.gameObject.SetActive(false);
	} 
	
	public void Update() {
		if(this.isZooming) {
			this.elapsedZoomingTime += Time.deltaTime;
			// lerp passes 1 after zoomInTime seconds and Mathf.Lerp clamps it, so the values then
			// stay at the saved ones; 0.25 s into a 0.5 s zoom, the height is halfway between 13
			// and the saved height.
			float lerp = this.elapsedZoomingTime / this.zoomInTime;

			this.mainCamera.cameraHeight = Mathf.Lerp(this.initialCameraHeight, this.originalCameraHeight, lerp);
			this.progressPoint.progressPointSpeed = Mathf.Lerp(this.originalProgressPointSpeed * 2, this.originalProgressPointSpeed, lerp);
		}
	}
	
	public void StartMovingSheep() {
		foreach (var sheep in SceneSingleton<SheepManager>.Instance.AllSheep) {
			StartCoroutine(this.ScareSheepRandomly(sheep));
		}
	}
	
	public void StartLevel() {
		this.isZooming = true;
		this.motherUI.gameObject.SetActive(true);

		SceneSingleton<WindControlManager>.Instance.Activate();
	}

	public void InstantiateNormalCyclops() {
		this.realCyclops.gameObject.SetActive(true);
		// Destroying this object also stops any ScareSheepRandomly coroutines still waiting, since
		// they run on this component.
		Destroy(this.gameObject);
	}

	private System.Collections.IEnumerator ScareSheepRandomly(Sheep sheep) {
		// Each sheep waits a random delay of up to one second so they do not all bolt on the same
		// frame, then it is scared, marked and pushed along +z at speed 2.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
		sheep.ChangeState(Sheep.SheepState.SCARED);
		sheep.EnterDangerZone();
		sheep.rigidbody.velocity = new Vector3(0, 0, 2);
	}

	private void UnscareSheep() {
		foreach(var sheep in SceneSingleton<SheepManager>.Instance.AllSheep) {
			sheep.ExitDangerZone();
		}
	} 

	private void BeginCutscene() {
		this.dangerZone.SetActive(false);
		this.motherUI.gameObject.SetActive(false);
	}

	private void EndCutscene() {
		this.UnscareSheep();
		this.dangerZone.SetActive(true);
		this.InstantiateNormalCyclops();
	}
}
