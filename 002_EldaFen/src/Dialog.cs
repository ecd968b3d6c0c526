/*
 * A dialog that opens and closes through a named Tweener when one is found, otherwise through a
 * legacy Animation clip, otherwise at once. It reports to its DialogManager when each step
 * finishes, so Init must supply the manager before Opened or Closed run. Closed notifies the
 * manager, fires the inspector and one-shot listeners, then destroys the game object.
 */
using UnityEngine;

public class Dialog : MonoBehaviour {
	
	public enum State{
		Closed,
		Opening,
		Open,
		Closing
	}

	public string name = string.Empty;

	public bool blocker = true;
	public bool overlay = true;
	public bool pause = true;
	public Range depth;

	public DialogAnimations animations;
	public DialogEvents events;

	protected bool active = true;

	public event System.Action __closed;
	public event System.Action __opened;

	protected DialogManager manager;

	public virtual void Init(DialogManager pManager)
	{
		manager = pManager;
	}

	protected virtual void Awake()
	{
		Events_Set();

		if (GetComponent<Animation>()==null)
		{
			Debug.LogWarning("Dialog : Dialog system does not appear to have the needed animation items");
		}
	}

	public virtual void Dispose()
	{
		Events_Clear();

		// Unity's bool test on this is false once the object is destroyed, so a second Dispose
		// does not call Destroy again.
		if (this)
		{
			Destroy(gameObject);
		}
	}

	public virtual void Open()
	{
		Debug.Log("Opening Dialog : " + gameObject.name);

		Show();

		events.open.Call();

		Tweener _tweener = TweenHelper.FindFromName(gameObject, animations.open);
		
		if (_tweener!=null)
		{
			_tweener.__completed = Event_Opened;
			
			_tweener.Play();
		}
		else if (GetComponent<Animation>()!=null)
		{
			// Sample applies the clip's pose at once. If Play fails, the dialog counts as opened
			// immediately; if the clip does play, Opened is not called here.
			bool _played = GetComponent<Animation>().Play(animations.open);
			
			GetComponent<Animation>().Sample();
			
			if (!_played)
			{
				Opened();
			}
		}
		else if (GetComponent<Animation>()==null && _tweener==null)
		{
			Opened();
		}
	}
	
	public virtual void Close()
	{
		Debug.Log("Closing Dialog : " + gameObject.name);

		events.close.Call();

		Tweener _tweener = TweenHelper.FindFromName(gameObject, animations.close);
		
		if (_tweener!=null)
		{
			_tweener.__completed = Event_Closed;
			
			_tweener.Play();
		}
		else if (GetComponent<Animation>()==null || !GetComponent<Animation>().Play(animations.close))
		{
			// With no close tweener, and no Animation component or no close clip it can play, Closed
			// runs at once.
			Closed();
		}
	}
	
	public virtual void Activate()
	{
		Tweener _tweener = TweenHelper.FindFromName(gameObject, animations.activate);
		
		if (_tweener!=null)
		{
			_tweener.Play();
		}
		else if (GetComponent<Animation>()!=null && animations.activate!=null && animations.activate.Length>0)
		{
			GetComponent<Animation>().Play(animations.activate);
		}
	}
	
	public virtual void Deactivate()
	{
		Tweener _tweener = TweenHelper.FindFromName(gameObject, animations.deactivate);
		
		if (_tweener!=null)
		{
			_tweener.Play();
		}
		else if (GetComponent<Animation>()!=null && animations.deactivate!=null && animations.deactivate.Length>0)
		{
			GetComponent<Animation>().Play(animations.deactivate);
		}
	}
	
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}
	
	protected virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	[HideInInspector]
	public virtual void Opened()
	{
		manager.OnOpened(this);
		
		events.opened.Call();
		
		if (__opened != null) 
		{
			__opened();
			// Listeners are cleared after firing, so a subscription lasts for one opening only.
			__opened = null;
		}
	}

	[HideInInspector]
	public virtual void Closed()
	{
		manager.OnClosed(this);
		
		events.closed.Call();
		
		if (__closed != null) 
		{
			__closed();
			__closed = null;
		}

		// Dispose destroys the game object, so a closed dialog cannot be reopened.
		Dispose();
	}
	
	protected virtual void Events_Set()
	{
	}
	
	protected virtual void Events_Clear()
	{
	}
	
	public virtual void Event_Opened()
	{
		Opened();
	}

	public virtual void Event_Closed()
	{
		// Closed runs through a zero-time Wait rather than directly inside the tweener's
		// completion callback.
		GlobalReference.global.Wait (0f, Closed);
	}
	
}
