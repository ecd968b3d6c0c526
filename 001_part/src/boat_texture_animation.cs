/*
 * Scrolls the main texture of this object's material over time, ten times faster vertically than
 * horizontally.
 */
using UnityEngine;

[System.Serializable]
public class boat_texture_animation : MonoBehaviour {

	public float scrollSpeed;

	public boat_texture_animation() {

		scrollSpeed = 0.1f;

	}

	public virtual void Update() {
		var offset = (Time.time*scrollSpeed);
		// At 10 s with speed 0.1 the offset is (0.1, 1).
		this.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offset/10, offset));
	}
	public virtual void Main() {
	}
}
