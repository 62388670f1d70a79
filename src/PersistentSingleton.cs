/*
 * Generic base that gives each component type T a single instance kept alive across scene loads,
 * found in the scene or created on first access to Instance. Static fields belong to each closed
 * generic type, so every T has its own cache and quitting flag. A copy placed in a scene that
 * already holds one removes itself in Start, and destroying the handed-out instance makes Instance
 * return null from then on.
 */
using UnityEngine;

public class PersistentSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
  private static T _instance;

  private static object _lock = new object();

  private static bool applicationIsQuitting = false;
  /// <summary>
  /// Is true when this component was already spawned and we are trying to spawn it again from the Game Scene!
  /// </summary>
  private bool IgnoreDestroy = false;

  public void Start()
  { 
    T[] instances = GameObject.FindObjectsOfType<T>();
    if (instances.Length > 1)
    {
      Debug.LogWarning("[Singleton] Persistent singleton duplicated because of spawning from the scene!");
      IgnoreDestroy = true;
      // The whole GameObject goes, not just this component; IgnoreDestroy keeps its OnDestroy from
      // setting the quitting flag.
      GameObject.Destroy(this.gameObject);
      return;
    }
  }

  public static T Instance
  {
    get
    {
      if (applicationIsQuitting)
      {
        Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit." + " Won't create again - returning null.");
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
            singleton.name = "(singleton) " + typeof(T).ToString();

            DontDestroyOnLoad(singleton);

            Debug.Log("[Singleton] An instance of " + typeof(T) + 
                " is needed in the scene, so '" + singleton +
                "' was created with DontDestroyOnLoad.");
          } 
          else 
          {
            _instance = instances[0];

            // An instance found in the scene is kept across scene loads just like a created one.
            DontDestroyOnLoad(_instance.gameObject);
          }
        }

        return _instance;
      }
    }
  }

  public void OnDestroy ()
  {
    // Destruction of the instance that Instance handed out is treated as application shutdown.
    if (IgnoreDestroy == false && _instance == this)
    {
      applicationIsQuitting = true;
    }
    // else do nothing!
  }
}
