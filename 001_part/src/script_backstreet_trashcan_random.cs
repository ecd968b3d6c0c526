/*
 * Plays this object's animation, and its audio clip when an AudioSource exists, at random 10 to 29
 * second intervals for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class script_backstreet_trashcan_random : MonoBehaviour {
	public int renderSide;
	public Transform main_obj;
	private bool animationVisible=false;

	public script_backstreet_trashcan_random() {
	}

	public virtual IEnumerator Start() {
		// Side 1 needs a nonzero main_obj y angle, side 2 needs zero; otherwise the loop never
		// starts.
		if (renderSide == 1) {
			if (main_obj.localEulerAngles.y != 0) {
				animationVisible = true;
			}
		}
		else if (renderSide == 2) {
			if (main_obj.localEulerAngles.y == 0) {
				animationVisible = true;
			}
		}
		while(animationVisible) {
			yield return new WaitForSeconds(Random.Range(10, 30));
			this.GetComponent<Animation>().Play();
			if (this.GetComponent<AudioSource>()) {
				this.GetComponent<AudioSource>().PlayOneShot(this.GetComponent<AudioSource>().clip);
			}
		}
	}
	public virtual void Main() {
	}
}
