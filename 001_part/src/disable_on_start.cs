/*
 * Deactivates its whole game object as soon as the component starts.
 */
using UnityEngine;

[System.Serializable]
public class disable_on_start : MonoBehaviour {
	public disable_on_start() {
	}
	public virtual void Start() {
		this.gameObject.SetActive(false);
	}
	public virtual void Main() {
	}
}
