/*
 * Static event hub for the level lifecycle: start, restart, end and score display. It also carries
 * sheep and flower spawns, goal entry and exit, deaths, wool changes, flower speed, god-power use
 * and tutorial triggers. Each Fire method checks for null, then calls the subscribers at once on
 * the caller's thread, in the order they subscribed. LevelManager raises OnLevelStart from its own
 * Awake and OnLevelEnd when every sheep is either dead or in the goal. IOManager, AnalyticsManager
 * and LevelManager subscribe to several of these events.
 */
using UnityEngine;

public class LevelEvents : MonoBehaviour {
    public delegate void StartLevelAction(string levelName);
    public static event StartLevelAction OnLevelStart;
    /// <summary>
    /// AnalyticsManager reports this event as a premature end, along with the progress point's z.
    /// </summary>
    public static event StartLevelAction OnLevelRestart;
	
	#region end events
	public delegate void EndLevelAction(ScoreScreen.ScoreScreenInfo scoreInfo);
    /// <summary>
    /// The ScoreScreenInfo is built in full before this event is raised. Every handler, including
    /// the one that saves statistics, sees the same object.
    /// </summary>
    public static event EndLevelAction OnLevelEnd;
	public static event EndLevelAction OnScoreShown;
	#endregion
	
	public delegate void GameObjectAction(GameObject sheepObject);
	public static event GameObjectAction OnSheepReachesGoal;
	public static event GameObjectAction OnSheepExitsGoal;
	public static event GameObjectAction OnSheepSpawns;
	public static event GameObjectAction OnFlowerSpawns;
	/// <summary>
	/// LevelManager counts the death, SheepManager removes the sheep from its lists, and
	/// AnalyticsManager logs where it died.
	/// </summary>
	public static event GameObjectAction OnSheepDies;
	public static event GameObjectAction OnFlowerCollected;
	
	public delegate void GameObjectFloatAction(GameObject sheepObject, float amount);
	/// <summary>
	/// LevelManager counts a positive amount as collected wool and a negative amount as penalty,
	/// but only for sheep that have reached the goal.
	/// </summary>
	public static event GameObjectFloatAction OnWoolChange;
	
	public delegate void DoubleFloatAction(float amount, float timer);
	public static event DoubleFloatAction OnFlowerSpeedChange;
	
	public delegate void GodPowerAction(God god);
	public static event GodPowerAction OnGodPowerUsage;
	
	public delegate void NoArgumentAction();
	public static event NoArgumentAction OnResetFlowerTimer;
	public static event NoArgumentAction OnTutorialTrigger;
	
	public static void FireOnLevelStart(string levelName)
    {
        // Without this null check, raising an event with no subscribers would throw a
        // NullReferenceException.
        if (OnLevelStart != null)
            OnLevelStart(levelName);
    }
	
	public static void FireOnLevelRestart(string levelName)
    {
        if (OnLevelRestart != null)
            OnLevelRestart(levelName);
    }
	
	/// <summary>
	/// Handlers run one after another inside this call. An exception in one of them stops the later
	/// ones and returns to the caller.
	/// </summary>
	public static void FireOnLevelEnd(ScoreScreen.ScoreScreenInfo scoreInfo)
    {
        if (OnLevelEnd != null)
            OnLevelEnd(scoreInfo);
    }
	
	public static void FireOnScoreShown(ScoreScreen.ScoreScreenInfo scoreInfo)
	{
		if(OnScoreShown != null)
			OnScoreShown(scoreInfo);
	}
	
	public static void FireOnSheepReachesGoal(GameObject sheepObject)
	{
		if(OnSheepReachesGoal != null)
			OnSheepReachesGoal(sheepObject);
	}
	
	public static void FireOnSheepExitsGoal(GameObject sheepObject)
	{
		if(OnSheepExitsGoal != null)
			OnSheepExitsGoal(sheepObject);
	}
	
	public static void FireOnSheepSpawns(GameObject sheepObject)
	{
		if(OnSheepSpawns != null)
			OnSheepSpawns(sheepObject);
	}
	
	public static void FireOnSheepDies(GameObject sheepObject)
	{
		if(OnSheepDies != null)
			OnSheepDies(sheepObject);
	}
	
	public static void FireOnFlowerSpawns(GameObject flowerObject)
	{
		if(OnFlowerSpawns != null)
			OnFlowerSpawns(flowerObject);
	}
	
	public static void FireOnFlowerCollected(GameObject flowerObject)
	{
		if(OnFlowerCollected != null)
			OnFlowerCollected(flowerObject);
	}
	
	public static void FireOnWoolChange(GameObject sheepObject, float amount)
	{
		if(OnWoolChange != null)
			OnWoolChange(sheepObject, amount);
	}
	
	public static void FireOnFlowerSpeedChange(float amount, float timer)
	{
		if(OnFlowerSpeedChange != null)
			OnFlowerSpeedChange(amount, timer);
	}
	
	public static void FireOnResetFlowerTimer()
	{
		if(OnResetFlowerTimer != null)
			OnResetFlowerTimer();
	}
	
	public static void FireOnTutorialTrigger()
	{
		if(OnTutorialTrigger != null)
			OnTutorialTrigger();			
	}
	
	public static void FireOnGodPowerUsage(God god)
	{
		if(OnGodPowerUsage != null)
			OnGodPowerUsage(god);
	}
}
