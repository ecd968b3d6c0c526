/*
 * A named, serializable set of AudioPlayerClip entries, which AudioManager registers by name.
 */
using UnityEngine;

[System.Serializable]
public class AudioDropbag {

	public string name;
	public AudioPlayerClip[] clips;
	private int index = 0;
	
	public AudioDropbag()
	{
	}
}
