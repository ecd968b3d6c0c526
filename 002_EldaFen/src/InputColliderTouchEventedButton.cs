/*
 * Extends the touch button so each press, release or cancel first runs the base handling, then
 * calls the matching assigned EventObjectData, skipping any slot left null.
 */
using UnityEngine;

public class InputColliderTouchEventedButton : InputColliderTouchButton 
{
	public EventObjectData eventPressed = null;
	public EventObjectData eventReleased = null;
	public EventObjectData eventCanceled = null;

	protected override void Input_Pressed ()
	{
		base.Input_Pressed ();

		if (this.eventPressed != null) this.eventPressed.Call ();
	}

	protected override void Input_Released ()
	{
		base.Input_Released ();

		if (this.eventReleased != null) this.eventReleased.Call ();
	}

	protected override void Input_Canceled ()
	{
		base.Input_Canceled ();
		
		if (this.eventCanceled != null) this.eventCanceled.Call ();
	}
}
