using UnityEngine;

/// <summary>
/// Singleton tied to the current scene; it is not kept across loads and is created on demand if
/// absent.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
  private static T _instance;

  private static object _lock = new object();

  private static bool wasInSceneOnLoad = false;

  private static bool createdInstanceDuringRuntime = false;

  private static bool isDestroying = false;

  /// <summary>
  /// Overrider must call the base!
  /// </summary>
  public virtual void Awake()
  {
    // Clears the flag set when an earlier scene's instance was destroyed, so Instance works again
    // in the new scene.
    isDestroying = false;
  }

  public static T Instance
  {
    get
    {
      // While a scene loads, between OnDestroy and the next Awake, Instance returns null.
      if (isDestroying == true && Application.isLoadingLevel)
      {
        Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed." + " Won't create again - returning null.");
        return null;
      }

      lock(_lock)
      {
        if (_instance == null)
        {
          T[] instances = GameObject.FindObjectsOfType<T>();
          if (instances.Length > 1)
          {
            Debug.LogError("[Singleton] Something went really wrong " +
                " - there should never be more than 1 singleton!" +
                " Reopenning the scene might fix it.");
          }

          if (instances.Length == 0)
          {
            GameObject singleton = new GameObject();
            _instance = singleton.AddComponent<T>();
            singleton.name = "(SceneSingleton) " + typeof(T).ToString();

            // Lets WasInSceneOnLoad tell apart an instance created on demand from one placed in
            // the scene.
            createdInstanceDuringRuntime = true;

            Debug.Log("[Singleton] An instance of " + typeof(T) + 
                " is needed in the scene, so '" + singleton +
                "' was created with DontDestroyOnLoad.");
          } 
          else 
          {
            // The found instance is cached, so later calls skip the search.
            _instance = instances[0];

            return instances[0];
          }
        }

        return _instance;
      }
    }

  }

  public static bool WasInSceneOnLoad
  {
    get 
    { 
      // If it was created during runtime (while the game is running because the element was not in the scene while running), it does not count!
      if (createdInstanceDuringRuntime == true)
      {
        return false;
      }
      
      if (wasInSceneOnLoad == true || _instance != null)
      {
        return true;
      }
      if (FindObjectsOfType<T>().Length > 0)
      {
        // Caches the positive result so later calls skip the search.
        return wasInSceneOnLoad = true;
      }
      return false; 
    }
  }

  /// <summary>
  /// Overrider must call the base!
  /// </summary>
  public virtual void OnDestroy ()
  {
    // Clears the cache and the flags so the next scene's Instance searches again.
    _instance = null;
    wasInSceneOnLoad = createdInstanceDuringRuntime = false;
    isDestroying = true;
  }
}
