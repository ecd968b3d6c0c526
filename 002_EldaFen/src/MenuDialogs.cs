using System;
using UnityEngine;

[Serializable]
public class MenuDialogs : DialogManager
{
	protected override void Awake()
	{
		base.Awake();
		// Registers itself as MenuGlobal.dialogs, through which the menu dialogs open each other.
		MenuGlobal.dialogs = this;
	}

	/// <summary>
	/// The menu scene has no controller of its own, so its dialogs close the loading screen and
	/// open Main, as Map and GameManager do for theirs.
	/// </summary>
	private void Start()
	{
		GlobalReference.global.Load_Complete();

		Open(MenuGlobal.DIALOGS_MAIN);
	}
}
