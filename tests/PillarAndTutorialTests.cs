/*
 * Covers the falling pillar and the tutorial pieces of Levels 02 and 03. AddPillar assembles a
 * pillar from its parts: a trigger at Spot that a sheep or ball sets off, an Animator whose Fall
 * flag marks the fall, and a lethal trigger under the upper part that squashes whatever stands at
 * Spot once EnableLethalCollider runs. Strike fires Zeus's power at a world point, which breaks
 * the fallen upper part or the tutorial wall. The tutorial tests step time with Seconds and read
 * the finger Animator's flags to see when each hint shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PillarAndTutorialTests : GameTest
{
	static readonly Vector3 Spot = new Vector3(4, 0, 4);

	/// <summary>A level with one sheep and Zeus's power at tier 1 (cooldowns 10, 6, 3 s).</summary>
	static ZeusPower OpenWithZeus(string level)
	{
		// Replaces the power list so that Zeus at tier 1 is the only power owned when the level
		// loads.
		IOManager.PlayerStatistics.GodPowers = new List<GodPower> { new GodPower(God.Zeus, 1) };
		OpenLevel(level, 1);
		return ZeusPower.Instance;
	}

	static void Strike(Vector3 world)
	{
		ZeusPower.Instance.Activate();
		Input.touches = new[] { new Touch { position = Camera.main.WorldToScreenPoint(world), phase = TouchPhase.Began } };
		// Waits 24 frames after the touch for the lightning to land.
		Seconds(0.4f);
	}

	/// <summary>A pillar at Spot whose upper part stands at z 8 and falls onto Spot.</summary>
	static FallingPillar AddPillar()
	{
		var pillar = Scenes.Add<Animator>("FallingPillar").gameObject;
		pillar.transform.position = Spot;
		pillar.AddComponent<AudioSource>();
		var trigger = pillar.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// A 2 by 2 by 2 trigger around Spot, so a sheep placed at Spot is inside it.
		trigger.size = new Vector3(2, 2, 2);
		var falling = pillar.AddComponent<FallingPillar>();
		falling.pillarfall = Scenes.Clip(1);
		falling.fallingPillarImpactParticles = Scenes.Add<ParticleSystem>("Impact", pillar.transform).gameObject;
		falling.fallingPillarShakeParticles = Scenes.Add<ParticleSystem>("Shake", pillar.transform).gameObject;
		falling.fallingPillarImpactParticles.SetActive(false);
		falling.fallingPillarShakeParticles.SetActive(false);
		Scenes.Add<LowerPillar>("LowerPillar", pillar.transform);
		var upper = Scenes.Add<UpperPillar>("UpperPillar", pillar.transform);
		// The upper part stands at (4,1,8), away from Spot, so lightning aimed at z 8 hits it,
		// while its lethal child sits back at Spot.
		upper.transform.position = new Vector3(4, 1, 8);
		upper.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		var lethal = Scenes.Add<BoxCollider>("Lethal", upper.transform);
		lethal.tag = Tags.PILLAR;
		lethal.isTrigger = true;
		lethal.transform.position = Spot;
		falling.lethalCollider = lethal.gameObject;
		return falling;
	}

	[Fact]
	public void SheepWalkingInToppleThePillarWhichSquashesItUntilLightningBreaksThePillar()
	{
		OpenWithZeus("Level02");
		var pillar = AddPillar();
		// With a fixed one-second delay, the pillar has not fallen at 0.9 s but has by 1.1 s.
		pillar.minRandomDelay = pillar.maxRandomDelay = 1;
		var animator = pillar.GetComponent<Animator>();
		var sheep = AllSheep[0];
		Host.Frame();
		// The lethal trigger stays off until the fall enables it.
		Assert.False(pillar.lethalCollider.activeSelf);
		sheep.transform.position = Spot;
		Seconds(0.9f);
		Assert.False(pillar.IsStanding || animator.GetBool("Fall"));
		Seconds(0.2f);
		Assert.True(animator.GetBool("Fall") && pillar.audio.isPlaying && pillar.fallingPillarImpactParticles.activeSelf);

		// Turns on the lethal trigger at Spot, squashing the sheep standing there.
		pillar.gameObject.SendMessage("EnableLethalCollider");
		Host.Frames(2);
		Assert.Equal(Sheep.SheepState.SQUASHED, sheep.State);
		// Three seconds later the sheep is still squashed; only breaking the upper part frees it.
		Seconds(3);
		Assert.Equal(Sheep.SheepState.SQUASHED, sheep.State);
		// Aimed at the upper part's z of 8, not at Spot.
		Strike(new Vector3(4, 0, 8));
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, sheep.State);
		Assert.Null(pillar.GetComponentInChildren<UpperPillar>());
		Assert.False(pillar.fallingPillarImpactParticles.activeSelf || pillar.fallingPillarShakeParticles.activeSelf);
	}

	[Fact]
	public void OnlySheepAndBallsToppleThePillarOnceAndASquashedBallRollsOnAfter()
	{
		OpenLevel(sheep: 2);
		var pillar = AddPillar();
		// Only the upper bound of the delay is set here, to zero.
		pillar.maxRandomDelay = 0;
		Sheep ball = AllSheep[0], sheep = AllSheep[1];
		var gust = Scenes.Add<SphereCollider>("Gust");
		gust.tag = Tags.WIND;
		gust.gameObject.AddComponent<Rigidbody>();
		gust.transform.position = Spot;
		// A wind-tagged body at Spot for three frames must not topple the pillar.
		Host.Frames(3);
		Assert.True(pillar.IsStanding);

		ball.ChangeState(Sheep.SheepState.ROLLING);
		ball.transform.position = Spot;
		Host.Frames(3);
		Assert.False(pillar.IsStanding);
		pillar.EnableLethalCollider();
		Host.Frames(2);
		Assert.Equal(Sheep.SheepState.SQUASHED, ball.State);
		// The pillar falls once: a sheep walking in two seconds later does not start its sound
		// again.
		Seconds(2);
		sheep.transform.position = Spot;
		Host.Frames(3);
		Assert.False(pillar.audio.isPlaying);
		// Destroying the upper part frees the squashed ball, which goes back to rolling.
		pillar.GetComponentInChildren<UpperPillar>().Destroy(1);
		Assert.Equal(Sheep.SheepState.ROLLING, ball.State);
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, sheep.State);
	}

	[Fact]
	public void FingerShowsTheSwipeHintAfterTheWaitUntilInputOrTheTutorialFlowerIsEaten()
	{
		OpenLevel(sheep: 1);
		var finger = Scenes.Add<Animator>("TutorialFinger");
		finger.gameObject.AddComponent<TutorialFinger>();
		var flower = Object.FindObjectOfType<Flower>();
		flower.gameObject.AddComponent<TutorialFlowerDestruction>();
		var camera = Camera.main.GetComponent<CameraMovement>();
		// Turned off here so the test can see the tutorial flower's removal turn camera following
		// back on.
		camera.shouldFollowSheep = false;
		// The hint first shows about three seconds in: off at 2.9 s, on by 3.1 s.
		Seconds(2.9f);
		Assert.False(finger.GetBool("SwipeTutorial"));
		Seconds(0.2f);
		Assert.True(finger.GetBool("SwipeTutorial"));
		// Any input hides the hint and starts a wait of about ten seconds before it shows again.
		Input.anyKey = true;
		Host.Frame();
		Assert.False(finger.GetBool("SwipeTutorial"));
		Seconds(9.9f);
		Assert.False(finger.GetBool("SwipeTutorial"));
		Seconds(0.2f);
		Assert.True(finger.GetBool("SwipeTutorial"));

		AllSheep[0].transform.position = flower.transform.position;
		// Once the sheep has eaten the tutorial flower, the hint stops for good and is still off
		// eleven seconds later.
		Seconds(3);
		Assert.True(flower == null);
		Assert.True(camera.shouldFollowSheep);
		Seconds(11);
		Assert.False(finger.GetBool("SwipeTutorial"));
	}

	[Fact]
	public void OnLevel03TheFingerShowsTheGodPowerHintOnlyWhileTheProgressPointStands()
	{
		OpenLevel(LevelNames.LEVEL_03, 1);
		var finger = Scenes.Add<Animator>("TutorialFinger");
		finger.gameObject.AddComponent<TutorialFinger>();
		Seconds(3.1f);
		// On Level03 the hint shown after about three seconds is the god-power one, not the swipe.
		Assert.True(finger.GetBool("GodpowerTutorial"));
		Assert.False(finger.GetBool("SwipeTutorial"));
		Input.anyKey = true;
		Host.Frame();
		// With the progress point moving, neither hint comes back after the ten-second wait.
		ProgressPoint.Instance.IsMoving = true;
		Seconds(10.1f);
		Assert.False(finger.GetBool("GodpowerTutorial") || finger.GetBool("SwipeTutorial"));
	}

	[Fact]
	public void FingerAnimationHidesTheFingerAfterItsReruns()
	{
		var finger = Scenes.Add<TutorialFingerAnimationScript>("TutorialFinger");
		// Two reruns are allowed: the finger is still shown after the first and hidden after the
		// second.
		finger.RerunAmount = 2;
		finger.gameObject.SendMessage("RerunAnimation");
		Assert.True(finger.gameObject.activeSelf);
		finger.gameObject.SendMessage("RerunAnimation");
		Assert.False(finger.gameObject.activeSelf);
	}

	[Fact]
	public void EatFlowerTutorialShowsItsLocalizedLines()
	{
		var tutorial = Scenes.Add<TutorialEatFlower>("EatFlowerTutorial");
		tutorial.lineOneText = Scenes.Add<TextMesh>("Line1", tutorial.transform);
		tutorial.lineTwoText = Scenes.Add<TextMesh>("Line2", tutorial.transform);
		Host.Frame();
		// The localized English lines are in place after one frame.
		Assert.Equal("Guide a sheep to the flower.", tutorial.lineOneText.text);
		Assert.Equal("Eating flowers makes its wool grow.", tutorial.lineTwoText.text);
	}

	[Fact]
	public void LightningOnTheTutorialWallStartsTheLevelAndBringsTheCyclops()
	{
		var zeus = OpenWithZeus(LevelNames.LEVEL_03);
		var zone = Scenes.Add<DangerZone>("DangerZone").gameObject;
		var wall = Scenes.Add<TutorialWallDestruction>("Wall");
		wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 2, 1);
		wall.transform.position = new Vector3(0, 1, 10);
		wall.cyclopsPrefab = Host.NewPrefab("Cyclops");
		Host.Frame();
		// The danger zone stays inactive until the wall falls.
		Assert.False(zone.activeSelf);
		// Before the strike the cooldown reads 3 s. The strike starts it, and 0.4 s have passed,
		// so 2.5 to 3 s remain; afterwards the cooldown reads 10 s.
		Assert.Equal(3, zeus.GetCooldownTime());

		Strike(new Vector3(0, 0, 10));
		Assert.True(wall == null);
		Assert.InRange(zeus.timeUntilReady, 2.5f, 3);
		Assert.Equal(10, zeus.GetCooldownTime());
		Assert.True(zone.activeSelf && ProgressPoint.Instance.IsMoving);
		// The wall spawns its cyclops prefab as a clone.
		Assert.NotNull(GameObject.Find("Cyclops(Clone)"));
	}
}
