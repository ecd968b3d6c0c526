/*
 * Pairs one key code with an input scope and two subscriber lists; outside code invokes Pressed or
 * Released to notify listeners, and Dispose or Clear both drop all subscribers.
 */
using UnityEngine;

public class InputKey 
{
	public delegate void InputKeyCallback();

	public KeyCode key;
	public InputManager.InputScope scope = InputManager.InputScope.Scene;

	public event InputKeyCallback __pressed = null;
	public event InputKeyCallback __released = null;

	public InputKey(KeyCode pKey)
	{
		this.key = pKey;
	}

	public void Dispose()
	{
		this.__pressed = null;
		this.__released = null;
	}

	public void Pressed()
	{
		if (this.__pressed != null) this.__pressed ();
	}

	public void Released()
	{
		if (this.__released != null) this.__released ();
	}

	public void Clear()
	{
		this.__pressed = null;
		this.__released = null;
	}
}
