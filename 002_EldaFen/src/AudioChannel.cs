/*
 * Groups a pool of AudioPlayer components under a shared volume and pitch, and hands each new
 * sound to the next player in turn.
 */
using UnityEngine;

[System.Serializable]
public class AudioChannel {

	public string name;
	public AudioPlayer[] players;

	private float _volume = 1;
	public float volume
	{
		get
		{
			return _volume;
		}
		set
		{
			if (value!=_volume)
			{
				_volume = value;

				for (int i=0; i<players.Length; ++i)
				{
					players[i].RefreshVolume();
				}
			}
		}
	}

	private float _pitch = 1;
	public float pitch
	{
		get
		{
			return _pitch;
		}
		set
		{
			if (value!=_pitch)
			{
				_pitch = value;

				for (int i=0; i<players.Length; ++i)
				{
					players[i].RefreshPitch();
				}
			}
		}
	}

	private int index;

	public void Init()
	{
		for (int i=0; i<players.Length; ++i)
		{
			players[i].Init(this);
		}
	}

	public AudioPlayer Play(AudioClip pClip, bool pLoop, float pVolume, float pPitch, AudioPlayerEvent[] pEvents)
	{
		// The index advances before use, so with three players the first calls use slots 1, 2, 0.
		// A player that is still sounding is restarted, and an empty pool makes the modulo throw.
		index++;
		index%=players.Length;

		players[index].Play(pClip, pLoop, pVolume, pPitch, pEvents);
		
		return players[index];
	}

	public void Dispose()
	{
		players = null;
	}

}
