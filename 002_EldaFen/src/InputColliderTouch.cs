using UnityEngine;

/// <summary>
/// One collider registered with InputManager. Pressed remembers the finger; Released and Canceled
/// lift it. Each only raises its event; InputManager decides when the touch changed.
/// </summary>
public class InputColliderTouch
{
	public delegate void InputColliderTouchCallback();

	public Collider collider;
	public bool active = true;
	public bool down;
	public int index;

	public event InputColliderTouchCallback __pressed = null;
	public event InputColliderTouchCallback __released = null;
	public event InputColliderTouchCallback __canceled = null;

	public InputColliderTouch(Collider pCollider)
	{
		this.collider = pCollider;
	}

	public void Dispose()
	{
		this.__pressed = null;
		this.__released = null;
		this.__canceled = null;
	}

	public void Pressed(int pFinger)
	{
		this.down = true;
		this.index = pFinger;
		if (this.__pressed != null) this.__pressed ();
	}

	public void Released()
	{
		this.down = false;
		if (this.__released != null) this.__released ();
	}

	public void Canceled()
	{
		this.down = false;
		if (this.__canceled != null) this.__canceled ();
	}
}
