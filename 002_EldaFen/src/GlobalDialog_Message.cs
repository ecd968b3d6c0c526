/*
 * Base message dialog: uppercases and shows a title and message and closes from its button. Button
 * hooking is virtual so subclasses can add their own buttons.
 */
using UnityEngine;
using System;

public class GlobalDialog_Message : Dialog
{
	public UIButton		buttonClose;
	
	public FontSelector	title;
	public FontSelector	message;
	
	#region Methods
	
	/// <summary>
	/// Unhooks the button if the object is destroyed while still open.
	/// </summary>
	void OnDestroy ()
	{			
		Events_Clear();
	}

	public override void	Open ()
	{
		base.Open();
		
		Events_Set();
	}
	
	public override void	Close ()
	{
		base.Close();
		
		Events_Clear();
	}
	
	public virtual void	Set (string pTitle, string pMessage)
	{
		title.SetText(pTitle.ToUpper(), false, ELanguage.None);
		message.SetText(pMessage.ToUpper(), false, ELanguage.None);
	}
	
	#endregion
	
	#region Events
	
	protected virtual void	Events_Set ()
	{
		buttonClose.__released += Event_Button_Close;
	}
	
	protected virtual void	Events_Clear ()
	{
		buttonClose.__released -= Event_Button_Close;
	}
	
	protected virtual void	Event_Button_Close (GameObject pButton)
	{
		Close();
	}
	
	#endregion
}
