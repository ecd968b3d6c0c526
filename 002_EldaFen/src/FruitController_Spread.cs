/*
 * Once a throw passes 20% of its time, the fruit bursts into projectileCount child projectiles.
 * They drift with random velocities while the parent keeps following the throw path. The main mesh
 * is hidden and its collider shrunk, and from then on collision sweeps run per projectile. A
 * projectile that hits something is destroyed while the rest fly on, and Dispose destroys any that
 * remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class FruitController_Spread : FruitController {
	private const float SPLIT_Z	= 0f;

	private static readonly Range SPLIT_SCALE_RATIO	= new Range(0.7f, 1f);
	private static readonly Vector3 SPLIT_SCALE		= new Vector3(0.6f, 0.6f, 0.6f);

	//--------------------
	// Public
	//--------------------	

	public GameObject projectile;
	public int projectileCount;

	//--------------------
	// Protected
	//--------------------	

	private bool split = false;
	private float splitRatioStart;
	private List<FruitController_Spread_Projectile> projectiles = new List<FruitController_Spread_Projectile>();

	protected override void Throw_Lerp(float pRatio) {
		base.Throw_Lerp(pRatio);

		if (!split && pRatio > 0.2f) {
			Split(pRatio);
		}

		if (split) {
			Split_Update(pRatio);
		}
	}

	protected override void Throw_CheckCollision() {
		if (split) {
			for (int i = 0; i < projectiles.Count; i++) {
				// Each projectile is swept from where it was at the last Split_Update to where it
				// is now; the first sweep after the split starts at throwFrom.
				_collisionDirection = projectiles[i]._transform.position - projectiles[i].positionPrevious;
				float _distance = _collisionDirection.magnitude;
				_collisionDirection.Normalize();
				
				_collisionRay.origin = projectiles[i].positionPrevious;
				_collisionRay.direction = _collisionDirection;
				
				bool _isHit = Physics.SphereCast(_collisionRay, projectiles[i].colliderSphere.radius, out _collisionHit, _distance, LAYERMASK_COLLIDEABLE);
				if (_isHit) {
					//what did we hit?
					switch (_collisionHit.transform.gameObject.layer) {
					case GlobalReference.LAYER_PLAYER:
						AI _aTarget = _collisionHit.transform.gameObject.GetComponent<AI>();
						// An AI hit is reported with the parent fruit, and the throw is not
						// stopped.
						_aTarget.Event_Fruit_Hit(this);
						break;
					case GlobalReference.LAYER_OBSTACLES:
						break;
					default:
						break;
					}

					//remove
					Destroy(projectiles[i].gameObject);
					projectiles.RemoveAt(i);
					// Steps back after RemoveAt, so the element that moved into slot i is checked
					// too.
					i--;
				}
			}
		}
	}

	protected override void Dispose() {
		for (int i = 0; i < projectiles.Count; i++) {
			if (projectiles[i] != null && projectiles[i].gameObject != null) {
				Destroy(projectiles[i].gameObject);
			}
		}

		projectiles.Clear();

		base.Dispose();
	}

	//--------------------
	// Split
	//--------------------

	private void Split(float pRatio) {
		//stop the particles
		Particles_Trail_Destroy();

		particlesExplode.Play();

		split = true;

		splitRatioStart = pRatio;

		fruitObj.gameObject.SetActive(false);

		colliderSphere.radius = 0.000001f;

		projectiles = new List<FruitController_Spread_Projectile>();
		for (int i = 0; i < projectileCount; i++) {
			//create the gameObject and assign the script
			FruitController_Spread_Projectile _projectile = Instantiate(projectile).GetComponent<FruitController_Spread_Projectile>();
			
			//setup the transform
			_projectile._transform.parent 		= transform;
			// Each projectile starts within 0.1 units of the centre and moves in the parent's
			// local space with its own speed of up to 1.5 per axis.
			_projectile._transform.localPosition	= Random.onUnitSphere * 0.1f;
			
			//speed
			_projectile.speed = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f));

			//position
			_projectile.positionPrevious = throwFrom;

			//add to our list
			projectiles.Add(_projectile);
		}
	}

	private void Split_Update(float pRatio) {
		// Progress since the split, rescaled to 0..1 over the rest of the flight: a split at 0.25
		// and pRatio 0.625 give 0.375 / 0.75 = 0.5.
		float splitRatio = (pRatio - splitRatioStart) / (1f - splitRatioStart);

		// Projectiles stay at SPLIT_SCALE until the split progress enters SPLIT_SCALE_RATIO, then
		// shrink toward zero by the end of the flight.
		float splitRatioClamp = Mathf.Clamp(SPLIT_SCALE_RATIO.Ratio(splitRatio), 0f, 1f);
		
		for (int i = 0; i < projectiles.Count; i++) {
			projectiles[i].positionPrevious = projectiles[i]._transform.position;

			projectiles[i]._transform.localScale	= Vector3.Lerp(SPLIT_SCALE, Vector3.zero, splitRatioClamp);
			projectiles[i]._transform.localPosition += projectiles[i].speed * Time.deltaTime;
		}
	}
}
