/*
 * Works like the scene singleton, but the first instance survives scene loads, and copies in
 * reloaded scenes destroy their GameObject.
 */
using UnityEngine;

public class SingletonDontDestroy<T> : MonoBehaviour 
	where T : SingletonDontDestroy<T>
{
	protected static T instance;

	public static T Instance {
		get {
			return instance;
		}
	}
	public static bool HasInstance {
		get {
			return instance != null;
		}
	}

	void Awake() {
		if (instance == null) {
			instance = this as T;
			DontDestroyOnLoad(gameObject);
            AwakeEx();
		} else {
			DestroyImmediate(gameObject);
		}
	}


    protected virtual void AwakeEx() {

    }
}
