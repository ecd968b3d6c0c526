/*
 * Plays one clip at a time on its AudioSource and scales its own volume and pitch by its
 * channel's. It fires timed callbacks as playback passes them and fades volume through the
 * required TweenerVolume.
 */
using UnityEngine;

[RequireComponent(typeof(TweenerVolume))]
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {

	private AudioChannel channel;

	[HideInInspector]
	public float time;
	[HideInInspector]
	public bool playing;

	private float _volume;
	/// <summary>
	/// Effective volume is the clip volume times the channel volume, e.g. 0.5 × 0.8 = 0.4. Without
	/// a channel, the clip volume is used alone.
	/// </summary>
	public float volume
	{
		get
		{
			float _vol = _volume;

			if (channel!=null)
			{
				_vol*=channel.volume;
			}

			return _vol;
		}
	}

	private float _pitch;
	public float pitch
	{
		get
		{
			float _val = _pitch;

			if (channel!=null)
			{
				_val*=channel.pitch;
			}

			return _val;
		}
	}
	
	private TweenerVolume volumeTransform;
	private AudioPlayerEvent[] events;

	public void Awake()
	{
		volumeTransform = GetComponent<TweenerVolume>();
		volumeTransform.player = this;
	}

	public void OnDestroy()
	{
	}
	
	public void Update()
	{
		if (playing)
		{
			int _index;
			float _time = GetComponent<AudioSource>().time;

			if(events!=null)
			{
				for (_index=0; _index<events.Length; ++_index)
				{
					// An event fires when its time lies between last frame's playback time and
					// this frame's, both ends included. For example, with time 0.9 and _time 1.05,
					// an event at 1.0 fires.
					if (events[_index].time>=time && events[_index].time<=_time)
					{
						events[_index].__action();
						// A callback may call Events_Clear, which nulls the array, so the loop
						// stops rather than index a null array.
						if (events==null)
						{
							break;
						}
					}
				}
			}
			time = _time;

			// Once the source stops by itself, playing is cleared, which also stops RefreshVolume
			// and RefreshPitch from touching the source.
			if (!GetComponent<AudioSource>().isPlaying)
			{
				Completed();
			}
		}
	}

	public void Init(AudioChannel pChannel)
	{
		channel = pChannel;
	}
	
	public void Play(AudioClip pClip)
	{
		Play(pClip, false, 1, 1, null);
	}

	public void Play(AudioClip pClip, bool pLoop, float pVolume, float pPitch, AudioPlayerEvent[] pEvents)
	{
		// reset if already playing
		GetComponent<AudioSource>().Stop();
		
		// adjust clip volume
		_volume = pVolume;
		_pitch = pPitch;
		
		// assign clip and options
		GetComponent<AudioSource>().clip = pClip;
		GetComponent<AudioSource>().loop = pLoop;
		
		// configure channel
		GetComponent<AudioSource>().volume = volume;
		GetComponent<AudioSource>().pitch = pitch;
		
		// assign events
		events = pEvents;
		
		// start play back
		GetComponent<AudioSource>().Play();

		// flag as playing
		playing = true;
		
		// prep the time
		time = 0;
	}
	
	public void Stop()
	{
		GetComponent<AudioSource>().Stop();
		
		playing = false;
	}

	private void Completed()
	{
		playing = false;
	}

	public void Fade(float pTime, Range pRange, System.Action pCompleted=null)
	{
		volumeTransform.Play(pRange, pTime);
		volumeTransform.__completed = pCompleted;
	}

	public void RefreshVolume()
	{
		if (playing)
		{
			GetComponent<AudioSource>().volume = volume;
		}
	}

	public void RefreshPitch()
	{
		if (playing)
		{
			GetComponent<AudioSource>().pitch = pitch;
		}
	}
	
	public void Events_Clear()
	{
		events = null;

		volumeTransform.__started = null;
		volumeTransform.__completed = null;
	}

}
