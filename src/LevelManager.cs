/*
 * Counts sheep, flowers and wool for the current level and decides when the level is over. Awake
 * subscribes the handlers and then raises OnLevelStart itself, so HandleOnLevelStart resets the
 * counters before play. Spawn events set the totals, goal and death events move sheep between
 * counters, and wool changes add wool or penalty. After each goal entry or death,
 * CheckForLivingSheep checks whether dead plus in-goal sheep equals the total. If so, it builds
 * the score and raises OnLevelEnd, which IOManager and AnalyticsManager handle.
 */
using UnityEngine;

/// <summary>
/// Keeps track of the level, fires the events for end of level
/// </summary>
public class LevelManager : MonoBehaviour 
{
	public GameObject scoreScreen;
	public GameObject failureScreen;
	
	// Counters
	private int sheepInGoal;
	private int sheepDead;
	private int totalSheep;
	
	// Wool calculation
	private int collectedWoolTotal;
	private int collectedFlowerWool;
	private int totalFlowers;
	private int totalSheepWool;
	private int penalty;
	
	// Constants for calculations
	private int flowerBaseWoolValue;
	private int sheepBaseWoolValue;
	
	private string levelName;
		
	public void Awake()
	{
		// Subscribes IOManager here so that every level end in this scene is saved. OnDestroy
		// undoes this.
		IOManager.SubscribeToLevelEvents(); // subscribes to the fire end event to save scorescreenstuff to disk
		
		// Subscribe
        LevelEvents.OnSheepReachesGoal += HandleOnSheepReachesGoal;
        LevelEvents.OnSheepExitsGoal += HandleOnSheepExitsGoal;
        LevelEvents.OnWoolChange += HandleOnWoolChange;

		LevelEvents.OnLevelStart += HandleOnLevelStart;
		LevelEvents.OnSheepSpawns += HandleOnSheepSpawns;
		LevelEvents.OnSheepDies += HandleOnSheepDies;
		LevelEvents.OnFlowerSpawns += HandleOnFlowerSpawns;
		
        // Raised after the handlers above are added, so this object's own HandleOnLevelStart runs
        // and resets the counters.
        LevelEvents.FireOnLevelStart(Application.loadedLevelName);
	}
	
	private void OnDestroy()
	{
		IOManager.UnSubscribeToLevelEvents();
		
		// Unsubscribe
        LevelEvents.OnSheepReachesGoal -= HandleOnSheepReachesGoal;
        LevelEvents.OnSheepExitsGoal -= HandleOnSheepExitsGoal;
        LevelEvents.OnWoolChange -= HandleOnWoolChange;
        LevelEvents.OnLevelStart -= HandleOnLevelStart;
		LevelEvents.OnSheepSpawns -= HandleOnSheepSpawns;
		LevelEvents.OnSheepDies -= HandleOnSheepDies;
		LevelEvents.OnFlowerSpawns -= HandleOnFlowerSpawns;
	}

	private void HandleOnFlowerSpawns (GameObject flower)
	{
		totalFlowers++;
		// Each flower overwrites the base value, so the value of the last flower to spawn is used
		// for every flower.
		flowerBaseWoolValue = flower.GetComponent<Flower>().totalWool;
	}

	private void HandleOnSheepDies(GameObject sheepObject)
	{
        sheepDead++;
        // A sheep that dies inside the goal is first taken out of the goal count and wool totals,
        // so it is counted only as dead.
        if (sheepObject.GetComponent<Sheep>().ReachedGoal)
        {
            HandleOnSheepExitsGoal(sheepObject);
        }
        
		// For example, with 3 sheep, 2 in the goal and one of those dies: dead 1 plus in-goal 1 is
		// 2, not 3, so the level goes on.
		CheckForLivingSheep();
	}

	private void HandleOnSheepSpawns(GameObject sheepObject)
	{
		totalSheep ++;
		sheepBaseWoolValue = sheepObject.GetComponent<Wool>().defaultWool;
		totalSheepWool += sheepBaseWoolValue;
	}

