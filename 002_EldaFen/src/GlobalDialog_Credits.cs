/*
 * Credits dialog whose close button is hooked only while it is open.
 */
using UnityEngine;

public class GlobalDialog_Credits : Dialog
{
	public UIButton		buttonClose;
	
	public override void Open ()
	{
		base.Open();
		
		Events_Set();
	}
	
	public override void Close ()
	{
		base.Close();
		
		Events_Clear();
	}
	
	public void	Events_Set ()
	{
		buttonClose.__released += Event_Button_Close;
	}
	
	private void	Events_Clear ()
	{
		buttonClose.__released -= Event_Button_Close;
	}
	
	private void	Event_Button_Close (GameObject pButton)
	{
		// Closes through the dialog manager rather than calling Close directly.
		manager.Close(this);
	}
}
