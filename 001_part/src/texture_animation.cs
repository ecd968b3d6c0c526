/*
 * Scrolls a chosen texture channel of this object's material by elapsed time times separate x and
 * y speeds.
 */
using UnityEngine;

[System.Serializable]
public class texture_animation : MonoBehaviour {

	public float scrollSpeed;
	public string textureChannel;
	public float scrollSpeedX;

	public texture_animation() {
		scrollSpeed = 0.1f;
		textureChannel = "_MainTex";
	}

	public virtual void Update() {
		// scrollSpeedX starts at zero, so only vertical scrolling happens unless it is set.
		var offset = new Vector2(Time.time*scrollSpeedX, Time.time*scrollSpeed);
		this.GetComponent<Renderer>().material.SetTextureOffset(textureChannel, offset);
	}
	public virtual void Main() {
	}
}
