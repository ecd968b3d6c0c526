using UnityEngine;

/// <summary>
/// The level's scenery. Load puts the current level's environment prefab into the scene; its
/// container holds the ground the fruit and the characters stand on, and the level's music.
/// </summary>
public class Environment : MonoBehaviour
{
	[HideInInspector]
	public EnvironmentContainer container;
	
	/// <summary>
	/// The 0..1 fraction of health the game last reported.
	/// </summary>
	[HideInInspector]
	public float ratio;
	
	private void Awake()
	{
		GameGlobal.environment = this;
	}
	
	public void Load()
	{
		DataLevelEnvironment data = GlobalReference.data.levels.level.environment;
		
		GameObject scenery = Instantiate(Resources.Load(data.path) as GameObject, data.offset, Quaternion.Euler(0f, data.rotation, 0f));
		scenery.transform.parent = transform;
		
		container = scenery.GetComponent<EnvironmentContainer>();
		
		if (container.music != null)
		{
			GameGlobal.audio.Music_Loaded(container.music);
		}
	}
	
	public void Set(float pRatio)
	{
		ratio = pRatio;
	}
}
