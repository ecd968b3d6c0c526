/*
 * Registers its collider with InputManager on the manager's camera, and Show and Hide toggle that
 * registration together with the object. All three callbacks go to the same handler.
 */
using UnityEngine;

public class DialogBlocker : MonoBehaviour {

	public DialogManager manager;

	protected InputColliderTouch touch;
	
	protected virtual void Awake ()
	{
		// The manager must be set before Awake, because its camera is read here.
		touch = InputManager.Collider_Add(GetComponent<Collider>(), manager.camera, new InputColliderTouch.InputColliderTouchCallback(Input_Touch), new InputColliderTouch.InputColliderTouchCallback(Input_Touch), new InputColliderTouch.InputColliderTouchCallback(Input_Touch));
	}

	protected virtual void OnDestroy()
	{
		InputManager.Collider_Remove(touch);
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		touch.active = true;
	}
	
	public virtual void Hide()
	{
		if (touch!=null)
		{
			touch.active = false;
		}

		gameObject.SetActive(false);
	}

	private void Input_Touch()
	{
	}
}
