using UnityEngine;

/// <summary>
/// A button on this object's Collider. Start registers it with the camera above it (or
/// Camera.main); its touches reach the overridable Input_Pressed, Input_Released and
/// Input_Canceled.
/// </summary>
public class InputColliderTouchButton : MonoBehaviour
{
	public InputColliderTouch touch;

	protected void Start ()
	{
		Camera camera = UnityHelper.FindCameraUpTree(gameObject);
		camera = camera == null ? Camera.main : camera;
		touch = InputManager.Collider_Add(GetComponent<Collider>(), camera, Input_Pressed, Input_Released, Input_Canceled);
	}

	protected void OnDestroy ()
	{
		InputManager.Collider_Remove(touch);
	}

	protected virtual void Input_Pressed ()
	{
	}

	protected virtual void Input_Released ()
	{
	}

	protected virtual void Input_Canceled ()
	{
	}
}
