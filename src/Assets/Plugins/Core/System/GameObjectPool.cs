/*
 * Recycles GameObject clones per prefab name. Instantiate reuses a live clone from that name's
 * queue, or builds a new one. Destroy deactivates a clone and queues it if its name has a pool,
 * and Clear destroys everything queued and drops all pools. All of this state is one static
 * dictionary shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Game object pool.
/// </summary>
public class GameObjectPool {
	private static Dictionary<string, Queue<GameObject>> _pools;
	private static Dictionary<string, Queue<GameObject>> _Pools {
		get {
			if( _pools == null ) {
				_pools = new Dictionary<string, Queue<GameObject>>();
			}
			
			return _pools;
		}
	}
	
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		
		Queue<GameObject> pool;
		// The pool is created even when a new clone is about to be built, so that Destroy later
		// finds a pool for this name and recycles the clone instead of destroying it.
		if( _Pools.ContainsKey(prefab.name) ) {
			pool = _Pools[ prefab.name ];
		} else {
			pool = new Queue<GameObject>();
			_Pools[ prefab.name ] = pool;
		}
		
		GameObject newClone = null;
		// Queued clones that Unity has since destroyed compare equal to null and are discarded
		// here.
		while( newClone == null && pool.Count > 0 ) {
			newClone = pool.Dequeue();
		}
		
		if( newClone != null ) {
			newClone.SetActive( true );
		} else {
			newClone = GameObject.Instantiate( prefab ) as GameObject;
			// The clone keeps the prefab's exact name, without Unity's clone suffix, because
			// Destroy looks up the pool by name.
			newClone.name = prefab.name;
		}
		
		
		newClone.transform.position = position;
		newClone.transform.rotation = rotation;
		
		return newClone;
	}
	
	public static GameObject Instantiate(GameObject prefab) {
		return Instantiate( prefab, Vector3.zero, Quaternion.identity );
	}
	
	public static T Instantiate<T>(GameObject prefab) where T : Component {
		GameObject newClone = Instantiate( prefab );
		T component = newClone.GetComponent<T>();
		// When the component is missing, the clone stays active and outside the pool; only null
		// reaches the caller.
		if( component == null ) {
			Debug.LogError("is not contain Componet : " + typeof(T));
			return null;
		}
		
		return component;
	}
	
	public static void Destroy(GameObject pooled) {
		if( _Pools.ContainsKey( pooled.name ) ) {
			Queue<GameObject> pool = _Pools[ pooled.name ];
			// Returning an object that is already queued is ignored, so it can't be handed out
			// twice.
			if( pool.Contains( pooled ) ) {
				return;
			}
			
			pooled.SetActive( false );
			pool.Enqueue( pooled );
		} else {
			// Objects whose name has no pool, such as ones never made here or made before Clear,
			// are destroyed outright.
			GameObject.Destroy( pooled );
		}
		
	}
	
	/// <summary>
	/// Only queued clones are destroyed. Clones still in use survive, and because their pools are
	/// gone, a later Destroy removes them instead of pooling them.
	/// </summary>
	public static void Clear() {
		foreach( Queue<GameObject> pool in _Pools.Values ) {
			while( pool.Count > 0 ) {
				GameObject gameObject = pool.Dequeue();
				if( gameObject != null ) {
					GameObject.Destroy( gameObject );
				}
			}
		}
		
		_Pools.Clear();
	}
	
	
	
}
