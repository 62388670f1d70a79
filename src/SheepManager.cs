using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles spawning sheep, especially one at a time.
/// Handles the sheep list, passing calls to the sheep
/// </summary>
public class SheepManager : SceneSingleton<SheepManager>
{
	public GameObject sheepPrefab;
	public SpawnSettings spawnSettings = new SpawnSettings();
	public List<SheepStartSetting>  sheepStartSettings = new List<SheepStartSetting>();
	
    // Should probably always be the same, since they spawn like that
	public Vector3 SheepSize { get; private set; }    
	public List<Sheep> AllSheep{get; private set;} // Do not use unless necessary!!! For GOD POWERS ONLY!! :D
	private List<Transform> AllSheepTransforms { get; set; }

	public override void Awake ()
	{
		base.Awake();
		// A missing key reads as 0, which spawns no sheep and leaves SheepSize at its default.
		spawnSettings.count = PlayerPrefs.GetInt("SheepCount");
	    // Subscribe handle chanteges on death and scorchings
        LevelEvents.OnSheepDies += HandleOnSheepDies;
	    EventManager.OnEnterDangerZone += HandleOnEnterDangerZone;
	    EventManager.OnExitDangerZone += HandleOnExitDangerZone;

	    // This list must exist before SpawnSheep runs, because spawning adds every new transform
	    // to it.
	    AllSheepTransforms = new List<Transform>();
		AllSheep = SpawnSheep();
		
		// Get the size from one of the sheep
		if (AllSheep.Count > 0)
		{
		    SheepSize = AllSheep[0].GetComponent<SphereCollider>().bounds.size;
		}
	}

	/// <summary>
	/// Two passes: every sheep computes its move before any sheep moves, so all moves in a step are
	/// based on the same positions.
	/// </summary>
	public void FixedUpdate()
	{
		// Calculate movement
		foreach (Sheep sheep in AllSheep)
		{
		    sheep.CalculateMove();
		}

		foreach (Sheep sheep in AllSheep)
		{
			sheep.Move();
		}
	}

	// Sheep changes state.
	public void ChangeStateOfAllSheep(Sheep.SheepState state)
	{
		foreach (Sheep sheep in AllSheep)
		{
			sheep.ChangeState(state);
		}
	}
	
	public List<Sheep> SpawnSheep()
	{
	    var sheepList = new List<Sheep>(spawnSettings.count);
		// Spawning runs from the last index down. An index that is out of range or holds a null
		// setting logs an error and spawns a sheep at the origin facing +z.
		for(int i = spawnSettings.count - 1; i >= 0; i--)	    
        {
            if (i < sheepStartSettings.Count && sheepStartSettings[i] != null)
            {
                SpawnSheepAndAddToLists(sheepList, sheepStartSettings[i].position, Quaternion.Euler(sheepStartSettings[i].rotation) * Vector3.forward);
            }
            else
            {
	            Debug.LogError("Not enough start positions defined. Using base values");
                SpawnSheepAndAddToLists(sheepList, Vector3.zero, Vector3.forward);
            }			
		}

		return sheepList;
	}
	
	// Get the Z position of the sheep furtherst behind
	public float GetBehindmostSheepZ()
	{
		// For some reason we can get here without a sheep being spawned... Then we don't need to calculate, but still get this call from somewhere...?
		if(AllSheepTransforms.Count == 0)
			return 0;
		
		// Linear scan for the minimum z. An empty list returns 0 instead of float.MaxValue.
		float lowestZPosition = float.MaxValue;
		foreach(Transform sheepTransform in AllSheepTransforms)
		{
	        float sheepZPosition = sheepTransform.position.z;
			if(sheepZPosition < lowestZPosition)
			{
				lowestZPosition = sheepZPosition;
			}
		}
		return lowestZPosition;
	}

    private void SpawnSheepAndAddToLists(List<Sheep> sheepList, Vector3 position, Vector3 direction)
    {
        var sheepObject = (GameObject)Instantiate(sheepPrefab, position, Quaternion.identity);
        var sheep = sheepObject.GetComponent<Sheep>();

        var directionNormalized = direction;
        directionNormalized.Normalize();
        
        // The velocity is the normalized direction, so every sheep starts at speed 1.
        sheep.rigidbody.velocity = directionNormalized;
        sheep.transform.rotation = Quaternion.LookRotation(directionNormalized);
        sheepList.Add(sheep);
        AllSheepTransforms.Add(sheep.transform);
    }

    #region Event handling

    private void HandleOnEnterDangerZone(Sheep sheep)
    {
        sheep.ChangeState(Sheep.SheepState.SCARED);
        sheep.EnterDangerZone();
    }

    // this is important to deactivate a sheep when it's fallen of the pit: make sure, deactivating a sheep
    // is still possible if it's at the grass front
    private void HandleOnExitDangerZone(GameObject gameObject, GameObject dangerZone)
    {
        var sheep = gameObject.GetComponent<Sheep>();
        sheep.ExitDangerZone();
        // Leaving the zone on its lower-z side counts as falling: the sheep is marked DEAD and
        // deactivated. Leaving the other way only clears the danger state.
        if (sheep.transform.position.z < dangerZone.transform.position.z)
        {
            sheep.ChangeState(Sheep.SheepState.DEAD);
            gameObject.SetActive(false);
        }
    }

    private void HandleOnSheepDies(GameObject sheepObject)
    {
        // Both lists must stay in step, because movement uses AllSheep and camera tracking uses
        // AllSheepTransforms.
        AllSheep.Remove(sheepObject.GetComponent<Sheep>());
        AllSheepTransforms.Remove(sheepObject.transform);
    }

    #endregion

    private void OnDestroy()
    {
        // Unsubscribe
        LevelEvents.OnSheepDies -= HandleOnSheepDies;
        EventManager.OnEnterDangerZone -= HandleOnEnterDangerZone;
        EventManager.OnExitDangerZone -= HandleOnExitDangerZone;
		base.OnDestroy();
    }
	
	[System.Serializable]
	public class SpawnSettings
	{
		public int count;
		public float centerMargin;
		public Transform centerPosition;
		public float initialDistance = 1.8f;
		public int columns = 3;
	}
	
	[System.Serializable]
	public class SheepStartSetting
	{
		public Vector3 position = new Vector3();
		public Vector3 rotation = new Vector3();
	}
}
