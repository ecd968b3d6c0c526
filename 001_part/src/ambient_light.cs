/*
 * Overwrites the scene's global ambient light colour with the configured colour once, when the
 * component starts.
 */
using UnityEngine;

[System.Serializable]
public class ambient_light : MonoBehaviour {

	public Color ambient_color;

	public ambient_light() {

		ambient_color = new Color(0.59f, 0.41f, 0.24f, 255);

	}

	public virtual void Start() {
		RenderSettings.ambientLight = ambient_color;
	}
	public virtual void Main() {
	}
}
