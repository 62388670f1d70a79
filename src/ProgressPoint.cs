/*
 * Moves a point forward along z that sets the level's progress. In Awake it places the main camera
 * above the start point and works out z offsets from that point to the screen's top, bottom and
 * side edge. In Update the point moves at a steady speed while IsMoving is true. It also catches
 * up, at a speed read from a curve, when the rearmost sheep gets too far ahead. Movement stops
 * once the goal segment is within the top offset. Other scripts read the point and screen edges
 * through the properties and Get methods.
 */
using UnityEngine;

public class ProgressPoint : SceneSingleton<ProgressPoint>
{
	public float progressPointSpeed = 1;
	public float startPositionZ;
	[Range(0,3)]
	public float catchUpPadding = 2f;
	public AnimationCurve catchUpSpeed;
	
	private float distanceToScreenTop;
	private float distanceToScreenBottom;
	private Vector3 screenEdge;
	private Vector3 screenBot;
	private Vector3 screenTop;
	private float advancementZ;
	private bool isCatchingUp;
	
	public bool IsMoving{ get; set; }
	public float DistanceToEdge { get; private set; }
	public float CenterOfCameraView{ get; private set; }
	public Vector3 LevelProgressPoint{ get; private set; }

    public override void Awake()
    {
        base.Awake();
		
		float yCoordinate = GetComponent<CameraMovement>().cameraHeight;
		
		LevelProgressPoint = new Vector3(0,0, startPositionZ);
        IsMoving = true;
		// Level01 and Level03 start with the point held still.
		if(Application.loadedLevelName == "Level01" || Application.loadedLevelName == "Level03")
		{
			IsMoving = false;
		}
		// The camera is placed once, at cameraHeight above the start point. It is not moved again
		// here.
		Camera.main.transform.position = new Vector3(LevelProgressPoint.x, yCoordinate, LevelProgressPoint.z);
		
		
		distanceToScreenTop = yCoordinate * Mathf.Tan(55*Mathf.Deg2Rad);
		
		CenterOfCameraView = Mathf.Tan(Mathf.Deg2Rad * (90 - Camera.main.transform.rotation.eulerAngles.x));
		
		//and this is the place to find out where the screen top or screen bottom is.
		float topY = Mathf.Tan( (55) * Mathf.Deg2Rad);
		float botY = Mathf.Tan( (-25) * Mathf.Deg2Rad);
		
		var screenEdgePos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, yCoordinate));
		screenEdge = LevelProgressPoint + new Vector3(screenEdgePos.x, 0, 0);
		
		// The bottom and top offsets come from the difference between fixed angles and the
		// camera's view centre, times 10, and are measured from the start point.
		screenBot = new Vector3(0,0,(botY - CenterOfCameraView)*10 + LevelProgressPoint.z);
		screenTop = new Vector3(0,0,(topY - CenterOfCameraView)*10 + LevelProgressPoint.z);
		distanceToScreenTop =  screenTop.z - LevelProgressPoint.z;
		distanceToScreenBottom = screenBot.z - LevelProgressPoint.z;
		
		DistanceToEdge = screenEdge.x;
    }
	
	
	// Update is called once per frame
	public void Update ()
	{
		if(GoalSegment.Instance != null)
		{
			// Compares against this object's transform z plus the top offset, not
			// LevelProgressPoint. Once the goal is in range, IsMoving is set to false and movement
			// stops.
			if(GoalSegment.Instance.transform.position.z <= transform.position.z + distanceToScreenTop)
			{
				IsMoving = false;
			}
		}
		
		if(IsMoving)
		{
			LevelProgressPoint += new Vector3(0,0, progressPointSpeed * Time.deltaTime);
			// How far the rearmost sheep is ahead of the padded point. For example, a sheep at 20,
			// the point at 10 and padding 2 give 8. When there are no sheep, SheepManager returns
			// 0.
			advancementZ = SheepManager.Instance.GetBehindmostSheepZ() - (LevelProgressPoint.z + catchUpPadding);
			if(GoalSegment.Instance != null)
			{
				// If we're so taht the goal is visible, stop advancing
				if(advancementZ > GoalSegment.Instance.transform.position.z - LevelProgressPoint.z - distanceToScreenTop)
				{
					// Caps the value used for the catch-up speed at the distance left before the
					// goal would show at the screen top.
					advancementZ = GoalSegment.Instance.transform.position.z - LevelProgressPoint.z - distanceToScreenTop;
				}
			}
			
			// The two checks form a band: with padding 2 and the point at 10, catch-up starts
			// above 12 and stops below 8. Between those values the previous state is kept.
			if(SheepManager.Instance.GetBehindmostSheepZ() > LevelProgressPoint.z + catchUpPadding)
			{
				isCatchingUp = true;
			}
			if(SheepManager.Instance.GetBehindmostSheepZ() < LevelProgressPoint.z - catchUpPadding)
			{
				isCatchingUp = false;
			}			
			
			// The means that the progress point has advanced beyond the threshold of the autmatic tracking and need to catch up
			if(isCatchingUp)
			{
				// The curve gives the catch-up speed in units per second.
				LevelProgressPoint += new Vector3(0,0, catchUpSpeed.Evaluate(advancementZ) * Time.deltaTime);
			}
		}
	}
	
	public Vector3 GetProgressPoint ()
	{
		return LevelProgressPoint;
	}
	
	public Vector3 GetScreenMiddleBottom ()
	{
		// The point plus the bottom offset worked out in Awake, so it follows the point as it
		// moves.
		return LevelProgressPoint + new Vector3(0,0, distanceToScreenBottom);
	}
	
	public Vector3 GetScreenMiddleTop ()
	{
		return LevelProgressPoint + new Vector3(0,0, distanceToScreenTop);
	}
}
