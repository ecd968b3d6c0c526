/*
 * Starts the "idle" clip at a random point in its length so copies of the object don't move in
 * sync.
 */
using UnityEngine;

[System.Serializable]
public class script_start_random_anim : MonoBehaviour {
	public script_start_random_anim() {
	}
	public virtual void Start() {
		this.GetComponent<Animation>()["idle"].time = Random.Range(0, this.GetComponent<Animation>()["idle"].length);
		this.GetComponent<Animation>().Play("idle");
	}
	public virtual void Main() {
	}
}
