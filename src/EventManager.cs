/*
 * Static hub for sheep danger-zone and death-zone events and for pause and resume, which other
 * scripts raise through the Fire methods. Each Fire method checks for subscribers first, so
 * raising an event that has no handlers does nothing instead of throwing.
 */
using UnityEngine;

public class EventManager : MonoBehaviour 
{
	public delegate void NoArgAction();
    public static event NoArgAction OnPause;
    public static event NoArgAction OnResume;
	
	public delegate void SheepAction(Sheep sheep);
	public static event SheepAction OnEnterDangerZone;
	public static event SheepAction OnLastSheepExitDangerZone;
	public static event SheepAction OnEnterDeathZone;
	public static event SheepAction OnExitDeathZone;
	
	/// <summary>
	/// Passes both the sheep's object and the zone, so SheepManager can compare their z positions.
	/// </summary>
	public delegate void DangerZoneAction(GameObject gameObject, GameObject dangerZone);
	public static event DangerZoneAction OnExitDangerZone;
	
	
	public static void FireOnEnterDangerZone(Sheep sheep)
	{
		if(OnEnterDangerZone != null)
		{
			OnEnterDangerZone(sheep);
		}
	}
	
	public static void FireOnEnterDeathZone(Sheep sheep)
	{
		if(OnEnterDeathZone != null)
		{
			OnEnterDeathZone(sheep);
		}
	}
	
	public static void FireOnExitDangerZone(GameObject gameObject, GameObject dangerZone)
	{
		if(OnExitDangerZone != null)
		{
			OnExitDangerZone(gameObject, dangerZone);
		}
	}
	
	public static void FireOnExitDeathZone(Sheep sheep)
	{
		if(OnExitDeathZone != null)
		{
			OnExitDeathZone(sheep);
		}
	}
	
	public static void FireOnLastSheepExitDangerZone(Sheep sheep)
	{
		if(OnLastSheepExitDangerZone != null)
		{
			OnLastSheepExitDangerZone(sheep);
		}
	}
	
	// NON-GAMEPLAY EVENTS BELOW
	
	public static void FireOnPause()
    {
        // TimeManager handles this by setting Time.timeScale to 0, and OnResume puts it back to 1.
        if (OnPause != null)
            OnPause();
    }

    public static void FireOnResume()
    {
        if (OnResume != null)
            OnResume();
    }
}
