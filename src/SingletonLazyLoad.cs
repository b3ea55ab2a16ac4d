using UnityEngine;
/// <summary>
/// Same lazy creation as the DontDestroy variant, except the object belongs to the current scene
/// and is destroyed when that scene unloads.
/// </summary>
public class SingletonLazyLoad<T> : MonoBehaviour where T : SingletonLazyLoad<T>
{
    private static object _lock = new object ();
    protected static T instance;
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            // Once the application quits, the flag stays set and Instance returns null.
            if (applicationIsQuitting) {
                Debug.LogWarning ("[Singleton] Instance '" + typeof (T) +
					"' already destroyed on application quit." +
					" Won't create again - returning null.");
                return null;
            }

            lock (_lock)
            {
                if (instance == null)
                {
                    // Created when first accessed; AddComponent runs Awake at once, and Awake
                    // registers this object.
                    GameObject singleton = new GameObject ();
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
            gameObject.transform.SetParent (null);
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
