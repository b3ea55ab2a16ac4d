/*
 * Gives each subclass one static instance: the first object to wake registers itself and runs
 * AwakeEx, and any later one destroys its whole GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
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
            // Subclasses initialise in AwakeEx, which runs only for the kept instance.
            AwakeEx();
		} else {
            DestroyImmediate(gameObject);
		}
	}

    protected virtual void AwakeEx() {

    }
}
