/*
 * Keeps PlayerStatistics in memory and stores it as one XML string in PlayerPrefs under the key
 * "PlayerStatistics". Load reads that string once per run. Save serializes the current object.
 * While subscribed, which LevelManager arranges in Awake and undoes in OnDestroy, every completed
 * level is recorded and saved at once. Load and save failures are caught and logged, so callers
 * never see an exception and the in-memory statistics remain usable.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

/// <summary>
/// Handles all the Input and Output to hard drive
/// </summary>
public static class IOManager {

	private static PlayerStatistics playerStatistics;
	public static PlayerStatistics PlayerStatistics
	{
		get
		{
			// Lazy creation means callers always get an object: a fresh default one if Load never
			// ran or could not parse the saved data.
			if(playerStatistics == null)
			{
				playerStatistics = new PlayerStatistics();
			}
			return playerStatistics;
		}
		
		private set
		{
			playerStatistics = value;
		}
	}
	
	/// <summary>
	/// Set even when the load failed and was only logged, so a later Load call will not retry.
	/// </summary>
	private static bool isLoaded = false;
	
	public static void SubscribeToLevelEvents()
	{
		LevelEvents.OnLevelEnd += HandleOnLevelEnd;
	}

	public static void UnSubscribeToLevelEvents()
	{
		LevelEvents.OnLevelEnd -= HandleOnLevelEnd;
	}

	public static void Load ()
	{
		if(isLoaded)
		{
			Debug.Log("FYI: IOManger is already loaded");
			return;
		}
		
		LoadPlayerStatistics();
		
		isLoaded = true;
	}
	
	public static void Save()
	{
		SavePlayerStatistics();
	}
	
	/// <summary>
	/// The flags pick which parts are cleared. save decides whether the cleared state is written
	/// out right away or only in memory.
	/// </summary>
	public static void Reset(bool godPowers, bool completedLevels, bool wool, bool save, bool consumables)
	{
		PlayerStatistics.Reset(godPowers, completedLevels, wool, consumables);
		if(save)
		{
			Save();
		}
	}

	/// <summary>
	/// A level counts as completed only when at least one sheep was collected. Levels where every
	/// sheep was lost are neither recorded nor saved.
	/// </summary>
	private static void HandleOnLevelEnd (ScoreScreen.ScoreScreenInfo scoreInfo) 
	{
		// Level completed
		if(scoreInfo.sheepCollected > 0)
		{
			// Update and register to the statistics that the level has been completed
			PlayerStatistics.CompleteLevel(scoreInfo.levelName, scoreInfo.sheepCollected, scoreInfo.flowersCollected, scoreInfo.woolCollected, scoreInfo.penalty, scoreInfo.isPerfectRun);
			
			// Also save the statistics which due to the prior function included the latest changes
            Save();		
		}
	}
	
	private static void SavePlayerStatistics ()
	{
		if (PlayerStatistics == null)
			return;
		
		try
		{
            XmlDocument xmlDoc = new XmlDocument();
            
			XmlSerializer serializer = new XmlSerializer(typeof(PlayerStatistics));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, PlayerStatistics);
                // The stream is rewound after writing so XmlDocument reads from the start; without
                // this it would find no data.
                stream.Position = 0;
                xmlDoc.Load(stream);
                PlayerPrefs.SetString("PlayerStatistics", xmlDoc.OuterXml);
                stream.Close();
            }
		}
		catch(System.Exception e)
		{
			Debug.Log("IO Save PlayerStatistics error: " + e.Message);
		}
	}
	
	private static void LoadPlayerStatistics ()
	{
		try
		{
			// If the stored string cannot be parsed, for example when nothing has been saved yet,
			// Deserialize throws. The catch below logs it, and the existing statistics object is
			// kept.
			string playerPrefsString = PlayerPrefs.GetString("PlayerStatistics");
			using(StringReader stringReader = new StringReader(playerPrefsString))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(PlayerStatistics));
				// Setting XmlResolver to null stops the reader from fetching any external
				// resources the XML refers to.
				using (XmlReader reader = new XmlTextReader(stringReader) { XmlResolver = null })
				{
					PlayerStatistics = (PlayerStatistics)serializer.Deserialize(reader);
					reader.Close();
				}
				stringReader.Close();
			}
		}
		catch(System.Exception e)
		{
			Debug.Log("IO Load PlayerStatistics error: " + e.Message);
		}
	}
}
