using UnityEngine;

/// <summary>
/// The common collider button: raises __pressed and __released with its own game object.
/// </summary>
public class UIButton : InputColliderTouchButton
{
	public event System.Action<GameObject> __pressed;
	public event System.Action<GameObject> __released;

	protected override void Input_Pressed ()
	{
		base.Input_Pressed ();

		if (this.__pressed != null) this.__pressed (gameObject);
	}

	protected override void Input_Released ()
	{
		base.Input_Released ();

		if (this.__released != null) this.__released (gameObject);
	}
}
