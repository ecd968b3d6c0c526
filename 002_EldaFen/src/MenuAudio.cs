using UnityEngine;

public class MenuAudio : AudioManager
{
	public override void Awake()
	{
		base.Awake();
		// Registers this instance so the menu dialogs reach it through MenuGlobal.audio.
		MenuGlobal.audio = this;
	}
}
