/*
 * Turns touch input into wind objects, one for each finger. A touch begin raycasts to the terrain
 * and places a pooled Wind there, tagged with the finger id. Each move finds that wind again,
 * updates its position and uses its force to push sheep, play sound and drive particles. A lift or
 * cancel starts its delayed deactivation. Pause and resume gate input. Level end destroys every
 * pooled wind. The pool starts with 10 slots and doubles when every slot is in use.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class WindControlManager : SceneSingleton<WindControlManager> {
	public GameObject wind;
	public LayerMask terrainLayer;

	CameraMovement cameraMovement;

	Wind[] windPool;

	bool activated = true;

	public override void Awake() {
		base.Awake();

		// Multi-touch lets several fingers each drive their own wind at once.
		Input.multiTouchEnabled = true;
	}

	public void Start() {
		windPool = new Wind[10];
		cameraMovement = Camera.main.GetComponent<CameraMovement>();

		EventManager.OnPause += Deactivate;
		EventManager.OnResume += Activate;
		LevelEvents.OnLevelEnd += OnLevelEnd;
	}

	public void OnDestroy() {
		EventManager.OnPause -= Deactivate;
		EventManager.OnResume -= Activate;
		LevelEvents.OnLevelEnd -= OnLevelEnd;
	}

	public void Activate() {
		activated = true;
	}

	public void Deactivate() {
		activated = false;
	}

	public void Update() {
		// The whole frame is skipped while paused or while the ZeusPower is selected.
		if(ZeusPower.Instance.selected || !activated)
			return;

		foreach(Touch t in Input.touches) {
			// Touches over UI elements are ignored so that button presses never spawn or steer a
			// wind; a finger lifted there still ends its wind.
			if((t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) && EventSystem.current.IsPointerOverGameObject(t.fingerId) || ZeusPower.Instance.selected)
				continue;

			// The Stationary phase is not handled; a canceled touch ends its wind as a lifted one.
			switch(t.phase) {
				case TouchPhase.Began: HandleInputBegin(t.fingerId, t.position);   break;
				case TouchPhase.Moved: HandleInputUpdate(t.fingerId, t.position);  break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled: HandleInputEnd(t.fingerId);              break;
			}
		}
	}

	void HandleInputBegin(int fingerId, Vector2 inputPosition) {
		var raycastHit = TerrainHit(inputPosition);

		// A miss is logged and starts no wind, which would stand at the default hit point.
		if(!raycastHit.collider) {
			Debug.LogError("Swipe raycast did not hit the terrain layer");
			return;
		}
		
		// Reuses a free pooled wind before creating one.
		Wind currentWind   = GetWindInstance();
		currentWind.transform.position = raycastHit.point;
		currentWind.Initialize(fingerId);
	}

	void HandleInputUpdate(int fingerId, Vector2 inputPosition) {
		Wind currentWind;

		try {
			currentWind = GetWindInstance(fingerId);
		} catch(Exception e) {
			Debug.LogError(e.Message);
			return;
		}
		
		currentWind.UpdatePosition(inputPosition);
		float windForce = currentWind.GetRelativeWindForce();
		currentWind.HandleIntersectingSheep(windForce);
		currentWind.PlaySound(windForce);
		currentWind.HandleParticlesUpdate(windForce);
	}

	void HandleInputEnd(int fingerId) {
		Wind currentWind;
		try {
			currentWind = GetWindInstance(fingerId);
		} catch(Exception e) {
			Debug.LogError(e.Message);
			return;
		}
		
		currentWind.DelayedDeactivation();
	}

	/// <summary>
	/// Returns the first empty slot, filled with a new instance, or the first wind whose GameObject
	/// is inactive. If all 10 slots are busy, the array grows to 20 and the new wind goes in slot
	/// 10.
	/// </summary>
	Wind GetWindInstance() {
		for(int i = 0; i < windPool.Length; i++) {
			Wind w = windPool[i];
			
			if(w == null) {
				windPool[i] = InstantiateWind();
				return windPool[i];
			}
			
			if(!w.gameObject.activeSelf)
				return w;
		}
		
		Debug.LogWarning("Had to resize the wind pool. Perhaps the initial size is too small?");
		
		int oldLength = windPool.Length;
		Array.Resize(ref windPool, windPool.Length*2);
		return windPool[oldLength] = InstantiateWind();
	}

	/// <summary>
	/// Matches only winds whose finger is still touching, so a wind fading out after its lift is
	/// skipped. If nothing matches it throws, and both callers catch the exception and log it.
	/// </summary>
	Wind GetWindInstance(int fingerId) {
		foreach(var w in windPool) {
			if(w == null)
				continue;
			
			if(w.FingerId == fingerId && w.IsFingerTouching)
				return w;
		}

		// fingerId not found in pool. Perhaps wind touch begin event is lost on
		// slow-ass mobile hardware.
		throw new Exception("Wind with fingerId="+fingerId+" is not in the pool");
	}

	RaycastHit TerrainHit(Vector2 inputPosition) {
		Ray ray = Camera.main.ScreenPointToRay(inputPosition);
		RaycastHit raycastHit;
		// The ray reaches twice the camera height and tests only the terrain layer. On a miss the
		// returned hit has no collider.
		Physics.Raycast(ray, out raycastHit, cameraMovement.cameraHeight*2, terrainLayer.value);
		return raycastHit;
	}

	Wind InstantiateWind() {
		var newWind = Instantiate(wind) as GameObject;
		return newWind.GetComponent<Wind>();
	}

	void OnLevelEnd(ScoreScreen.ScoreScreenInfo scoreInfo) {
		// Deactivating first stops Update from using pool entries during or after their
		// destruction.
		Deactivate();
		// destroy wind gameobjects
		foreach(var wind in windPool)
			if(wind != null)
				GameObject.Destroy(wind.gameObject);
	}
}
