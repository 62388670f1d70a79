/*
 * Turns level, death and purchase events into analytics calls through GA.API, and logs application
 * start, quit and session length. Only the object that is Instance when Start runs subscribes to
 * LevelEvents and PantheonEvents; any other copy returns before subscribing. Level time is the gap
 * between the Time.time stored on OnLevelStart and the Time.time read on OnLevelEnd. OnDestroy
 * removes every handler, which is harmless even for a copy that never added them, because removing
 * an absent delegate does nothing.
 */
using UnityEngine;

/// <summary>
/// Sets up Game Analytics
/// Handles events from various sources and generates appropriate game analytic calls
/// </summary>
public class AnalyticsManager : PersistentSingleton<AnalyticsManager>
{
	private float levelStartTimeStamp;
	private float sessionStartTimeStamp;
	
	private void Start()
	{
		// Instance is read before base.Start() runs, and that value decides whether this object
		// goes on to log the start event and subscribe.
		AnalyticsManager instance = Instance;
		base.Start();
		if(instance != this)
			return;
		GA.API.Design.NewEvent("Application:Start:Time:" + System.DateTime.Now);
		LevelEvents.OnSheepDies += HandleSheepDeath;
		LevelEvents.OnLevelStart += HandleLevelStart;
		LevelEvents.OnLevelRestart += HandlePlayerRestart;
		LevelEvents.OnLevelEnd += HandleOnLevelEnd;
		PantheonEvents.OnPurchaseWoolpack += HandlePurchaseWoolPack;
	}
	
	private void OnDestroy()
	{
		LevelEvents.OnSheepDies -= HandleSheepDeath;
		LevelEvents.OnLevelStart -= HandleLevelStart;
		LevelEvents.OnLevelRestart -= HandlePlayerRestart;
		LevelEvents.OnLevelEnd -= HandleOnLevelEnd;
		PantheonEvents.OnPurchaseWoolpack -= HandlePurchaseWoolPack;
		base.OnDestroy();
	}
	
	private void OnApplicationQuit()
	{
		GA.API.Design.NewEvent("Application:Quit:Time:" + System.DateTime.Now);
		GA.API.Design.NewEvent("Application:Quit:Level:" + Application.loadedLevelName);
		GA.API.Design.NewEvent("Application:Session:Length", Time.time - sessionStartTimeStamp );
	}
	
	/// <summary>
	/// Adds no handler for languages other than da-DK and en-GB, so for those the business event
	/// goes out with an empty currency and a value of -1.
	/// </summary>
	private void HandlePurchaseWoolPack (WoolPack woolpack)
	{
		string currency = string.Empty;
		int value = -1;
		
		switch (SmartLocalization.LanguageManager.Instance.LoadedLanguage) 
		{
			// The price is multiplied by 100; a price of 25 is sent as 2500.
			case "da-DK": currency = "DKK"; value = woolpack.PriceInSmartLocalizationUnit * 100; break;
			case "en-GB": currency = "GBP"; value = woolpack.PriceInSmartLocalizationUnit * 100; break;
			default:
				break;
		}
		
		// GetInt returns 0 when the key was never set, so the level count is sent once, on the
		// first purchase, and the flag then blocks later ones.
		if(PlayerPrefs.GetInt("PlayerHasUsedRealMoney") == 0)
		{
			GA.API.Design.NewEvent("RealMoneyPurchase:FirstPurchaseAtLevel:", IOManager.PlayerStatistics.CompletedLevels.Count);
			PlayerPrefs.SetInt("PlayerHasUsedRealMoney",1);
		}
		GA.API.Business.NewEvent ("RealMoneyPurchase:Wool", currency, value);
	}
	
	private void HandlePlayerRestart (string levelName)
	{
		// Reports how far the level had advanced, as the progress point's z, when the player
		// restarted.
		GA.API.Design.NewEvent("Level:PrematureEnd:PlayerRestarted:" + levelName, ProgressPoint.Instance.LevelProgressPoint.z);
	}
	
	private void HandleSheepDeath(GameObject sheep)
	{
		// Each axis of the death position goes out as its own event with the coordinate as the
		// value.
		GA.API.Design.NewEvent("Death:Sheep:x",sheep.transform.position.x);
		GA.API.Design.NewEvent("Death:Sheep:y",sheep.transform.position.y);
		GA.API.Design.NewEvent("Death:Sheep:z",sheep.transform.position.z);
	}
	
	private void HandleLevelStart(string levelName)
	{
		levelStartTimeStamp = Time.time;
	}
	
	/// <summary>
	/// Follows the same rule as IOManager: one or more collected sheep counts as a completion, and
	/// zero counts as every sheep lost.
	/// </summary>
	private void HandleOnLevelEnd(ScoreScreen.ScoreScreenInfo scoreInfo)
	{
		// Level completed
		if(scoreInfo.sheepCollected > 0)
		{   
			GA.API.Design.NewEvent("Level:Completion:Collection:" + scoreInfo.levelName + ":Sheep", scoreInfo.sheepCollected);
			GA.API.Design.NewEvent("Level:Completion:Collection:" + scoreInfo.levelName + ":Flowers", scoreInfo.flowersCollected);
			GA.API.Design.NewEvent("Level:Completion:Collection:" + scoreInfo.levelName + ":Wool", scoreInfo.woolCollected);
			// The elapsed time is part of the event name, not its value. For example, a start at
			// 12.5 and an end at 80.0 gives "...:67.5". Time.time stops while timeScale is 0, so
			// paused time is not counted.
			GA.API.Design.NewEvent("Level:Completion:Time:" + scoreInfo.levelName + ":" + (Time.time - levelStartTimeStamp));
		}
		else
		{
			GA.API.Design.NewEvent("Level:PrematureEnd:AllSheepLost:" + scoreInfo.levelName, ProgressPoint.Instance.LevelProgressPoint.z);
		}
	}
}
