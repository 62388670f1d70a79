/*
 * Pauses and resumes the game by setting Time.timeScale to 0 or 1 when EventManager raises OnPause
 * or OnResume. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {

	// Use this for initialization
	private void Awake ()
	{
		EventManager.OnPause += HandleOnPause;
        EventManager.OnResume += HandleOnResume;
	}
	
	private void HandleOnResume()
	{
	    Time.timeScale = 1f; 
	}
	
	private void HandleOnPause()
	{
	    Time.timeScale = 0f; 
	}
	
	private void OnDestroy()
	{
		EventManager.OnPause -= HandleOnPause;
        EventManager.OnResume -= HandleOnResume;
	}
}
