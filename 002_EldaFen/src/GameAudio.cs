/*
 * Extends AudioManager with game-wide sound. On Awake it registers itself as GameGlobal.audio and
 * applies the saved effect and music volumes. It drives one music player through fade-in and
 * fade-out, and it updates channel volumes when "VOLUME FX" or "VOLUME MUSIC" events arrive.
 */
using UnityEngine;

public class GameAudio : AudioManager {
	
	
	
	public const string CHANNEL_SFX = "SFX";
	public const string CHANNEL_SFX_ALT = "SFX ALT";
	public const string CHANNEL_MUSIC = "MUSIC";
	
	
	
	AudioPlayer musicPlayer;
	
	
	
	public override void Awake() {
		base.Awake();
		
		GameGlobal.audio = this;
		
		GetChannel( CHANNEL_SFX ).volume = GlobalReference.data.player.volumeFX;
		GetChannel( CHANNEL_MUSIC ).volume = GlobalReference.data.player.volumeMusic;
	}
	
	public void Music_Loaded( AudioClip pMusic ) {
		AddClip( "Music", pMusic, true );
	}
	
	public void Music_FadeIn() {
		// A player that is still playing is reused and only faded again, so the clip is not
		// started twice.
		if( musicPlayer == null || !musicPlayer.playing ) {
			musicPlayer = PlayClip( "Music", CHANNEL_MUSIC );
		}
		
		musicPlayer.Fade( 2, new Range( 0, 1 ), null );
	}
	
	public void Music_FadeOut( float pTime = 1 ) {
		if( musicPlayer && musicPlayer.playing ) {
			// Stops the player only once the fade ends; does nothing when no music is playing.
			musicPlayer.Fade( pTime, new Range( 1, 0 ), delegate() {
				musicPlayer.Stop();
			});
		}
	}
	
	protected override void Events_Set() {
		base.Events_Set();
		EventManager.AddListener( "VOLUME FX", Event_Volume_FX );
		EventManager.AddListener( "VOLUME MUSIC", Event_Volume_Music );
	}
	
	protected override void Events_Clear() {
		base.Events_Clear();
		EventManager.RemoveListener( "VOLUME FX", Event_Volume_FX );
		EventManager.RemoveListener( "VOLUME MUSIC", Event_Volume_Music );
	}
	
	void Event_Volume_FX( object oData ) {
		// The event data must be a boxed float, or the cast throws.
		float data = (float)oData;
		AudioChannel channel = GetChannel( CHANNEL_SFX );
		channel.volume = data;
	}
	
	void Event_Volume_Music( object oData ) {
		float data = (float)oData;
		AudioChannel channel = GetChannel( CHANNEL_MUSIC );
		channel.volume = data;
	}
}
