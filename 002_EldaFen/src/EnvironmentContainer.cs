using UnityEngine;

/// <summary>
/// Sits on the root of each scenery prefab that Environment loads.
/// </summary>
public class EnvironmentContainer : MonoBehaviour
{
	public Collider ground;
	public AudioClip music;
}
