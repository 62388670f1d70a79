/*
 * Tests the progress point that the camera follows. They check its steady advance and its stop
 * near the goal, how it catches up with sheep that run ahead, which levels start standing still,
 * the fading of a camera shake, and pausing and resuming.
 */
using UnityEngine;
using Xunit;

public class CameraAndPauseTests : GameTest
{
	static ProgressPoint Point { get { return ProgressPoint.Instance; } }

	static float CameraZ { get { return Camera.main.transform.position.z; } }

	/// <summary>
	/// Swipes along +z, from one unit behind the sheep to three units ahead of it.
	/// </summary>
	static void SwipeForward(Sheep sheep)
	{
		var at = sheep.transform.position;
		Program.Swipe(at - Vector3.forward, at + Vector3.forward * 3);
	}

	[Fact]
	public void TheCameraFollowsTheAdvancingPointUntilTheGoalIsNear()
	{
		OpenLevel();
		Seconds(2);

		// After two seconds the point stands near z 2, which is about one unit per second.
		Assert.InRange(Point.LevelProgressPoint.z, 1.8f, 2.2f);
		// The camera sits 20 above the point at x 0 and shares its z.
		Assert.Equal(new Vector3(0, 20, Point.LevelProgressPoint.z), Camera.main.transform.position);

		Seconds(20);
		var stop = Point.LevelProgressPoint.z;
		Seconds(1);
		Assert.False(Point.IsMoving);
		Assert.Equal(stop, Point.LevelProgressPoint.z);
		// The point stops somewhere between z 15 and the goal's fold, and the camera stays level
		// with it.
		Assert.InRange(stop, 15, GoalSegment.Instance.FoldLocation.z);
		Assert.Equal(stop, CameraZ);
	}

	[Fact]
	public void ThePointCatchesUpWithSheepRunningAhead()
	{
		OpenLevel(sheep: 1);
		var z = Point.LevelProgressPoint.z;
		SwipeForward(AllSheep[0]);
		Seconds(4);

		// The point must pass what its own speed alone would carry it: with speed 1 that is more
		// than 5.2 units.
		Assert.True(Point.LevelProgressPoint.z - z > 4.2f * Point.progressPointSpeed + 1);
	}

	[Fact]
	public void APointStartedFarBehindTheHerdCatchesUpByTimeNotByFrame()
	{
		OpenLevel("Level03", 1);
		SwipeForward(AllSheep[0]);
		Seconds(4);
		// As the broken tutorial wall does.
		Point.IsMoving = true;
		// A single frame may move the point only 0.05 to 0.2, so the catch-up step scales with
		// frame time instead of jumping to the herd.
		Host.Frame();

		Assert.InRange(Point.LevelProgressPoint.z, 0.05f, 0.2f);
	}

	[Fact]
	public void Level01AndLevel03StartStandingStill()
	{
		foreach (var level in new[] { "Level01", "Level03" })
		{
			OpenLevel(level);
			Seconds(1);
			Assert.False(Point.IsMoving);
			Assert.Equal(0, Point.LevelProgressPoint.z);
			Assert.Equal(0, CameraZ);
		}
	}

	[Fact]
	public void ACameraShakeDiesAway()
	{
		OpenLevel();
		var camera = Camera.main.GetComponent<CameraMovement>();
		camera.shakeDistance = 1;
		Host.Frame();
		Assert.NotEqual(Point.LevelProgressPoint.z, CameraZ);

		Seconds(0.5f);
		// Half a second later the shake has run down to 0 and the camera is back in line with the
		// point.
		Assert.Equal(0, camera.shakeDistance);
		Assert.Equal(Point.LevelProgressPoint.z, CameraZ);
	}

	[Fact]
	public void PauseStopsTimeAndTheWindUntilResume()
	{
		OpenLevel(sheep: 1);
		var sheep = AllSheep[0];
		var z = Point.LevelProgressPoint.z;

		EventManager.FireOnPause();
		SwipeForward(sheep);
		Seconds(1);
		// While paused, time stops, the swipe has no effect, the point stays put and no Wind
		// object exists.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(z, Point.LevelProgressPoint.z);
		Assert.Equal(Sheep.SheepState.GRASSING, sheep.State);
		Assert.Null(Object.FindObjectOfType<Wind>());

		EventManager.FireOnResume();
		SwipeForward(sheep);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Point.LevelProgressPoint.z > z);
		Assert.Equal(Sheep.SheepState.SWIPED, sheep.State);
	}
}
