using UnityEngine;


/// <summary>
/// Falls until it touches layer 8, then waits to be carried. It destroys itself after 20 seconds
/// unless it has been picked up.
/// </summary>
public class PowerupController : MonoBehaviour
{
	private enum PowerupState
	{
		isFalling=0,
		isReadyToPickUp=1,
		isPickedUp=2,
		isDamaged=3
	}
	
	private PowerupState powerupState;
	public PowerUp powerupType;

	public ParticleSystem particleObj;

	void Start()
	{
		powerupState = PowerupState.isFalling;
		// When this fires, a powerup that is still falling or lying on the ground is destroyed. A
		// carried one survives.
		Invoke("DestroyIfNotPickedUp",20.0f);
	}
	
	public bool IsPowerupReadyToPickUp()
	{
		return powerupState == PowerupState.isReadyToPickUp;
	}
	
	/// <summary>
	/// Detaches from the carrier and hands the object back to physics, with rotation free, so it
	/// can fall and tumble.
	/// </summary>
	public void IsDrunk()
	{
		transform.parent = null;
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().freezeRotation = false;
	}
	
	public void IsPickedUp(Transform carryJoint, string playerName, Avatar playerScript)
	{
		// Error Check: If the powerup is not ready to be picked up, then show warning and stop.
		if (powerupState != PowerupState.isReadyToPickUp)
		{
			Debug.LogWarning(this.name + "- IsPickedUp(): Powerup " + this.name + " was not ready to pick up before trying to pickup!");
			return;
		}	
		
		// The powerups parent is now the players carry joint.
		transform.parent = carryJoint;
		
		// The position and rotation are set to the position and rotation of the carryJoint.
		transform.localPosition = Vector3.zero;
		transform.transform.localEulerAngles = Vector3.zero;
		// Setting transform.parent keeps the world scale, so the local scale is reset here to
		// match the joint.
		transform.localScale = Vector3.one;
		
		// The state of the powerup is changed to indicate it is out of the level now and is on the player.
		powerupState = PowerupState.isPickedUp;
	}
	
	// When the powerup hits the ground, lock it to that surface and prepare it to be picked up.
	void OnCollisionEnter(Collision collision)
	{	
		GameObject collisionObject = collision.gameObject;
		if(powerupState == PowerupState.isFalling)
		{
			// Only contact with layer 8 lands it. Once it leaves the falling state, later
			// collisions change nothing.
			if(collisionObject.layer == GlobalReference.LAYER_FLOOR)
			{
				GetComponent<Rigidbody>().isKinematic = true;
				powerupState = PowerupState.isReadyToPickUp;
			}
		}
	}

	private void DestroyIfNotPickedUp() 
	{
		if (powerupState == PowerupState.isFalling || powerupState == PowerupState.isReadyToPickUp)
		{
			Destroy(gameObject);
		}
	}
	
	private void DestroyIfDamaged() 
	{
		Destroy(gameObject);
	}
}
