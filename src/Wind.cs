/*
 * Represents one finger's gust of wind: it follows the touch across the terrain, turns how far it
 * moved each frame into a force, and pushes sheep, balled-up sheep and foliage with it while
 * playing sound, trail and particle effects. Initialize starts a gust for a finger id and resets
 * its state. UpdatePosition moves it, and GetRelativeWindForce yields the force that
 * HandleIntersectingSheep, PlaySound and HandleParticlesUpdate take. DelayedDeactivation fades the
 * gust out through two chained coroutines before the object is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Wind : MonoBehaviour 
{
  [System.Serializable]
  public struct SoundClips
  {
    public AudioClip foregroundWind;
    public AudioClip backgroundWind;
  }

  [System.Serializable]
  public class AudioSettings
  {
    public float backgroundWindVolume = 0.5f;
    [Range(0f, 1f)]
    public float backgroundWindFadeInTime = 0.5f;
    [Range(0f, 1f)]
    public float minimumForegroundVolume = 0.1f;
    [Range(0f, 1.5f)]
    public float maximumForegroundVolumeFactor = 0.5f;
  }
  public SoundClips soundClips;
  public AudioSettings audioSettings;

  [System.Serializable]
  public class WindSettings
  {
    public float minWindForce;
    public float maxWindForce = 40.0f;

    public float forceScale = 300.0f;
    public float forceScaleRollingSheep = 60.0f;
    
    public float highWindForceThreshold = 3.0f;
    public float secondsUntilWindParticlesIncrease = 0.1f;

    public float windDisappearTime = 0.2f;
    public float windParticleMultiplierOnLongSwipe = 2.0f;
  }
  public WindSettings windSettings;

  public LayerMask terrainLayer;

  private Vector3 oldPosition;
  private Vector3 newPosition;

  public int FingerId
  { 
    get; 
    private set;
  }

  public bool IsFingerTouching
  {
    get;
    private set;
  }

	private bool isExpiring = false;

  private Collider[] intersectingSheep;
  private Collider[] intersectingFoliage;
  private float colliderRadius;
  private int sheepLayerMask;
  private int foliageLayerMask;

  private AudioSource foregroundAudioSource;
  private AudioSource backgroundAudioSource;

  private SphereCollider sphereCollider;

  private TrailRenderer trail;
  private float originalTrailTime = 0;

  private float secondsSinceDeactivation = 0.0f;
  private float secondsSinceInitialization = 0.0f;
  private float secondsOfHighVelocity = 0.0f;

  private ParticleSystem windParticles;
  private ParticleSystem dustParticles;
  private ParticleSystem pebbleParticles;
  private float windParticlesOriginalEmitRate = 0.0f;

  private CameraMovement cameraMovement;

  #region Unity game loop
  public void Awake()
  {
    sphereCollider = GetComponent<SphereCollider>();

    // Half the collider's world height is its radius; the center is moved down by it while
    // Initialize and UpdatePosition raise the transform by the same amount.
    colliderRadius = sphereCollider.bounds.size.y / 2.0f;
    sphereCollider.center -= new Vector3 (0, colliderRadius, 0);
    
    // Shifting 1 by the layer index gives a mask with only that layer's bit set, as OverlapSphere
    // expects.
    sheepLayerMask = (1 << LayerMask.NameToLayer("Sheep"));
    foliageLayerMask = (1 << LayerMask.NameToLayer ("Foliage"));

    backgroundAudioSource = gameObject.AddComponent<AudioSource> ();
    foregroundAudioSource = gameObject.AddComponent<AudioSource> ();
    foregroundAudioSource.clip = soundClips.foregroundWind;
    foregroundAudioSource.playOnAwake = false;
    backgroundAudioSource.playOnAwake = false;
    backgroundAudioSource.clip = soundClips.backgroundWind;
    backgroundAudioSource.loop = true;

    trail = GetComponent<TrailRenderer>();
    originalTrailTime = trail.time;

    cameraMovement = Camera.main.GetComponent<CameraMovement>();

    windParticles = transform.FindChild("WindParticles").GetComponent<ParticleSystem> ();
    dustParticles = transform.FindChild("WindDust").GetComponent<ParticleSystem> ();
    pebbleParticles = transform.FindChild("WindPebbles").GetComponent<ParticleSystem> ();
    
    windParticlesOriginalEmitRate = windParticles.emissionRate;
  }

  public void Initialize(int fingerId)
  {
    isExpiring = false;
    this.collider.enabled = true;
		this.renderer.enabled = true;

		IsFingerTouching = true;
    gameObject.SetActive (true);

    transform.position += new Vector3 (0, colliderRadius, 0);
    oldPosition = newPosition = this.transform.position;

    // Records sheep and foliage already within twice the collider radius at touch start;
    // HandleIntersectingSheep acts on them once the gesture gets fast enough.
    intersectingSheep = Physics.OverlapSphere (transform.position, colliderRadius * 2, sheepLayerMask);
    intersectingFoliage = Physics.OverlapSphere (transform.position, colliderRadius * 2, foliageLayerMask);

    secondsSinceDeactivation = 0;
    secondsSinceInitialization = 0;
    backgroundAudioSource.volume = 0;

    secondsOfHighVelocity = 0;

    FingerId = fingerId;

    windParticles.enableEmission = true;
    windParticles.emissionRate = windParticlesOriginalEmitRate;

    pebbleParticles.enableEmission = true;

    dustParticles.enableEmission = true;

    // A negative time is set when a previous gust finished fading, so the original trail length is
    // restored here.
    if (trail.time < 0)
    {
      trail.time = originalTrailTime;
    }
  }

	public void Update () 
  {
    // Reference: http://en.wikipedia.org/wiki/Gain_(audio_amplifier)
    if (secondsSinceInitialization <= audioSettings.backgroundWindFadeInTime) 
    {
      secondsSinceInitialization += Time.deltaTime;
      // Fades the background wind in, e.g. with fade time 0.5 and volume 0.5, 0.25 s after
      // Initialize the volume is 0.25.
      backgroundAudioSource.volume = Mathf.Lerp(0, audioSettings.backgroundWindVolume, secondsSinceInitialization/audioSettings.backgroundWindFadeInTime);
    }
	}

  public void OnTriggerEnter(Collider c)
  {
    // Sheep are swiped only at or above the minimum force and when not dead or squashed; balled-up
    // sheep are pushed along the gesture at any force.
    if (c.tag.Equals ("Sheep")) 
    {
      float relativeWindForce = GetRelativeWindForce();

      if (relativeWindForce < windSettings.minWindForce) 
      {
        return;
      }
      
      var sheep = c.gameObject.GetComponent<Sheep>();
      if (sheep.State != Sheep.SheepState.DEAD && sheep.State != Sheep.SheepState.SQUASHED)
      {
        SwipeSheep(sheep, relativeWindForce);
      }
    } 
    else if (c.tag.Equals ("Ball")) {
      float relativeWindForce = GetRelativeWindForce();
      Vector3 gestureDirection = (newPosition - oldPosition);

      c.GetComponent<Sheep> ().AddForce (gestureDirection.normalized * relativeWindForce * windSettings.forceScaleRollingSheep);
    }
  }

	public void UpdatePosition(Vector2 inputPos)
	{
    oldPosition = transform.position;
    // The ray runs from the camera through the touch point, and a hit is searched only on the
    // terrain layer, up to twice the camera height.
    Ray ray = Camera.main.ScreenPointToRay(inputPos);
    RaycastHit rayHit;
    // On a miss the gust stays where it is, so it gives no force this frame.
    if (!Physics.Raycast(ray, out rayHit, cameraMovement.cameraHeight * 2, terrainLayer.value))
    {
      Debug.LogError ("Swipe raycast did not hit the terrain layer");
      return;
    }
    
    Vector3 baseCenter = new Vector3 (0, colliderRadius, 0);
    transform.position = newPosition = rayHit.point + baseCenter;

    // Vector3.Angle gives 0 to 180 degrees from world left, so the sign of the z movement extends
    // it to a full turn around y, with a fixed 90 degree tilt around x.
    transform.rotation = Quaternion.Euler (90, Vector3.Angle(Vector3.left, newPosition - oldPosition) * (newPosition.z - oldPosition.z >= 0 ? 1 : -1), 0);
  }

  public void HandleIntersectingSheep(float relativeWindForce)
	{
		// While the gust is too weak, the lists are refreshed at the current position; on the
		// first strong frame every listed sheep and plant is acted on once and the lists are
		// emptied, so they refill only after the force drops again.
		if(relativeWindForce < windSettings.minWindForce)
		{
			intersectingSheep = Physics.OverlapSphere (newPosition, colliderRadius * 2, sheepLayerMask);
      intersectingFoliage = Physics.OverlapSphere (newPosition, colliderRadius * 2, foliageLayerMask);
		}
		else
		{
			foreach (Collider s in intersectingSheep) 
			{
        if (s.tag.Equals ("Sheep")) 
        {
          var sheep = s.GetComponent<Sheep> ();

          if (sheep.State == Sheep.SheepState.DEAD || sheep.State == Sheep.SheepState.SQUASHED)
          {
            continue;
          }

          SwipeSheep (sheep, relativeWindForce);
        } else if (s.tag.Equals ("Ball"))
        {
          // Sheep is balled up and in wind

          Vector3 gestureDirection = (newPosition - oldPosition);

          s.GetComponent<Sheep> ().AddForce (gestureDirection.normalized * relativeWindForce * windSettings.forceScaleRollingSheep);
        }
			}
			intersectingSheep = new Collider[0];

      foreach (Collider c in intersectingFoliage) 
      {
        Transform t = c.transform;
        Vector3 gestureDirection = (newPosition - oldPosition).normalized;
        SceneSingleton<WindFeedbackSpawner>.Instance.SpawnLeaves(t, gestureDirection, relativeWindForce);
      }

      intersectingFoliage = new Collider[0];
		}
  }

  public void PlaySound(float relativeWindForce)
  {
		if(relativeWindForce >= windSettings.minWindForce && !foregroundAudioSource.isPlaying)
		{
			// Volume grows linearly with force, e.g. 0.1 + 20/40 × 0.5 = 0.35 with defaults,
			// reaching 0.6 at the 40 cap.
			foregroundAudioSource.volume = audioSettings.minimumForegroundVolume + (relativeWindForce/windSettings.maxWindForce * audioSettings.maximumForegroundVolumeFactor);
			foregroundAudioSource.Play();
		}
    else if (foregroundAudioSource.isPlaying)
		{
			foregroundAudioSource.volume = audioSettings.minimumForegroundVolume + (relativeWindForce/windSettings.maxWindForce * audioSettings.maximumForegroundVolumeFactor);
		}
    if (!backgroundAudioSource.isPlaying)
		{
			backgroundAudioSource.Play();
		}
  }

  public void HandleParticlesUpdate(float relativeWindForce)
  {
    // Any frame below the threshold restarts the count; the raised emission rate itself stays
    // until Initialize restores the original.
    if (relativeWindForce < windSettings.highWindForceThreshold) {
      secondsOfHighVelocity = 0;
      return;
    }

    secondsOfHighVelocity += Time.deltaTime;

    // With defaults, 0.1 s of force at or above 3 doubles the wind particle emission rate.
    if (secondsOfHighVelocity >= windSettings.secondsUntilWindParticlesIncrease)
    {
      windParticles.emissionRate = windParticlesOriginalEmitRate * windSettings.windParticleMultiplierOnLongSwipe;
      secondsOfHighVelocity = 0;
    }
  }

  public float GetRelativeWindForce()
  {
    Vector3 position = newPosition;
    // The progress point's travel along z this frame is taken off the new position, so that
    // movement is not counted as swipe distance.
    if (SceneSingleton<ProgressPoint>.Instance.IsMoving)
    {
      position -= new Vector3 (0, 0, SceneSingleton<ProgressPoint>.Instance.progressPointSpeed * Time.deltaTime);
    }

    float distance = Vector3.Distance(position, oldPosition);
    // Distance this frame times deltaTime times 300, e.g. 0.5 × 0.02 × 300 = 3, then capped at
    // maxWindForce.
    float windForce = distance * Time.deltaTime * windSettings.forceScale;

    if (windForce > windSettings.maxWindForce)
    {
      windForce = windSettings.maxWindForce;
    }
    return windForce;
  }
  #endregion

  private void SwipeSheep (Sheep sheep, float force)
  {
    // Turns the sheep toward the gesture so its forward axis carries the new velocity, and keeps
    // its previous speed in MagnitudePriorToSwipe.
    sheep.transform.LookAt(sheep.transform.position + (newPosition - oldPosition));
    sheep.MagnitudePriorToSwipe = sheep.CurrentSpeed;
    sheep.VelocityAfterSwipe = sheep.transform.forward * force;
    sheep.ChangeState (Sheep.SheepState.SWIPED);
  }

  public void DelayedDeactivation()
  {
    // isExpiring lets WaitForWindSoundCoroutine notice a new Initialize and stop; with the
    // collider off no more trigger events arrive during the fade.
    isExpiring = true;
    collider.enabled = false;
    IsFingerTouching = false;

    intersectingSheep = new Collider[0];

    // A short trail time makes the trail shrink away quickly.
    trail.time = windSettings.windDisappearTime;

    StartCoroutine (WaitForTrailCoroutine ());
  }

  private IEnumerator WaitForTrailCoroutine()
  {
    while (secondsSinceDeactivation < audioSettings.backgroundWindFadeInTime) 
    {
      secondsSinceDeactivation += Time.deltaTime;
      backgroundAudioSource.volume = Mathf.Lerp(audioSettings.backgroundWindVolume, 0, secondsSinceDeactivation/trail.time);
      
      yield return null;
    }

    windParticles.enableEmission = false;
    pebbleParticles.enableEmission = false;
    dustParticles.enableEmission = false;

    // A negative trail time is what Initialize checks to restore the original time when this gust
    // is reused.
    trail.time = -1;
    StartCoroutine (WaitForWindSoundCoroutine ());
  }

  private IEnumerator WaitForWindSoundCoroutine()
  {
    // Deactivation waits until the foreground wind clip ends; if it is not playing, the object is
    // switched off at once.
    while (foregroundAudioSource.isPlaying) 
		{
			if (!isExpiring) 
			{
				// The wind was initialized again, so stop the expiration
				yield break;
			}
			yield return null;
		}
    gameObject.SetActive (false);
  }
}
