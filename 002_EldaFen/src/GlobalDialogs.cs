/*
 * Dialog manager that publishes itself as GlobalReference.dialogs when it wakes.
 */
using UnityEngine;

[System.Serializable]
public class GlobalDialogs : DialogManager
{
	protected override void Awake () {
		base.Awake();

		GlobalReference.dialogs = this;
	}
}
