using UnityEngine;
/// <summary>
/// Instance creates a new GameObject on demand when none exists, except once the application is
/// quitting.
/// </summary>
public class SingletonLazyLoadDontDestroy<T> : MonoBehaviour where T : SingletonLazyLoadDontDestroy<T>
{
    private static object _lock = new object ();
    protected static T instance;
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            // Once the application quits this returns null for good, so callers must check
            // HasInstance or handle null.
            if (applicationIsQuitting) {
                Debug.LogWarning ("[Singleton] Instance '" + typeof (T) +
					"' already destroyed on application quit." +
					" Won't create again - returning null.");
                return null;
            }
            // Only guards the creation inside the lock; the quitting check above runs outside it.
            lock (_lock)
            {
                if (instance == null)
                {
                    GameObject singleton = new GameObject ();
                    // AddComponent runs Awake right away, and that registers this same object,
                    // which is why Awake accepts instance == this.
                    instance = singleton.AddComponent<T> ();
                }
                return instance;
            }
        }
    }

    public static bool HasInstance {
        get {
            return applicationIsQuitting == false ? instance != null : false;
        }
    }

    void Awake ()
    {
        if (instance == null || instance == this) {
            instance = this as T;
            // Detaches from any parent first because DontDestroyOnLoad works only on root objects.
            gameObject.transform.SetParent (null);
            DontDestroyOnLoad (gameObject);
            gameObject.name = typeof (T).ToString () + "_Singleton";
            AwakeEx ();
        } else {
            DestroyImmediate (gameObject);
        }
    }

    protected virtual void AwakeEx() {
        Debug.LogFormat ("<color=#028F95>[{0}] AwakeEx</color>", GetType().ToString());
    }

    /// <summary>
    /// A static flag, set when the application quits, so no instance is created while it shuts
    /// down; a scene unload or a duplicate removed in Awake does not set it.
    /// </summary>
    public void OnApplicationQuit ()
    {
        applicationIsQuitting = true;
    }
}
