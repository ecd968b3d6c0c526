/*
 * Global audio manager that registers itself as GlobalReference.audio, applies the saved effect
 * and music volumes to their channels, fades music in on start and follows volume events.
 */
using System;

public class GlobalAudio : AudioManager
{
	//////////////////////////////////////////////
	//	Class Members
	//////////////////////////////////////////////

	public AudioPlayer musicPlayer;
	public const string CHANNEL_SFX 	 = "SFX";
	public const string CHANNEL_MUSIC 	 = "MUSIC";

	public override void Awake()
	{
		base.Awake();
		GlobalReference.audio = this;
		
		GetChannel(CHANNEL_SFX).volume 		= GlobalReference.data.player.volumeFX;
		GetChannel(CHANNEL_MUSIC).volume 	= GlobalReference.data.player.volumeMusic;
	}
	
	public override void Start()
	{
		base.Start();
		
		Music_FadeIn(8);
	}
	
	/// <summary>
	/// Starts a new "Music" clip only if no player exists or it has stopped, then fades it from 0
	/// to 1 over pTime; Start passes 8, other callers default to 2.
	/// </summary>
	public void		Music_FadeIn (float pTime = 2)
	{
		if (musicPlayer == null || !musicPlayer.playing)
			musicPlayer				= PlayClip("Music", CHANNEL_MUSIC);
		
		musicPlayer.Fade(pTime, new Range(0, 1), null);
	}
	
	public void		Music_FadeOut (System.Action pCallback)
	{
		// With music playing, fades 1 to 0 over 2, stops it, then calls back; otherwise the
		// callback runs at once, so callers get it either way.
		if (musicPlayer != null && musicPlayer.playing)
		{
			musicPlayer.Fade(2, new Range(1, 0), delegate {
					musicPlayer.Stop();
					if (pCallback != null)
						pCallback();
			});
		}
		else
		{
			if (pCallback != null)
				pCallback();
		}
	}
	
	#region Events
	
	protected override void Events_Set()
	{
		base.Events_Set();
		
		EventManager.AddListener("VOLUME FX", this.Event_Volume_FX);
		EventManager.AddListener("VOLUME MUSIC", this.Event_Volume_Music);
	}
	
	protected override void Events_Clear()
	{
		base.Events_Clear();
		
		EventManager.RemoveListener("VOLUME FX", this.Event_Volume_FX);
		EventManager.RemoveListener("VOLUME MUSIC", this.Event_Volume_Music);
	}
	
	private void Event_Volume_FX (object oData)
	{
		// The payload must be a boxed float; any other type throws an InvalidCastException on
		// unboxing.
		float pData = (float)oData;
		AudioChannel channel = GetChannel(GlobalAudio.CHANNEL_SFX);
		channel.volume = pData;
		
	}
	
	private void Event_Volume_Music (object oData)
	{
		float pData = (float)oData;
		AudioChannel channel = GetChannel(GlobalAudio.CHANNEL_MUSIC);
		channel.volume = pData;
		
	}
	
	#endregion
	
}
