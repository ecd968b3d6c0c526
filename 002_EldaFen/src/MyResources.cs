using UnityEngine;

/// <summary>
/// Sits on the ManagedResources prefab that ResourcesManager keeps across scenes, and holds the
/// textures shared by the scenes.
/// </summary>
public class MyResources : MonoBehaviour
{
	public static MyResources instance;

	public Texture[] bottleTextures;

	private void Awake()
	{
		instance = this;
	}

	public Texture GetRandomBottleTexture()
	{
		return bottleTextures[Random.Range(0, bottleTextures.Length)];
	}
}
