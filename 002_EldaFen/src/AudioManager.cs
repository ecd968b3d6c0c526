/*
 * On Awake, registers the channels, clips and dropbags assigned in the inspector into name-keyed
 * dictionaries, then plays clips on channels either by object or by name. Each PlayClip overload
 * passes a clip's sound, loop flag and events to AudioChannel.Play. Volume and pitch come from the
 * arguments or from Random on the clip's ranges. Start and OnDestroy call the virtual Events_Set
 * and Events_Clear hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	
	public AudioChannel[] channels;
	public AudioPlayerClip[] clips;
	public AudioDropbag[] dropbags;

	private Dictionary<string, AudioChannel> _channels = new Dictionary<string, AudioChannel>();
	private Dictionary<string, AudioPlayerClip> _clips = new Dictionary<string, AudioPlayerClip>();
	private Dictionary<string, AudioDropbag> _dropbags = new Dictionary<string, AudioDropbag>();
	
	public virtual void Awake()
	{
		Init();
	}

	public virtual void Start()
	{
		Events_Set();
	}
	
	public virtual void OnDestroy()
	{
		// Channels are disposed before the lookups are cleared and nulled, so the string-based
		// calls cannot be used after this.
		for (int i=0; i<channels.Length; ++i)
		{
			channels[i].Dispose();
			channels[i]=null;
		}

		_channels.Clear();
		_channels = null;

		_clips.Clear();
		_clips = null;

		_dropbags.Clear();
		_dropbags = null;

		Events_Clear();
	}

	private void Init()
	{
		_channels = new Dictionary<string, AudioChannel>();
		// Dictionary.Add throws on a repeated name, so every channel, clip and dropbag name must
		// be unique. Each channel is also initialised here so its players know their channel
		// before any Play.
		for (int i=0; i<channels.Length; ++i)
		{
			_channels.Add(channels[i].name, channels[i]);
			channels[i].Init();
		}

		_clips = new Dictionary<string, AudioPlayerClip>();
		for (int i=0; i<clips.Length; ++i)
		{
			_clips.Add(clips[i].name, clips[i]);
		}

		_dropbags = new Dictionary<string, AudioDropbag>();
		for (int i=0; i<dropbags.Length; ++i)
		{
			_dropbags.Add(dropbags[i].name, dropbags[i]);
		}
	}
	
	public AudioChannel GetChannel(string pName)
	{
		// The indexer throws KeyNotFoundException for an unknown name.
		return _channels[pName];
	}

	public AudioPlayerClip AddClip(string pName, AudioClip pClip, bool pLoop)
	{
		// The clip starts from Default values, so a clip added at runtime plays at volume 1 and
		// pitch 1. Adding a name that already exists throws.
		AudioPlayerClip _playerClip = new AudioPlayerClip();
		_playerClip.Default();
		_playerClip.name = pName;
		_playerClip.clip = pClip;
		_playerClip.loop = pLoop;

		_clips.Add(pName, _playerClip);

		return _playerClip;
	}

	public AudioPlayer PlayClip(AudioPlayerClip pClip, AudioChannel pChannel)
	{
		return pChannel.Play(pClip.clip, pClip.loop, pClip.volume.Random(), pClip.pitch.Random(), pClip.events);
	}

	public AudioPlayer PlayClip(AudioPlayerClip pClip, AudioChannel pChannel, float pVolume)
	{
		return pChannel.Play(pClip.clip, pClip.loop, pVolume, pClip.pitch.Random(), pClip.events);
	}
	
	public AudioPlayer PlayClip(AudioPlayerClip pClip, AudioChannel pChannel, AudioPlayerEvent[] pEvents)
	{
		return pChannel.Play(pClip.clip, pClip.loop, pClip.volume.Random(), pClip.pitch.Random(), pEvents);
	}

	public AudioPlayer PlayClip(string pClipName, string pChannelName, float pVolume, float pPitch)
	{
		AudioPlayerClip _clip = _clips[pClipName];
		AudioChannel _channel = _channels[pChannelName];

		return _channel.Play(_clip.clip, _clip.loop, pVolume, pPitch, _clip.events);
	}

	public AudioPlayer PlayClip(string pClipName, string pChannelName)
	{
		AudioPlayerClip _clip = _clips[pClipName];
		AudioChannel _channel = _channels[pChannelName];

		return _channel.Play(_clip.clip, _clip.loop, _clip.volume.Random(), _clip.pitch.Random(), _clip.events);
	}
    

    protected virtual void Events_Set()
	{
	}
	
	protected virtual void Events_Clear()
	{
	}
}
