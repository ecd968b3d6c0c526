/*
 * Pairs a playback time in seconds with a callback for AudioPlayer. Sort compares two events by
 * time, ascending, for use in list sorting.
 */
using UnityEngine;

[System.Serializable]
public class AudioPlayerEvent {

	public float time;
	public System.Action __action;

	public AudioPlayerEvent(float pTime, System.Action pAction)
	{
		time = pTime;
		__action = pAction;
	}

	public static int Sort(AudioPlayerEvent pA, AudioPlayerEvent pB)
	{
		return pA.time.CompareTo(pB.time);
	}

}
