/*
 * Tests the cyclops and the zones around it. A cyclops is assembled in code, with private parts
 * set by reflection, and a trigger zone is set up separately. The tests check that sheep in the
 * zone are scared, that those falling behind are killed and that the cyclops advances and
 * retreats. They also check that a grab only kills a sheep while the Grab animation plays, that
 * the cyclops rages at level end, and that the intro cutscene hands over to the real cyclops.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class CyclopsTests : GameTest
{
	/// <summary>The cyclops as a scene holds it: model, trail, hands, a body to touch, speed 1 per second.</summary>
	static Cyclops AddCyclops()
	{
		var cyclops = Scenes.Add<Animator>("Cyclops").gameObject.AddComponent<Cyclops>();
		// A 4 by 4 by 2 body, so a sheep placed at the cyclops's position touches it.
		cyclops.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 2);
		cyclops.positionOffsetIncreasePerSecond = 1;
		cyclops.cyclopsInDangerzoneThreshold = 3;
		cyclops.cyclopsNearTempleThreshold = 5;
		cyclops.trailCyclopsHand = Scenes.Add<TrailRenderer>("Trail", cyclops.transform);
		foreach (var part in new[] { "modelGeo", "leftHand", "rightHandPalm" })
		{
			var t = Scenes.Add<SkinnedMeshRenderer>(part, cyclops.transform).transform;
			// The field names must match the private fields of Cyclops: if a field is missing,
			// GetField gives null and SetValue throws a NullReferenceException.
			typeof(Cyclops).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cyclops, t);
		}
		return cyclops;
	}

	static DangerZone AddZone()
	{
		var zone = Scenes.Add<DangerZone>("DangerZone");
		var trigger = zone.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// A trigger 20 wide and 6 deep in z, so sheep at z 0 are inside it and sheep at z -5 or 5
		// are outside.
		trigger.size = new Vector3(20, 2, 6);
		return zone;
	}

	static float Offset(Cyclops cyclops)
	{
		// Measures the cyclops from the screen's middle bottom point, so the value changes only
		// when the cyclops itself advances or retreats.
		return cyclops.transform.position.z - ProgressPoint.Instance.GetScreenMiddleBottom().z;
	}

	[Fact]
	public void ZoneScaresSheepKillsThoseFallingBehindAndMovesTheCyclops()
	{
		OpenLevel(sheep: 2);
		var cyclops = AddCyclops();
		AddZone();
		Host.Frame();
		float rest = Offset(cyclops);
		Sheep a = AllSheep[0], b = AllSheep[1];

		a.transform.position = new Vector3(-2, 0, 0);
		b.transform.position = new Vector3(2, 0, 0);
		Host.Frames(2);
		Assert.Equal(Sheep.SheepState.SCARED, b.State);
		Assert.True(b.feedbackExclamationMarkGameObject.activeSelf);
		Assert.Equal(Cyclops.CyclopsState.ADVANCING, cyclops.currentCyclopsState);
		Seconds(1);
		// With positionOffsetIncreasePerSecond at 1, one second of advancing adds about 1 to the
		// offset.
		Assert.InRange(Offset(cyclops) - rest, 0.9f, 1.1f);

		a.transform.position = new Vector3(-2, 0, -5);
		Host.Frames(2);
		Assert.Equal(Sheep.SheepState.DEAD, a.State);
		Assert.False(a.gameObject.activeSelf);
		// While the other sheep is still in the zone, the cyclops does not retreat.
		Assert.NotEqual(Cyclops.CyclopsState.RETREATING, cyclops.currentCyclopsState);

		b.transform.position = new Vector3(2, 0, 5);
		Host.Frames(2);
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, b.State);
		Assert.False(b.feedbackExclamationMarkGameObject.activeSelf);
		Assert.Equal(Cyclops.CyclopsState.RETREATING, cyclops.currentCyclopsState);
		Seconds(3);
		Assert.Equal(Cyclops.CyclopsState.RUNNING, cyclops.currentCyclopsState);
		// After retreating, the cyclops runs at its resting offset again, compared to one decimal
		// place.
		Assert.Equal(rest, Offset(cyclops), 1);
	}

	[Fact]
	public void CyclopsGrabsASheepInTheDeathZoneOnlyDuringGrabAndRagesAtLevelEnd()
	{
		OpenLevel(sheep: 2);
		var cyclops = AddCyclops();
		Host.Frame();
		var animator = cyclops.GetComponent<Animator>();
		Sheep a = AllSheep[0], b = AllSheep[1];
		a.transform.position = cyclops.transform.position;
		Host.Frames(2);
		// A sheep touching the body is left alone while no death zone has been entered.
		Assert.Equal(Sheep.SheepState.GRASSING, a.State);

		var deathZone = Scenes.Add<DeathZone>("DeathZone", cyclops.transform);
		deathZone.transform.position = cyclops.transform.position + new Vector3(0, 0, 3);
		deathZone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Host.Frame();
		a.transform.position = deathZone.transform.position;
		Host.Frames(2);
		// A sheep in the death zone lights the hand trail and starts the right-hand grab.
		Assert.True(cyclops.trailCyclopsHand.enabled && animator.GetBool("GrabRight"));
		animator.Play("Grab");
		a.transform.position = cyclops.transform.position;
		Host.Frames(2);
		// Only now that Grab is playing does touching the body kill the sheep and put it into the
		// right palm.
		Assert.Equal(Sheep.SheepState.DEAD, a.State);
		Assert.NotNull(a.transform.parent);
		Assert.Equal("rightHandPalm", a.transform.parent.name);

		cyclops.gameObject.SendMessage("OnGrabEnd");
		Assert.True(animator.GetBool("GrabSucceed"));
		Assert.False(cyclops.trailCyclopsHand.enabled);
		b.transform.position = GoalSegment.Instance.FoldLocation;
		Host.Frames(2);
		Assert.False(a.gameObject.activeSelf);
		// A sheep reaching the fold ends the level and sends the cyclops walking to rage.
		Assert.Equal(Cyclops.CyclopsState.WALKINGTORAGE, cyclops.currentCyclopsState);
		Seconds(5);
		Assert.Equal(Cyclops.CyclopsState.RAGING, cyclops.currentCyclopsState);
		Assert.True(animator.GetBool("Enraged"));
		float z = cyclops.transform.position.z;
		Seconds(1);
		// While raging, the cyclops no longer moves in z.
		Assert.Equal(z, cyclops.transform.position.z);
	}

	[Fact]
	public void IntroCutSceneZoomsInAndHandsOverToTheRealCyclops()
	{
		OpenLevel();
		var cyclops = AddCyclops();
		var zone = AddZone();
		var intro = Scenes.Add<CyclopsIntroCutScene>("CyclopsIntro");
		intro.realCyclops = cyclops;
		intro.motherUI = new GameObject("UI").transform;
		Host.Frame();
		var camera = Camera.main.GetComponent<CameraMovement>();
		// Before the cutscene the camera is lowered to 13, the point is stopped and the real
		// cyclops is hidden.
		Assert.Equal(13, camera.cameraHeight);
		Assert.Equal(0, ProgressPoint.Instance.progressPointSpeed);
		Assert.False(cyclops.gameObject.activeSelf);

		intro.gameObject.SendMessage("BeginCutscene");
		Assert.False(zone.gameObject.activeSelf || intro.motherUI.gameObject.activeSelf);
		intro.StartMovingSheep();
		Seconds(1.1f);
		Assert.All(AllSheep, s => Assert.Equal(Sheep.SheepState.SCARED, s.State));
		intro.StartLevel();
		Seconds(0.25f);
		Assert.InRange(camera.cameraHeight, 15, 18);
		// Partway through, the height is between 15 and 18, and the point speed is between 1.3 and
		// 1.7, above its final value of 1.
		Assert.InRange(ProgressPoint.Instance.progressPointSpeed, 1.3f, 1.7f);
		Seconds(0.5f);
		Assert.Equal(20, camera.cameraHeight);
		Assert.Equal(1, ProgressPoint.Instance.progressPointSpeed);
		Assert.True(intro.motherUI.gameObject.activeSelf);

		intro.gameObject.SendMessage("EndCutscene");
		Host.Frame();
		Assert.All(AllSheep, s => Assert.Equal(Sheep.SheepState.IDLE_MOVING, s.State));
		Assert.True(zone.gameObject.activeSelf && cyclops.gameObject.activeSelf);
		// After EndCutscene the intro object compares equal to null, as a destroyed object does.
		Assert.True(intro == null);
	}
}
