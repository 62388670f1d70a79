/*
 * Drives one sheep as a state machine over SheepState: ChangeState runs exit work for the current
 * state and entry work for the new one (animation, sound, rigidbody constraints, mesh swap),
 * CalculateMove advances timed states, and Move turns the result into rigidbody velocity.
 * CalculateMove and Move are public and not called here; CalculateMove produces the NewVelocity
 * that Move steers along. Steering combines a flocking vector, the current heading, the goal fold
 * direction and a push away from a cyclops. Triggers and collisions switch states for goals,
 * pillars and hard hits, and level events toggle the flower-speed effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Sheep : MonoBehaviour
{

	//This enum defines all the possible states that the sheep can be in
	public enum SheepState
	{
		/// <summary>
		/// DEAD, ROLLING and SQUASHED restrict which states ChangeState may move to next.
		/// </summary>
		IDLE_MOVING = 0,
		SWIPED,
		HOLD,
		SCARED,
		GRASSING,
		EATING,
		DEAD,
		ROLLING,
		SQUASHED}

	;

	public Sounds sounds;

	public IdleMovingWeightStruct idleMovingWeights = new IdleMovingWeightStruct();
	public IdleMovingRadiusStruct idleMovingRadiusses = new IdleMovingRadiusStruct();
	/// <summary>
	/// The screenArea bounds are entered as a percent of screen height and rewritten to pixels in
	/// Start, so after Start they hold pixels.
	/// </summary>
	public SpeedProperties speedProperties = new SpeedProperties();
	public HoldStateProperties holdStateProperties = new HoldStateProperties();
	public float swipeEffectTime = 0.5f;
	public float scaredEffectTime = 2.0f;

	public MeshSwitchResources meshResources;

	public GameObject feedbackPlusGameObject;
	public GameObject feedbackMinusGameObject;
	public GameObject feedbackExclamationMarkGameObject;

	public float feedbackShowingDuration;

	public GameObject wool;

	private Vector3 pauseVelocity;
	/// <summary>
	/// Seconds spent in the current SWIPED, HOLD or SCARED state; reset on entering each of them.
	/// </summary>
	private float elapsedTime;
	/// <summary>
	/// Counts down CalculateMove calls in IDLE_MOVING; steering is recomputed when it reaches zero,
	/// and then it is set back to 10.
	/// </summary>
	private int frameSkip;
	private Vector3 randomScaredDirection;
	/// <summary>
	/// Pillar that squashed this sheep, kept so OnDestroy can remove the destruction handler.
	/// </summary>
	private UpperPillar suppressingPillar;
	/// <summary>
	/// Set by a flower-speed event and cleared by the flower timer reset; chooses the faster eating
	/// sound when EATING is entered.
	/// </summary>
	private bool isEatSpeedActive;

	public Vector3 MoveToPoint { get; set; }

	/// <summary>
	/// Speed that a swipe eases back to in the SWIPED state.
	/// </summary>
	public float MagnitudePriorToSwipe { get; set; }

	/// <summary>
	/// Velocity at the start of a swipe; its direction is kept while its length eases toward
	/// MagnitudePriorToSwipe.
	/// </summary>
	public Vector3 VelocityAfterSwipe { get; set; }

	/// <summary>
	/// Scales swipe velocity, the movement speed cap and forces passed to AddForce; set to 1 in
	/// Start.
	/// </summary>
	public float SpeedMultiplier { get; set; }

	/// <summary>
	/// While true, SetAnimationState ignores every request.
	/// </summary>
	public bool LockAnimationState { get; set; }

	/// <summary>
	/// True between entering and leaving a Goal trigger, so each entry and exit fires its event
	/// once.
	/// </summary>
	public bool ReachedGoal { get; private set; }

	/// <summary>
	/// Speed cap for IDLE_MOVING and SCARED movement, recomputed from the sheep's screen height in
	/// CalculateFlockingMove.
	/// </summary>
	public float CurrentSpeed { get; private set; }

	public SheepState State { get; private set; }

	public SheepState PreviousState { get; private set; }

	/// <summary>
	/// Desired direction from CalculateFlockingMove, scaled by deltaTime and CurrentSpeed; Move
	/// uses only its direction.
	/// </summary>
	public Vector3 NewVelocity { get; private set; }
	
	private RigidbodyConstraints sheepConstraints;

	private Animator animator;

	private FeedbackElementTrigger plusSheepFeedback;
	private FeedbackElementTrigger minusSheepFeedback;
	private FeedbackElementToggle exclamationSheepFeedback;

	private ParticleSystem sparklingParticles;
	private ParticleSystem circleParticle;
	
	/// <summary>
	/// First Cyclops found at Start; null when the scene has none, which turns off the avoidance
	/// term.
	/// </summary>
	private Cyclops cyclopsToAvoid;

	public void Awake() {
		this.animator = this.GetComponent<Animator>();
		// Both particle children must exist under these exact names; the sparkles stay off until
		// the sheep eats.
		this.sparklingParticles = this.transform.FindChild("SparklingParticles").GetComponent<ParticleSystem>();
		this.sparklingParticles.enableEmission = false;
		this.circleParticle = this.transform.FindChild("ConsumableEatCircle").GetComponent<ParticleSystem>();
	}

	public void Start()
	{
		// The coroutine disables the animator at once and re-enables it after a random delay.
		StartCoroutine(RandomAnimationStart());
		// State is set directly here, not through ChangeState, so the GRASSING change at the end
		// of Start finds IDLE_MOVING and runs no exit work.
		this.State = SheepState.IDLE_MOVING;
		this.PreviousState = this.State;
		this.CurrentSpeed = this.speedProperties.baseSpeed;
		// Must be saved before ChangeState(GRASSING) freezes the body, otherwise the frozen
		// constraints would be saved and later restored when leaving EATING, GRASSING or SQUASHED.
		this.sheepConstraints = this.rigidbody.constraints;

		this.SpeedMultiplier = 1f;
		this.LockAnimationState = false;

		this.ReachedGoal = false;
		this.MoveToPoint = Vector3.zero;
		
		// These static event subscriptions are removed again in OnDestroy.
		LevelEvents.OnFlowerSpeedChange += this.OnConsumableUse;
		LevelEvents.OnResetFlowerTimer += this.OnResetFlowerTimer;

		this.plusSheepFeedback = this.feedbackPlusGameObject.GetComponent<FeedbackElementTrigger>();
		this.minusSheepFeedback = this.feedbackMinusGameObject.GetComponent<FeedbackElementTrigger>();
		this.exclamationSheepFeedback = this.feedbackExclamationMarkGameObject.GetComponent<FeedbackElementToggle>();
		
		this.cyclopsToAvoid = FindObjectOfType<Cyclops>();
		
		// Only a warning; Start continues with the bounds as they are.
		if(this.speedProperties.screenAreaLowerBound > this.speedProperties.screenAreaUpperBound)
		{
			Debug.LogWarning("The screen area's lower bound must be smaller than the screen area's upper bound. Otherwise, speed will not be adjusted.");
		}
		
		if(this.speedProperties.speedModifierLowerBound > this.speedProperties.speedModifierUpperbound) {
			Debug.LogWarning("The speed modifier lower bound must be smaller than the speed modifier upper bound");
		}
		
		//Convert to pixel
		if(this.speedProperties.screenAreaLowerBound > 0) {
			// Turns a percent of screen height into pixels: with Screen.height 1080 and a bound of
			// 25, 1080 / (100 / 25) = 270. A bound of 0 or less is left unchanged.
			this.speedProperties.screenAreaLowerBound = (Screen.height) / (100f / (speedProperties.screenAreaLowerBound));
		}
		
		//Convert to pixel
		if(this.speedProperties.screenAreaUpperBound > 0) {
			this.speedProperties.screenAreaUpperBound = (Screen.height) / (100f / (speedProperties.screenAreaUpperBound));
		}
		
		// Announces the sheep before it enters its starting GRASSING state.
		LevelEvents.FireOnSheepSpawns(this.gameObject);
		this.ChangeState(SheepState.GRASSING);
	}


	//This changes the state that the sheep is in according to our diagram and also sends feedback to the sheep's 3D animator
	public void ChangeState(SheepState state)
	{
		// Exit step for the current state: DEAD never leaves, ROLLING leaves only for DEAD or
		// SQUASHED, and SQUASHED refuses SCARED. A refused change returns without touching State.
		switch(this.State)
		{
		case SheepState.EATING:
			this.StopGlow();
			this.audio.Stop();
			this.sparklingParticles.enableEmission = false;
			// Undoes the position and rotation freeze set on entering EATING.
			this.rigidbody.constraints = this.sheepConstraints;
			break;
			
		case SheepState.GRASSING:
			this.rigidbody.constraints = this.sheepConstraints;
			break;
		case SheepState.DEAD:
			return;
		case SheepState.ROLLING:
			if (state != SheepState.DEAD && state != SheepState.SQUASHED) {
				return;
			}
			break;
		case SheepState.SQUASHED:
			//fat sheep can't leave that state
			if(state == SheepState.SCARED) {
				return;
			}
			this.rigidbody.constraints = this.sheepConstraints;
			break;
		case SheepState.SCARED:
			break;
		}

		// Entry step for the new state; re-entering the same state is allowed and restarts its
		// timer and sound.
		switch(state)
		{
		case SheepState.ROLLING:
			// Turns the sheep into a free physics ball: no constraints, gravity on, fat mass and
			// drag, Ball tag, fat meshes and materials, and a larger sphere collider.
			this.rigidbody.constraints = RigidbodyConstraints.None;
			this.rigidbody.mass = this.meshResources.fatMass;
			this.rigidbody.drag = 1f;
			this.rigidbody.angularDrag = 0.1f;
			this.rigidbody.useGravity = true;
			this.tag = "Ball";

			this.meshResources.sheepRenderer.sharedMesh = this.meshResources.fatSheep;
			this.meshResources.woolRenderer.sharedMesh = this.meshResources.fatWool;

			this.meshResources.sheepRenderer.material = this.meshResources.fatSheepMaterial;
			this.meshResources.woolRenderer.material = this.meshResources.fatWoolMaterial;
			
			var destroyableSheep = GetComponentInChildren<DestroyableSheep>();
			
			// Keeps the scorched look on the fat mesh; a DestroyableSheep component must exist
			// among the children.
			if (destroyableSheep.isScorched) {
				meshResources.sheepRenderer.material.mainTexture = destroyableSheep.ScorchedTexture;
				meshResources.woolRenderer.material.mainTexture = destroyableSheep.ScorchedTexture;
			}

			var c = GetComponent<SphereCollider>();
			c.radius = this.meshResources.fatColliderRadius;
			c.center = new Vector3(0, this.meshResources.fatColliderGroundOffset, 0);
			c.material = this.meshResources.fatColliderMaterial;

			this.SetAnimationState(AnimationStates.Sheep.ROLLING);
			// The BlobShadow child must exist; the shadow stays hidden while rolling.
			this.transform.FindChild("BlobShadow").gameObject.SetActive(false);
			break;
		case SheepState.SWIPED:
			this.SetAnimationState(AnimationStates.Sheep.RUNNING);
			this.elapsedTime = 0;
			break;
		case SheepState.HOLD:
			this.SetAnimationState(AnimationStates.Sheep.RAM);
			this.elapsedTime = 0;
			break;
		case SheepState.EATING:
			this.Glow();
			this.sparklingParticles.enableEmission = true;
			// Freezing position and rotation holds the sheep in place while eating; CalculateMove
			// also zeroes its velocity each call.
			this.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			this.SetAnimationState(AnimationStates.Sheep.EATING);

			this.audio.volume = this.sounds.eatingVolume;
			this.audio.pitch = 1f;
			this.audio.clip = this.isEatSpeedActive ? this.sounds.speedEatingSound : this.sounds.eatingSound;
			this.audio.Play();

			break;
		case SheepState.GRASSING:
			this.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			this.SetAnimationState(AnimationStates.Sheep.EATING);
			this.audio.clip = this.sounds.eatingSound;
			this.audio.volume = 0.07f;
			this.audio.pitch = 1f;
			this.audio.Play();
			break;
		case SheepState.IDLE_MOVING:
			this.SetAnimationState(AnimationStates.Sheep.RUNNING);
			// Steering is computed at once so Move has a direction right away.
			this.CalculateFlockingMove();
			break;
		case SheepState.DEAD:
			LevelEvents.FireOnSheepDies(this.gameObject);
			this.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			this.SetAnimationState(AnimationStates.Sheep.DEAD);
			break;
		case SheepState.SCARED:
			this.SetAnimationState(AnimationStates.Sheep.SCARED);
			this.elapsedTime = 0;

			this.audio.clip = this.sounds.scaredSound;
			this.audio.pitch = UnityEngine.Random.Range(this.sounds.scaredMinPitch, this.sounds.scaredMaxPitch);
			this.audio.volume = UnityEngine.Random.Range(this.sounds.scaredMinVolume, this.sounds.scaredMaxVolume);
			this.audio.Play();
			break;
		case SheepState.SQUASHED:
			this.SetAnimationState(AnimationStates.Sheep.SQUASHED);
			this.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			// Snaps the sheep to ground height and clears its local rotation for the squashed
			// pose.
			this.transform.position = new Vector3(this.transform.position.x, 0f, this.transform.position.z);
			this.transform.localRotation = Quaternion.identity;

			this.audio.clip = this.sounds.squash;
			this.audio.volume = 1;
			this.audio.Play();
			break;
		}

		// Reached only when no exit rule returned early.
		this.State = state;
	}

	//This calculates the move for the sheep according to the goal,the current velocity and any other sheep near the sheep it controls
	public void CalculateMove()
	{
		// Advances the current state; HOLD, SWIPED and SCARED return to IDLE_MOVING once their
		// time is up.
		switch(this.State)
		{
		case SheepState.IDLE_MOVING:
			// frameSkip starts at 0, so the first IDLE_MOVING call recomputes steering; after that
			// it runs once every 10 calls.
			this.frameSkip--;
			if(this.frameSkip <= 0)
			{
				this.frameSkip = 10;
				this.CalculateFlockingMove();
			}
			break;

		case SheepState.HOLD:
			this.elapsedTime += Time.deltaTime;
			// After a hard hit the sheep stands still for collisionRecoveryTime.
			this.rigidbody.velocity = Vector3.zero;

			if(this.elapsedTime >= this.holdStateProperties.collisionRecoveryTime)
				this.ChangeState(SheepState.IDLE_MOVING);
			break;

		case SheepState.EATING:
			this.rigidbody.velocity = Vector3.zero;
			break;

		case SheepState.SWIPED:
			this.elapsedTime += Time.deltaTime;

			// Eases from the boosted swipe velocity to the same direction at the pre-swipe speed:
			// at 0.25 s of a 0.5 s swipeEffectTime it is halfway there, and Lerp clamps past the
			// end.
			this.rigidbody.velocity = 
				Vector3.Lerp(this.VelocityAfterSwipe * this.SpeedMultiplier, 
				             this.VelocityAfterSwipe.normalized * this.MagnitudePriorToSwipe * this.SpeedMultiplier, 
				             (this.elapsedTime / this.swipeEffectTime));

			if (this.elapsedTime >= this.swipeEffectTime)
				this.ChangeState(SheepState.IDLE_MOVING);
			break;

		case SheepState.DEAD:
			break;



		case SheepState.SCARED:
			this.elapsedTime += Time.deltaTime;
			// Scared sheep recompute steering on every call, without the 10-call skip.
			this.CalculateFlockingMove();

			if (this.elapsedTime >= this.scaredEffectTime)
				this.ChangeState(SheepState.IDLE_MOVING);

			break;

		case SheepState.SQUASHED:
			break;

		default:
			break;
		}

	}

	public void Move()
	{
		//Rotate
		if(this.rigidbody.velocity.sqrMagnitude != 0)
		{
			float step = 2;

			// Turns at most 2 degrees per call toward the direction of travel; skipped when
			// standing still, since LookRotation needs a non-zero vector.
			this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, 
			                                                   Quaternion.LookRotation(this.rigidbody.velocity), 
			                                                   step);
		}

		//Move
		if(this.State != SheepState.IDLE_MOVING && this.State != SheepState.SCARED)
			return;

		// Drops any sideways part of the velocity, keeping only the component along NewVelocity,
		// which may point backwards.
		this.rigidbody.velocity = Vector3.Project(this.rigidbody.velocity, this.NewVelocity);

		// Caps speed at CurrentSpeed times SpeedMultiplier; below that cap, a fixed-size force
		// toward NewVelocity speeds the sheep up over later steps.
		if(this.rigidbody.velocity.magnitude > this.CurrentSpeed * this.SpeedMultiplier)
		{
			this.rigidbody.velocity = this.rigidbody.velocity.normalized * this.CurrentSpeed * this.SpeedMultiplier;
		}
		else if(this.rigidbody.velocity.magnitude < this.CurrentSpeed * this.SpeedMultiplier)
		{
			this.rigidbody.AddForce(this.NewVelocity.normalized * this.speedProperties.accelerationMagnitude);
		}
	}

	public void SetAnimationState(AnimationStates.Sheep state)
	{
		if(this.LockAnimationState)
			return;
		// The Animator's State integer receives the enum's numeric value.
		this.animator.SetInteger("State", (int)state);
	}

	public void ShowNegativeFeedback() {
		this.minusSheepFeedback.Show();
		this.minusSheepFeedback.Hide();
	}

	public void ShowPositiveFeedback() {
		this.plusSheepFeedback.Show();
	}

	//Shows some weird Exclamation mark on top of the sheep
	public void EnterDangerZone() {
		this.exclamationSheepFeedback.Show();
	}

	//reset back to "normal" state
	public void ExitDangerZone() {
		// Forcing IDLE_MOVING still goes through ChangeState's exit rules, so a dead sheep stays
		// dead.
		this.ChangeState(SheepState.IDLE_MOVING);
		this.exclamationSheepFeedback.Hide();
	}

	//Hides the "eat flower" circle and all feedback markers above the sheep
	public void DisableAllFeedback()
	{
		transform.FindChild("ConsumableEatCircle").gameObject.SetActive(false);
		this.feedbackExclamationMarkGameObject.SetActive(false);
		this.feedbackMinusGameObject.SetActive(false);
		this.feedbackPlusGameObject.SetActive(false);
	}

	public void AddForce(Vector3 force)
	{
		// The force scales with SpeedMultiplier, as swipe velocity does.
		this.rigidbody.AddForce(force * this.SpeedMultiplier);
	}

	#region PRIVATE_METHODS

	//uses flocking and other algorithms depending on the current state to determine the sheep's movement direction
	private void CalculateFlockingMove()
	{
		Vector3 sheepScreenPosition = Camera.main.WorldToScreenPoint(this.transform.position);

		// Between the two pixel bounds, speed depends on height on screen; outside them,
		// CurrentSpeed keeps its last value.
		if(this.speedProperties.screenAreaLowerBound < sheepScreenPosition.y && sheepScreenPosition.y < this.speedProperties.screenAreaUpperBound)
		{     
			// Example with bounds 270 and 810 px, modifiers 0.5 to 1.5 and the sheep at y 405:
			// (405 - 270) / 540 = 0.25, inverted to 0.75, then mapped to 0.5 + 1.0 * 0.75 = 1.25,
			// so sheep lower on screen move faster.
			float speedModifier = (sheepScreenPosition.y - this.speedProperties.screenAreaLowerBound) / (this.speedProperties.screenAreaUpperBound - this.speedProperties.screenAreaLowerBound);
			speedModifier = 1 - speedModifier;
			speedModifier = ((this.speedProperties.speedModifierUpperbound - this.speedProperties.speedModifierLowerBound) * speedModifier) + this.speedProperties.speedModifierLowerBound;
			this.CurrentSpeed = this.speedProperties.baseSpeed * speedModifier;
		}

		// Weighted sum of steering terms: flocking, current heading and, when present, the fold
		// direction and the cyclops escape.
		Vector3 flocking = PersistentSingleton<FlockingService>.Instance.GetFlockingVector(this);

		this.NewVelocity = flocking * this.idleMovingWeights.flocking;
		// With zero velocity, normalized gives zero, so a sheep standing still gets no heading
		// term.
		this.NewVelocity += this.rigidbody.velocity.normalized * this.idleMovingWeights.currentVelocity;

		if(SceneSingleton<GoalSegment>.Instance != null)
		{
			Vector3 goalDir = SceneSingleton<GoalSegment>.Instance.FoldLocation - this.transform.position;
			goalDir.Normalize();

			this.NewVelocity += goalDir * this.idleMovingWeights.headTowardsFold;
		}
		
		if(this.cyclopsToAvoid != null) {
			Vector3 cyclopsPoint = (transform.position - cyclopsToAvoid.transform.position);
			var magnitudeToPoint = cyclopsPoint.magnitude;
			if(magnitudeToPoint < this.idleMovingRadiusses.cyclopsRadius) {
				// The push grows as the sheep gets closer: radius 5 and distance 2 give 3 times
				// runFromCyclops, pointing away from the cyclops.
				this.NewVelocity += (cyclopsPoint / magnitudeToPoint) * (this.idleMovingRadiusses.cyclopsRadius - magnitudeToPoint) * this.idleMovingWeights.runFromCyclops;
			}
		}


		// Only the direction of the sum survives; the weights set the mix, not the length.
		this.NewVelocity = this.NewVelocity.normalized;
		this.NewVelocity *= Time.deltaTime * this.CurrentSpeed;
	}

	private void StopGlow() {
		// The _RimColor alpha switches the wool glow: 0 here on leaving EATING, 1 in Glow on
		// entering it.
		Color glow = wool.renderer.material.GetColor("_RimColor");
		glow.a = 0;
		wool.renderer.material.SetColor("_RimColor", glow);
	}

	private void Glow() {
		Color glow = wool.renderer.material.GetColor("_RimColor");
		glow.a = 1;
		wool.renderer.material.SetColor("_RimColor", glow);
	}

	private void EncounteredGoal()
	{
		// Fires the goal event only once until OnTriggerExit clears ReachedGoal.
		if(!this.ReachedGoal)
		{
			this.ReachedGoal = true;
			LevelEvents.FireOnSheepReachesGoal(this.gameObject);
		}
	}

	//a tiny random delay for the animations to break up the parallelity
	private IEnumerator RandomAnimationStart()
	{
		animator.enabled = false;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 1.0f));
		animator.enabled = true;
	}

	#endregion

	#region COLLISION_HANDLING
	private void OnTriggerEnter(Collider c)
	{
		string tag = c.tag;

		// Goal and Pillar are tested independently of each other.
		if (tag.Equals("Goal"))
		{
			EncounteredGoal();
		}

		if(tag.Equals("Pillar")) {
			// The trigger's parent object must carry an UpperPillar component; the reference is
			// kept so OnDestroy can unsubscribe.
			this.ChangeState(Sheep.SheepState.SQUASHED);
			//Pillar life cycle is tighly tied to current animation
			//yikes - assuming a lot about hierarchies and members <.<
			this.suppressingPillar = c.gameObject.transform.parent.GetComponent<UpperPillar>();
			// The sheep returns from SQUASHED when the pillar is destroyed, told once.
			this.suppressingPillar.OnPillarDestruction -= this.HandlePillarDestruction;
			this.suppressingPillar.OnPillarDestruction += this.HandlePillarDestruction;
		}
	}

	private void OnTriggerExit(Collider c) {
		//Whenever the sheep exits a goal, fire one shot
		if(c.CompareTag("Goal") && this.ReachedGoal)
		{
			this.ReachedGoal = false;
			LevelEvents.FireOnSheepExitsGoal(this.gameObject);
		}
	}

	//Handles the impact the sheep has when it is hit by another moving sheep
	void OnCollisionEnter(Collision c)
	{
		// Hits from sheep, grass, flowers, wind or pillars never stun; any other collider does
		// when the relative speed along the first contact normal exceeds collisionThreshold.
		string tag = c.collider.tag;
		if( !tag.Equals("Sheep") && !tag.Equals("Grass") && !tag.Equals("Flower") && !tag.Equals("Wind") && !tag.Equals("Pillar"))
			if(Vector3.Project(c.relativeVelocity, c.contacts[0].normal).magnitude > this.holdStateProperties.collisionThreshold)
			{
				this.ChangeState(SheepState.HOLD);
			}
	}

	private void HandlePillarDestruction()
	{
		// The tag tells the two shapes apart: ROLLING sets it to Ball, so a fat sheep goes back to
		// rolling and a normal one to IDLE_MOVING.
		if(this.tag == "Sheep") {
			this.ChangeState(SheepState.IDLE_MOVING);
		} else if (this.tag == "Ball") {
			this.ChangeState(SheepState.ROLLING);
		}
	}

	private void OnConsumableUse(float speedChange, float changeDuration) {
		// The circle's lifetime matches the effect duration; any circle still shown is cleared
		// first, so only one is visible.
		this.circleParticle.startLifetime = changeDuration;
		if(this.circleParticle.particleCount > 0) {
			this.circleParticle.SetParticles(new ParticleSystem.Particle[]{}, 0);
		}
		
		this.circleParticle.Emit(1);
		this.isEatSpeedActive = true;
	}

	private void OnResetFlowerTimer() {
		this.isEatSpeedActive = false;
	}

	private void OnDestroy() {
		// Static events hold references to this sheep, so they are removed here along with the
		// pillar subscription.
		LevelEvents.OnFlowerSpeedChange -= this.OnConsumableUse;
		LevelEvents.OnResetFlowerTimer -= this.OnResetFlowerTimer;
		if(this.suppressingPillar != null)
			this.suppressingPillar.OnPillarDestruction -= this.HandlePillarDestruction;
	}
	#endregion
}
