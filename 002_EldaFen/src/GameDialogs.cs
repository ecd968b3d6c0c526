/*
 * Registers this DialogManager as GameGlobal.dialogs once the base Awake has run.
 */
using UnityEngine;
using System;

[Serializable]
public class GameDialogs : DialogManager {
	protected override void Awake () {
		base.Awake ();
		Debug.Log("Setting Game global dialogs");
		GameGlobal.dialogs = this;
	}

}
