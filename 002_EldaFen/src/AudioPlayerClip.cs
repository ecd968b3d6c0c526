/*
 * Inspector settings for one named clip: volume and pitch ranges that AudioManager samples on each
 * play, plus loop and events. Default resets the ranges, weight and loop but keeps name, clip and
 * events.
 */
using UnityEngine;

[System.Serializable]
public class AudioPlayerClip {
	
	public string name;
	public AudioClip clip;
	public Range volume = new Range(1f, 1f);
	public Range pan = new Range(0f, 0f);
	public Range pitch = new Range(1f, 1f);
	public float weight = 1f;
	public bool loop = false;
	[HideInInspector]
	public AudioPlayerEvent[] events;

	public void Default()
	{
		loop = false;
		volume = new Range(1f, 1f);
		pan = new Range(0f, 0f);
		pitch = new Range(1f, 1f);
		weight = 1f;
	}
	
}
