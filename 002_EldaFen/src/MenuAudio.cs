using UnityEngine;

public class MenuAudio : AudioManager
{
	public const string CHANNEL_SFX = "SFX";
	
	public override void Awake()
	{
		base.Awake();
		// Registers this instance so the menu dialogs reach it through MenuGlobal.audio.
		MenuGlobal.audio = this;
		
		// The effects channel is seeded from the saved setting; "VOLUME FX" only brings later changes.
		GetChannel(CHANNEL_SFX).volume = GlobalReference.data.player.volumeFX;
	}
	
	protected override void Events_Set()
	{
		base.Events_Set();
		EventManager.AddListener("VOLUME FX", Event_Volume_FX);
	}
	
	protected override void Events_Clear()
	{
		base.Events_Clear();
		EventManager.RemoveListener("VOLUME FX", Event_Volume_FX);
	}
	
	private void Event_Volume_FX(object oData)
	{
		GetChannel(CHANNEL_SFX).volume = (float)oData;
	}
}
