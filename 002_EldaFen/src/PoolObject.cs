/*
 * Base class for objects in the "ObjectPool" pool. Unity's Start and Update are routed to the
 * overridable Started and Updated, and Reset reruns Started. Despawning hands the transform back
 * to that pool, either at once or after a delay.
 */
using UnityEngine;
using System.Collections;

public class PoolObject : MonoBehaviour{
	
	public PoolObject(){}
	
	protected virtual void Started(){}	
	
	// Update is called once per frame
	protected virtual void Updated(){}
	
	
	void Start(){ Started(); }
	
	// Update is called once per frame
	void Update(){ Updated(); }
	
	
	public virtual void Reset() { 	
		Started();
	}
	
	public virtual void DeSpawn() {
		PoolManager.Pools["ObjectPool"].Despawn (transform);
	}	
	
	public virtual void Spawn() {
	}
	public virtual void Spawn(float despawnTime){
		StartCoroutine (DeSpawnWithDelay(despawnTime));
	}
	
	public virtual void DeSpawnWithScale(Vector3 newScale, float delay ){

	}
	public virtual void DeSpawn(float delay ){
		if (gameObject.activeSelf) {
			StartCoroutine (DeSpawnWithDelay(delay));		
		}
	}	
	
	protected virtual IEnumerator DeSpawnWithDelay(float delay ){
		
		yield return new WaitForSeconds(delay);				
		// Checked again after the wait, because the object may have been deactivated during the
		// delay.
		if (gameObject.activeSelf) {
			PoolManager.Pools["ObjectPool"].Despawn (transform);
		}
	}
}
