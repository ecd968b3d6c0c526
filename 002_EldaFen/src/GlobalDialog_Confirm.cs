/*
 * A message dialog with an extra okay button that runs a caller-supplied action and then closes.
 */
using UnityEngine;
using System;

public class GlobalDialog_Confirm : GlobalDialog_Message
{
	public UIButton		buttonOkay;
	
	private Action		__okay;
	
	public void Set (string pTitle, string pMessage, Action pOkay)
	{
		Set(pTitle, pMessage);
		__okay = pOkay;
	}
	
	protected override void Events_Set()
	{
		base.Events_Set();
		
		// Added on top of the base close-button handler.
		buttonOkay.__released += Event_Button_Okay;
	}
	
	protected override void Events_Clear()
	{
		base.Events_Clear();
		
		buttonOkay.__released -= Event_Button_Okay;
	}
	
	/// <summary>
	/// A null action still closes the dialog.
	/// </summary>
	private void Event_Button_Okay (GameObject pButton)
	{
		if (__okay != null)
			__okay();
		
		Close();
	}
}
