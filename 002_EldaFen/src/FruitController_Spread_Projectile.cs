/*
 * Holds per-projectile state for FruitController_Spread; Awake caches the transform and collider
 * during Instantiate, before Split uses them.
 */
using UnityEngine;

public class FruitController_Spread_Projectile : MonoBehaviour {
	[HideInInspector]
	public Transform			_transform;
	[HideInInspector]
	public SphereCollider		colliderSphere;

	[HideInInspector]
	public Vector3 speed;
	[HideInInspector]
	public Vector3 positionPrevious;

	private void Awake() {
		_transform		= transform;
		colliderSphere	= GetComponent<SphereCollider>();
	}
}
