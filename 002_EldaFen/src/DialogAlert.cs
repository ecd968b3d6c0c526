/*
 * An alert dialog that, while open, registers a touch on buttonClose which asks its manager to
 * close the dialog. Close removes that touch registration.
 */
using UnityEngine;

public class DialogAlert : Dialog {

	public GameObject buttonClose;

	private InputColliderTouch touchClose;

	public override void Open()
	{
		base.Open();

		Input_Set();
	}

	public override void Close()
	{
		base.Close();

		Input_Clear();
	}

	public void Input_Set()
	{
		touchClose = InputManager.Collider_Add(buttonClose.GetComponent<Collider>(), UnityHelper.FindCameraUpTree (gameObject), new InputColliderTouch.InputColliderTouchCallback(Input_Close));
	}
	
	private void Input_Clear()
	{
		InputManager.Collider_Remove(touchClose);
	}
	
	private void Input_Close()
	{
		manager.Close(this);
	}
}
