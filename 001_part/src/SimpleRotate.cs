/*
 * Spins the object by setting its local Euler angles to speed times elapsed time, e.g. (40,30,10)
 * after two seconds.
 */
using UnityEngine;

[System.Serializable]
public class SimpleRotate : MonoBehaviour {
	public Vector3 speed;

	public SimpleRotate() {
		speed = new Vector3(20, 15, 5);
	}

	public virtual void Update() {
		this.transform.localEulerAngles = (speed*Time.time);
	}
	public virtual void Main() {
	}
}
