/*
 * Pools instances of a prefab's component T under a container. PrepareObject makes inactive
 * spares, PopFromPool hands out a spare or a new instance and tracks it as in use, and PushToPool
 * deactivates it and returns it to the spares. _Ts holds objects in use and _cachedT holds
 * inactive spares, and objects move between the two lists rather than being destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SimplePool<T> : MonoBehaviour where T: MonoBehaviour {
    GameObject prefab;
    Transform container;
    List<T> _Ts = new List<T>();

    List<T> _cachedT = new List<T>();


    public SimplePool(GameObject TPrefab, Transform TContainer) {
        prefab = TPrefab;
        container = TContainer;
    }

    // cache created object reference
    public void PrepareObject(int numberOfObject) {
        // Both lists are replaced, so objects tracked before this call are no longer known to the
        // pool.
        _Ts = new List<T>(numberOfObject);
        _cachedT = new List<T>(numberOfObject);
        for (int i = 0; i < numberOfObject; i++) {
            T t = CreateNewObject();
            t.gameObject.SetActive(false);
            _cachedT.Add(t);
        }
    }

    public List<T> GetObjectList() {
        return _Ts;
    }

    public T PopFromPool() {
        T t = null;
        if (_cachedT.Count > 0) {
            // Taking the last spare lets RemoveAt drop it without shifting the rest of the list.
            t = _cachedT.Last();
            _cachedT.RemoveAt(_cachedT.Count - 1);
        } else {
            t = CreateNewObject();
        }
        _Ts.Add(t);
        t.gameObject.SetActive(true);
        return t;
    }

    private T CreateNewObject() {
        GameObject newObj = Instantiate(prefab, container);
        return newObj.GetComponent<T>();
    }

    public void RemoveAllObjects() {
        // Walks backwards because PushToPool removes each entry from _Ts during the loop.
        for (int i = _Ts.Count - 1; i >= 0; i--) {
            PushToPool(_Ts[i]);
        }
    }

    public bool PushToPool(T tmpObj) {
        // Objects this pool did not hand out, or that were already returned, are rejected with
        // false.
        if (!_Ts.Contains(tmpObj)) {
            Debug.Log("SimplePool: ERROR current list dont have this object");
            return false;
        }

        if (_cachedT.Contains(tmpObj)) {
            Debug.Log("SimplePool: ERROR cached list already have this object");
            return false;
        }
        // Moving it back under the container undoes any reparenting done while it was in use.
        tmpObj.transform.SetParent(container);
        tmpObj.gameObject.SetActive(false);
        _Ts.Remove(tmpObj);
        _cachedT.Add(tmpObj);
        return true;
    }

}
