/*
 * Zeus's lightning power for a level. After Activate selects it and the cooldown has run out, the
 * next tap or click on terrain that is not over UI strikes there. The strike shakes the camera,
 * plays a sound, vibrates, and spawns lightning and a scorch mark at the terrain point. Each
 * collider found by a sphere cast along the same ray then gets its own delayed coroutine, which
 * damages IDestroyable components and pushes rigidbodies away from the strike point. Awake reads
 * the saved Zeus level to pick the cooldown and radius, or switches the power off when level 1 is
 * not owned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Zeus power.
/// </summary>
public class ZeusPower : SceneSingleton<ZeusPower> {
		/*
		 * Public variables
		 */
		public AudioClip thunderCrackle;
		public AudioClip lightningStrike;
		public GameObject LightningParticleSystem;
		public bool selected;
		/// <summary>
		/// Seconds left before the next strike. It counts down every frame and goes negative when
		/// idle, which still counts as ready.
		/// </summary>
		public float timeUntilReady;
		[Range(0f, 5f)]
		public float shakeIntensity = 2f;
		[Range(0f, 1f)]
		public float thunderCrackleVolume = .4f;
		[Range(0f, 1f)]
		public float lightningStrikeVolume = 1f;
		[Range (0.1f, 5f)]
		public float lightningRadius = 0.2f;
		[Range (0.1f, 5f)]
		public float lightningRadiusUpgraded = 1.4f;
		[Range (1f, 2000f)]
		public float throwForce = 20f;
		[Range (0.001f, 0.1f)]
		public float sheepThrowForceMultiplier = 0.5f;
		public int costToResetCooldown = 100;
		/// <summary>
		/// Cooldowns by power level: index 0 for level 1, index 1 for levels 2 to 4, and index 2
		/// for level 5 and above.
		/// </summary>
		public int[] cooldownTimeInSeconds = new int[3];


		/*
		 * Private variables
		 */
		AudioSource audio;
		AudioPool audioPool;
		RawImage rawImage;
		int cooldownTime;
		/// <summary>
		/// Slot in the AudioPool locked for the strike sound in Start.
		/// </summary>
		int audioPoolIndex = -2;
		/// <summary>
		/// Ray and sphere casts reach twice this height.
		/// </summary>
		float cameraHeight = 20f;
		/// <summary>
		/// Never changed here, so while the RawImage is enabled the object follows the screen point
		/// of the world origin.
		/// </summary>
		Vector3 screenPos = new Vector3 (0, 0);
		GameObject scorchMark;
		int powerLevel = 1;


		/*
		 * Public methods
		 */
		public override void Awake () {
				base.Awake ();
				// Without Zeus level 1 the component disables itself before creating any audio, so
				// Start and Update never run.
				if (!IOManager.PlayerStatistics.HasGodPowerLevel (God.Zeus, 1)) {
						// disable
						GameObject ZeusGui = GameObject.Find ("ZeusWithCooldownGUI");
						if (ZeusGui) {
								ZeusGui.SetActive (false);
						}
						enabled = false;
						return;
				}

				audio = gameObject.AddComponent<AudioSource> ();
				audio.clip = thunderCrackle;
				audio.volume = thunderCrackleVolume;
				timeUntilReady = 0f;
				// Taking the camera height from CameraMovement lets the casts from the camera
				// reach the ground.
				cameraHeight = Camera.main.GetComponent<CameraMovement> ().cameraHeight;
				rawImage = GetComponent<RawImage> ();
				scorchMark = (GameObject)Resources.Load ("ScorchmarkGroundSprite", typeof(GameObject));

				powerLevel = IOManager.PlayerStatistics.GetGodPower (God.Zeus).Level;
				// For example, level 3 picks cooldownTimeInSeconds[1] and, from the check below,
				// the upgraded radius.
				if (powerLevel >= 5) {
						cooldownTime = cooldownTimeInSeconds [2];
				} else if (powerLevel >= 2) {
						cooldownTime = cooldownTimeInSeconds [1];
				} else {
						cooldownTime = cooldownTimeInSeconds [0];
				}

				if (powerLevel >= 3) {
						lightningRadius = lightningRadiusUpgraded;
				}
		}

		public void Start () {
				audioPool = SceneSingleton<AudioPool>.Instance;
				audioPoolIndex = audioPool.LockPool (lightningStrike);
		}

		public int GetCooldownTime () {
				return cooldownTime;
		}

		public void SetCooldownTime (int cooldownTime) {
				this.cooldownTime = cooldownTime;
		}
	
		/// <summary>
		/// Update this instance.
		/// </summary>
		public void Update () {
				if (rawImage.enabled) {
						transform.position = Camera.main.WorldToScreenPoint (screenPos);
				}
				timeUntilReady -= Time.deltaTime;
				// The timer ticks even while the power is unselected; input is read only when it
				// is both ready and selected.
				if (timeUntilReady > 0f || !selected) {
						return;
				}
				Vector2 activationPosition;
				// Touch input wins over the mouse. Only the first touch counts, and only in its
				// Began phase; touches over UI are ignored so pressing buttons does not strike.
				if (Input.touches.Length > 0) {
						var touch = Input.touches [0];
						if (EventSystem.current.IsPointerOverGameObject (touch.fingerId)) {
								return;
						}
						if (touch.phase == TouchPhase.Began) {
								activationPosition = touch.position;
						} else {
								return;
						}
				} else if (Input.GetMouseButtonDown (0)) {
						if (EventSystem.current.IsPointerOverGameObject ()) {
								return; // cancel activation
						}
						activationPosition = Input.mousePosition;
				} else {
						return;
				}

				UsePower (activationPosition);
		}

		public void ReduceCooldown (float time) {
				timeUntilReady -= time;
		}

		public void ResetCooldown () {
				timeUntilReady = 0;
		}

		/// <summary>
		/// Shows the lightning at the specified position.
		/// </summary>
		/// <param name="pos">Position.</param>
		public void ShowLightning (Vector3 pos) {
				Instantiate (LightningParticleSystem, pos, Quaternion.Euler (-90f, 0f, 0f));
		}

		/// <summary>
		/// Activate this instance.
		/// </summary>
		public void Activate () {
				selected = true;
				audio.loop = true;
				audio.Play ();
		}

		/*
		 * Private methods
		 */
		/// <summary>
		/// Uses the power.
		/// </summary>
		/// <param name="screenPosition">Screen position.</param>
		void UsePower (Vector2 screenPosition) {
				Ray ray = Camera.main.ScreenPointToRay (screenPosition);
				// The sphere cast uses no layer mask and collects every collider within
				// lightningRadius along the ray. The terrain raycast below gives the strike
				// centre.
				RaycastHit[] hits = Physics.SphereCastAll (ray, lightningRadius, cameraHeight * 2);
				RaycastHit mainHit = new RaycastHit ();
				// A tap with no terrain under it strikes nothing; the power stays selected.
				if (!Physics.Raycast (ray, out mainHit, cameraHeight * 2, LayerMask.GetMask ("Terrain"))) {
						return;
				}
				// Ending the loop lets the crackle started by Activate stop after its current
				// play-through.
				audio.loop = false;

				SceneSingleton<CameraMovement>.Instance.shakeDistance = shakeIntensity;
				audioPool.PlaySound (audioPoolIndex, lightningStrikeVolume, lightningStrike, 1f);
				Handheld.Vibrate ();
				ShowLightning (mainHit.point);
				Instantiate (scorchMark, mainHit.point + new Vector3 (0, .01f), Quaternion.Euler (90, 0, 0));

				// Each hit gets its own coroutine with a random delay of up to 0.3 s, so the
				// effects stagger.
				foreach (RaycastHit hit in hits) {
						StartCoroutine (ThrowLightningStrike (hit, mainHit.point));
				}
				selected = false;
				// The cooldown starts only after a strike that hit terrain.
				timeUntilReady = cooldownTime;
				LevelEvents.FireOnGodPowerUsage (God.Zeus);
		}
		
		IEnumerator ThrowLightningStrike (RaycastHit hitInfo, Vector3 mainHitPoint) {
				yield return new WaitForSeconds (Random.Range (0f, 0.3f));

				// Every IDestroyable component on the hit collider is handled.
				var destroyableObjects = hitInfo.collider.GetComponents (typeof(IDestroyable));
				if (destroyableObjects.Length == 0) {
						yield return 0;
				}
				foreach (var destroyableObject in destroyableObjects) {
						IDestroyable destroyableObjectCasted = destroyableObject as IDestroyable;
						// FINISH and UNDECLARED objects get no extra shake, sound or lightning,
						// but are still pushed and destroyed.
						if (destroyableObjectCasted.GetDestroyableType () != (int)Constants.IDestroyableType.FINISH && destroyableObjectCasted.GetDestroyableType () != (int)Constants.IDestroyableType.UNDECLARED) {
								SceneSingleton<CameraMovement>.Instance.shakeDistance = shakeIntensity;
								audioPool.PlaySound (audioPoolIndex, lightningStrikeVolume, lightningStrike, 1f);
								Handheld.Vibrate ();
								ShowLightning (destroyableObjectCasted.GetLightningHitPosition ());
						}
						// The push sits inside the loop, so it repeats for each IDestroyable
						// component on the collider.
						if (hitInfo.collider.attachedRigidbody != null) {
								// The push is horizontal, from the strike centre to the hit point.
								// A hit exactly at the centre normalizes to zero and gets no push.
								Vector3 direction = hitInfo.point - mainHitPoint;
								direction.y = 0;
								direction.Normalize ();
								hitInfo.collider.attachedRigidbody.AddForce (direction * throwForce);
								if (hitInfo.collider.tag == "Sheep") {
										Sheep sheep = hitInfo.collider.GetComponent<Sheep> ();
										// A living sheep turns away from the strike and enters
										// SWIPED with a scaled velocity; for example, throwForce
										// 20 with multiplier 0.5 gives speed 10.
										if (sheep.State != Sheep.SheepState.SQUASHED && sheep.State != Sheep.SheepState.DEAD) {
												sheep.transform.LookAt (sheep.transform.position + direction);
												sheep.VelocityAfterSwipe = direction * throwForce * sheepThrowForceMultiplier;
												sheep.ChangeState (Sheep.SheepState.SWIPED);
										}
								}
						}
						// Passes the Zeus power level to each object's Destroy.
						destroyableObjectCasted.Destroy (powerLevel);
				}
		}
}
