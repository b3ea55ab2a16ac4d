/*
 * Keeps reusable copies of prefabs so objects can be recycled instead of created and destroyed.
 * PoolManager maps each prefab to a Pool, creating a one-object pool on first Get or poolOf. A
 * Pool parks inactive copies under its own parent and hands out the first inactive one it finds.
 * Callers must activate what they get, and deactivating an object (or calling FreeAll) makes it
 * available again.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class Pool
{
	private GameObject m_Original;
	private Transform _parent;
	/// <summary>
	/// Index where the next search starts; it stays on the last handed-out or newest object.
	/// </summary>
	private int _pointer = 0;
	private int _pointerIncrement;
	private List<GameObject> _pool = new List<GameObject>();

	public Pool( GameObject original, int initialSize  )
	{
		m_Original = original;
		_parent = new GameObject ("Pool_" + original.name + "_" + Random.Range (0, 10000)).transform;

		for( int i = 0; i < initialSize; i ++ )
		{
			InstantiateNewObject ();
		}
	}

	void InstantiateNewObject()
	{
		GameObject g = GameObject.Instantiate ( m_Original, _parent );
		// Parked far off-screen and inactive; Get finds free objects by their inactive state.
		g.transform.position = Vector3.one * -10000f;
		g.name = m_Original.name;
		g.SetActive (false);
		_pool.Add ( g );
		_pointer = _pool.Count - 1;
	}

	public T Get<T>()
	{
		return Get ().GetComponent<T> ();
	}

	/// <summary>
	/// Returns the object still inactive, so a second Get before activating it returns the same
	/// one. With three active objects and _pointer at 2, the scan visits 0, 1 and 2, then grows the
	/// pool and returns the new index 3.
	/// </summary>
	public GameObject Get()
	{
		_pointerIncrement = 0;

		if( _pool.Count == 0 )
		{
			InstantiateNewObject ();
		}

		while ( _pool [ _pointer ].activeInHierarchy )
		{
			_pointer ++;

			if( _pointer >= _pool.Count )
			{
				_pointer = 0;
			}

			_pointerIncrement ++;

			// exit clause for if all of our pool objects are active
			if( _pointerIncrement >= _pool.Count )
			{
				InstantiateNewObject ();
			}
		}

		return _pool [ _pointer ];
	}

	//frees all currently "used" objects back in to the pool
	public void FreeAll()
	{
		for( int i = 0; i < _pool.Count; i ++ )
		{
			_pool [ i ].gameObject.SetActive ( false );
		}
	}

	//Destroys the gameobjects and removes them from the pool
	public void Dispose()
	{
		for( int i = 0; i < _pool.Count; i ++ )
		{
			Object.Destroy( _pool[ i ] );
		}

		_pool.Clear ();
		_pointer = 0;
	}
}

public static class PoolManager
{
	static Dictionary<GameObject, Pool> _pools = new Dictionary<GameObject, Pool>();

	public static void Add( GameObject obj, int size = 1 )
	{
		if( _pools.ContainsKey( obj ) )
		{
			return;
		}

		Pool pool = new Pool ( obj, size );
		_pools.Add ( obj, pool );
	}

	public static GameObject Get( GameObject obj )
	{
		if( !_pools.ContainsKey( obj ) )
		{
			Add ( obj );
		}

		return _pools [ obj ].Get ();
	}

	public static T Get<T>( T obj ) where T : MonoBehaviour
	{
		return Get ( obj.gameObject ).GetComponent<T> ();
	}

	public static T Get<T>( GameObject obj ) where T : MonoBehaviour
	{
		return Get ( obj.gameObject ).GetComponent<T> ();
	}

	public static void FreeAll( GameObject obj )
	{
		if( _pools.ContainsKey( obj ) )
		{
			_pools [ obj ].FreeAll();
		}
	}

	public static void FreeAll()
	{
		foreach( GameObject i in _pools.Keys )
		{
			_pools [ i ].FreeAll ();
		}
	}

	public static void Dispose( GameObject obj )
	{
		if( _pools.ContainsKey( obj ) )
		{
			_pools [ obj ].Dispose ();
		}
	}

	public static void DisposeAll()
	{
		foreach( Pool i in _pools.Values )
		{
			i.Dispose ();
		}

		_pools.Clear ();
	}

	public static Pool poolOf(GameObject obj)
    {
		if (!_pools.ContainsKey(obj))
		{
			Add(obj);
        }

		return _pools[obj];
    }
}