	private void HandleOnLevelStart(string levelName)
	{
		// Just to be safe
		this.levelName = levelName;
		
		// Setup the counter if restarting
		sheepInGoal = 0;
		// Only these goal, death, wool and flower counters are reset here. totalSheep,
		// totalSheepWool and penalty keep their values.
		sheepDead = 0;
		collectedWoolTotal = 0;
		collectedFlowerWool = 0;
		totalFlowers = 0;
	}
	
    #region Handle on-events

    private void HandleOnSheepReachesGoal(GameObject sheepObject)
    {
        sheepInGoal++;
        AddSheepWool(sheepObject, 1);
        CheckForLivingSheep();
    }

    private void HandleOnSheepExitsGoal(GameObject sheepObject)
    {
        sheepInGoal--;
        AddSheepWool(sheepObject, -1);
    }

	private void HandleOnWoolChange(GameObject sheepObject, float amount)
	{
		// Only count wool changes for sheep who're safe
		if(sheepObject.GetComponent<Sheep>().ReachedGoal)
		{
			// Add it if it's positive wool change and just take the absolute value to the penalty if negative
			if(amount > 0)
			{
				// The amount is cut to a whole number before it is added, so 2.7 adds 2.
				collectedWoolTotal += (int)amount;
				collectedFlowerWool += (int)amount;
			}
			else
			{
				// A negative amount raises the penalty by its size: -3 adds 3.
				penalty -= (int)amount;
			}
		}
	}
    #endregion

	// CALLED AFTER THE DEATH OF EACH SHEEP AND ENTERING HERE IF NO MORE SHEEP TO COLLECT OR ALL SHEEP REACHED GOAL
	private void CheckForLivingSheep()
	{
        // Runs after every goal entry and every death. The level ends only when each spawned sheep
        // is either dead or in the goal.
        if (sheepDead + sheepInGoal == totalSheep)
        {
            var scoreInfo = new ScoreScreen.ScoreScreenInfo();
			// Integer division gives whole flowers: 25 flower wool at 10 per flower counts as 2.
			// The guard avoids dividing by zero when no flower has spawned.
			int flowersCollected = flowerBaseWoolValue != 0 ? collectedFlowerWool/flowerBaseWoolValue : 0;
			
			scoreInfo.levelName = levelName;
	        scoreInfo.sheepTotal = totalSheep;
	        scoreInfo.sheepCollected = sheepInGoal;
	        scoreInfo.flowersCollected = flowersCollected;
	        scoreInfo.flowersTotal = totalFlowers;
	        scoreInfo.collectedFlowerWool = collectedFlowerWool;
	        scoreInfo.totalFlowerWool = totalFlowers * flowerBaseWoolValue;
	        scoreInfo.woolCollected = collectedWoolTotal;
	        // Read before OnLevelEnd is raised, so this is the stored wool before IOManager
	        // records this level.
	        scoreInfo.woolTotal = IOManager.PlayerStatistics.Wool;
	        scoreInfo.totalSheepWool = totalSheepWool;
	        scoreInfo.penalty = penalty;
			// A perfect run needs every flower collected and every sheep in the goal.
			if(flowersCollected == totalFlowers && totalSheep == sheepInGoal)
			{
				scoreInfo.isPerfectRun = true;
			}
			else
				scoreInfo.isPerfectRun = false;
				
			LevelEvents.FireOnLevelEnd(scoreInfo);
        }
	}
	
	/// <summary>
	/// multiplier is 1 when a sheep enters the goal and -1 when it leaves, so an exit undoes the
	/// entry. For example, with currentWool 14 and defaultWool 10, entry adds 14 to total wool and
	/// 4 to flower wool. Both values are cut to whole numbers after multiplying.
	/// </summary>
	private void AddSheepWool(GameObject sheepObject, float multiplier)
	{
		Wool thisSheepsWool = sheepObject.GetComponent<Wool>();

		collectedWoolTotal += (int)(thisSheepsWool.currentWool * multiplier);
		collectedFlowerWool += (int)((thisSheepsWool.currentWool - thisSheepsWool.defaultWool) * multiplier);

		if(sheepObject.GetComponent<DestroyableSheep>().isScorched)
		{
			// The scorched penalty follows the same sign, so a scorched sheep leaving the goal
			// takes its penalty back off.
			penalty += (int)(ScoreModifiers.scorchedSheepPenalty * multiplier);
		}
	}
}
