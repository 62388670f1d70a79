/*
 * Drives sheep in Level02 with simulated swipes and touches, and checks spawning, grazing, the
 * wind gust a finger raises, and how moving sheep steer, speed up and stop on obstacles. There are
 * two input paths: SwipeOver hands a whole gesture to Program.Swipe, while Finger sets one Input
 * touch and runs a frame so the game reads it. Results are read from each sheep's State, position
 * and velocity, and from the Wind object the gesture creates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HerdTests : GameTest
{
	/// <summary>A finger drags over the sheep along the direction, from one unit behind it to three ahead.</summary>
	static void SwipeOver(Sheep sheep, Vector3 direction)
	{
		// Example: a sheep at (2,0,2) swiped with direction (1,0,0) gets a drag from (1,0,2) to
		// (5,0,2).
		var at = sheep.transform.position;
		Program.Swipe(at - direction, at + direction * 3);
	}

	[Fact]
	public void SheepSpawnAtTheirStartSettingsAndGrazeUntilMoved()
	{
		OpenLevel(sheep: 3);
		Seconds(2);

		var settings = SheepManager.Instance.sheepStartSettings.Take(3).Select(s => s.position);
		// Both sides are sorted by x, so spawn order does not matter, only that the three sheep
		// sit on the first three start positions.
		Assert.Equal(settings.OrderBy(p => p.x), AllSheep.Select(s => s.transform.position).OrderBy(p => p.x));
		Assert.All(AllSheep, s => Assert.Equal(Sheep.SheepState.GRASSING, s.State));
		Assert.Equal(2, SheepManager.Instance.GetBehindmostSheepZ());
		Assert.Empty(Errors);
	}

	[Fact]
	public void MissingStartSettingsSpawnAtTheOriginWithAnErrorAndDeadSheepLeaveTheRear()
	{
		OpenLevel(sheep: 7);

		// Strays are sheep with no start setting, left at the origin; the test expects two of the
		// seven, each logging one error.
		var strays = AllSheep.Where(s => s.transform.position == Vector3.zero).ToArray();
		Assert.Equal(7, AllSheep.Length);
		Assert.Equal(2, strays.Length);
		Assert.Equal(2, Errors.Length);
		// The strays at z 0 are the rearmost while alive; once dead they stop counting, and the
		// rearmost z returns to 2.
		Assert.Equal(0, SheepManager.Instance.GetBehindmostSheepZ());

		foreach (var sheep in strays)
			sheep.ChangeState(Sheep.SheepState.DEAD);
		Assert.Equal(2, SheepManager.Instance.GetBehindmostSheepZ());
	}

	[Fact]
	public void ASwipePushesAGrazingSheepWithSound()
	{
		OpenLevel(sheep: 1);
		var sheep = AllSheep[0];
		var start = sheep.transform.position;

		// -Vector3.left is (1,0,0), so this swipes to the right, and after a second the sheep is
		// expected more than half a unit to the right of its start.
		SwipeOver(sheep, -Vector3.left);

		Assert.Equal(Sheep.SheepState.SWIPED, sheep.State);
		var wind = Object.FindObjectOfType<Wind>();
		// Wind can carry several AudioSources; at least one must be playing the foreground clip.
		Assert.Contains(wind.GetComponents(typeof(AudioSource)).Cast<AudioSource>(), a => a.clip == wind.soundClips.foregroundWind && a.isPlaying);
		Seconds(1);
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, sheep.State);
		Assert.True(sheep.transform.position.x > start.x + 0.5f);
	}

	static void Finger(TouchPhase phase, Vector3 over, bool overUI = false)
	{
		// A single touch with finger id 0 at the screen point of the world position; pointerOverUI
		// says whether that finger is over a UI element.
		Input.touches = new[] { new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(over), phase = phase } };
		UnityEngine.EventSystems.EventSystem.current.pointerOverUI = overUI;
		Host.Frame();
	}

	[Fact]
	public void OffTheTerrainAFingerMovesNoGustAndOverAButtonItStillEndsIt()
	{
		OpenLevel(sheep: 1);
		// x 40 lies off the terrain, while (5,0,5) is on the field.
		Vector3 field = new Vector3(5, 0, 5), offTerrain = new Vector3(40, 0, 5);
		Finger(TouchPhase.Began, offTerrain);
		// A touch that begins off the terrain raises no gust.
		Assert.Null(Object.FindObjectOfType<Wind>());
		Finger(TouchPhase.Ended, offTerrain);

		Finger(TouchPhase.Began, field);
		var gust = Object.FindObjectOfType<Wind>();
		var at = gust.transform.position;
		Finger(TouchPhase.Moved, offTerrain);
		// A gust started on the field stays put while the finger moves off the terrain.
		Assert.Equal(at, gust.transform.position);

		Finger(TouchPhase.Ended, field, overUI: true);
		// Lifting the finger over UI still ends the gust's touch.
		Assert.False(gust.IsFingerTouching);
	}

	[Fact]
	public void AFadedGustIsReusedByTheNextSwipe()
	{
		OpenLevel(sheep: 1);
		SwipeOver(AllSheep[0], Vector3.forward);
		var gust = Object.FindObjectOfType<Wind>();
		Seconds(2);
		// The faded gust is deactivated but kept, and the same object turning active again shows
		// that the next swipe reuses it instead of spawning another.
		Assert.False(gust.gameObject.activeSelf);

		SwipeOver(AllSheep[0], Vector3.forward);
		Assert.True(gust.gameObject.activeSelf);
	}

	[Fact]
	public void ASwipeShakesLeavesOffFoliage()
	{
		OpenLevel(sheep: 1);
		var foliage = Scenes.Add<BoxCollider>("Bush");
		foliage.gameObject.layer = LayerMask.NameToLayer("Foliage");
		foliage.transform.position = new Vector3(5, 0.5f, 5);
		// Leaves is a prefab made here; its clone appearing at the bush's position shows that the
		// swipe across (5,0,5) reached the Foliage layer.
		Scenes.Add<WindFeedbackSpawner>("WindFeedback").leaves = Host.NewPrefab("Leaves");

		Program.Swipe(new Vector3(5, 0, 5), new Vector3(5, 0, 8));

		var leaves = GameObject.Find("Leaves(Clone)");
		Assert.NotNull(leaves);
		Assert.Equal(foliage.transform.position, leaves.transform.position);
	}

	[Fact]
	public void ASwipeRollsABallButLeavesASquashedSheep()
	{
		OpenLevel(sheep: 2);
		Sheep ball = AllSheep[0], squashed = AllSheep[1];
		ball.ChangeState(Sheep.SheepState.ROLLING);
		squashed.ChangeState(Sheep.SheepState.SQUASHED);

		SwipeOver(ball, -Vector3.left);
		SwipeOver(squashed, -Vector3.left);

		// The swipe to the right gives the rolling ball a rightward velocity, while the squashed
		// sheep keeps its state.
		Assert.True(ball.rigidbody.velocity.x > 0);
		Assert.Equal(Sheep.SheepState.SQUASHED, squashed.State);
	}

	[Fact]
	public void MovingSheepHeadForTheFold()
	{
		OpenLevel(sheep: 1);
		var sheep = AllSheep[0];

		SwipeOver(sheep, Vector3.left);
		// Up to 1200 frames, twenty seconds; the leftward swipe only starts the sheep moving, and
		// its way to the fold is its own.
		Host.RunUntil(() => sheep.ReachedGoal, 60 * 20);

		Assert.True(sheep.ReachedGoal);
	}

	[Fact]
	public void SheepRunFasterLowOnTheScreen()
	{
		OpenLevel(sheep: 2);
		Sheep low = AllSheep[0], high = AllSheep[1];
		// Twelve units further along z puts the second sheep higher on the screen; the speeds are
		// compared right after the state change, with no frame between.
		high.transform.position += new Vector3(0, 0, 12);

		low.ChangeState(Sheep.SheepState.IDLE_MOVING);
		high.ChangeState(Sheep.SheepState.IDLE_MOVING);

		Assert.True(low.CurrentSpeed > high.CurrentSpeed);
	}

	[Fact]
	public void MovingSheepRunFromTheCyclops()
	{
		// Loads by hand with one frame instead of OpenLevel's two, adds the disabled cyclops, then
		// runs the second frame.
		PlayerPrefs.SetInt(PlayerPrefsKeys.SHEEP_COUNT, 1);
		Application.LoadLevel("Level02");
		Host.Frame();
		// Only there to be avoided: its own moves are not part of flocking, so it does not start.
		var cyclops = Scenes.Add<Cyclops>("Cyclops");
		cyclops.enabled = false;
		Host.Frame();
		var sheep = AllSheep[0];
		// Placed 0.3 units ahead on z; the sheep's new velocity must point within 30 degrees of
		// straight back.
		cyclops.transform.position = sheep.transform.position + Vector3.forward * 0.3f;

		sheep.ChangeState(Sheep.SheepState.IDLE_MOVING);

		Assert.True(Vector3.Angle(sheep.NewVelocity, -Vector3.forward) < 30);
	}

	[Fact]
	public void AHardHitOnAnObstacleHoldsASheepAWhile()
	{
		OpenLevel(sheep: 1);
		var sheep = AllSheep[0];
		var wall = Scenes.Add<BoxCollider>("Wall");
		wall.tag = "Static";
		wall.size = new Vector3(4, 2, 1);
		// A wall 4 units wide, 1.5 ahead and raised by one, so a forward swipe drives the sheep
		// into it.
		wall.transform.position = sheep.transform.position + new Vector3(0, 1, 1.5f);

		SwipeOver(sheep, Vector3.forward);
		// The hit must come within 30 frames, half a second.
		Assert.True(Host.RunUntil(() => sheep.State == Sheep.SheepState.HOLD, 30));
		// The sheep is still held, with zero velocity, 90 frames later, and moving again within 60
		// more.
		Seconds(1.5f);
		Assert.Equal(Sheep.SheepState.HOLD, sheep.State);
		Assert.Equal(Vector3.zero, sheep.rigidbody.velocity);
		Seconds(1);
		Assert.Equal(Sheep.SheepState.IDLE_MOVING, sheep.State);
	}
}
