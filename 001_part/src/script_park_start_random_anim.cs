/*
 * Starts the "breeze" clip at a random point in its length so copies of the object don't move in
 * sync.
 */
using UnityEngine;

[System.Serializable]
public class script_park_start_random_anim : MonoBehaviour {
	public script_park_start_random_anim() {
	}
	public virtual void Start() {
		this.GetComponent<Animation>()["breeze"].time = Random.Range(0, this.GetComponent<Animation>()["breeze"].length);
		this.GetComponent<Animation>().Play("breeze");
	}
	public virtual void Main() {
	}
}
