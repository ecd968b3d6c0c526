using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens its dialog prefabs by their Dialog.name, a new copy each time, when called or on its open
/// and close events (the payload is the dialog name). Opened dialogs form a stack: the one beneath
/// the top is deactivated, the blocker stands behind the top blocker dialog, and Global stays
/// paused while a pause dialog is open in any manager.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public Dialog[]			dialogs;
	public DialogBlocker	blocker;
	public Camera			camera;
	
	public string			eventOpen	= "DIALOGS OPEN";
	public string			eventClose	= "DIALOGS CLOSE";
	
	private List<Dialog>	open		= new List<Dialog>();
	
	//////////////////////////////////////////////
	//	Awake
	//////////////////////////////////////////////
	
	protected virtual void Awake()
	{
		EventManager.AddListener(eventOpen, Event_Open);
		EventManager.AddListener(eventClose, Event_Close);
		
		Blocker_Update();
	}
	
	protected virtual void OnDestroy()
	{
		EventManager.RemoveListener(eventOpen, Event_Open);
		EventManager.RemoveListener(eventClose, Event_Close);
	}
	
	//////////////////////////////////////////////
	//	Open / Close
	//////////////////////////////////////////////
	
	/// <summary>
	/// The copy is parented under the manager (the global dialogs survive scene loads with it) and
	/// placed at z depth.Lerp(n), n the number of dialogs open, so each stacks in front of the last.
	/// </summary>
	public Dialog Open(string pName)
	{
		Dialog prefab = null;
		for (int i = 0; i < dialogs.Length; i++)
		{
			if (dialogs[i].name == pName)
			{
				prefab = dialogs[i];
				break;
			}
		}
		if (prefab == null)
		{
			Debug.LogWarning("DialogManager : no dialog named " + pName);
			return null;
		}
		
		Dialog dialog = Instantiate(prefab);
		dialog.transform.SetParent(transform, false);
		
		Vector3 position = dialog.transform.localPosition;
		position.z = dialog.depth.Lerp(open.Count);
		dialog.transform.localPosition = position;
		
		dialog.Init(this);
		dialog.Open();
		
		return dialog;
	}
	
	public void Close(Dialog pDialog)
	{
		pDialog.Close();
	}
	
	/// <summary>
	/// Looks at every copy under the manager, so a dialog still opening is reached too.
	/// </summary>
	public void Close(string pName)
	{
		Dialog[] copies = GetComponentsInChildren<Dialog>(true);
		for (int i = copies.Length - 1; i >= 0; i--)
		{
			if (copies[i].name == pName)
			{
				Close(copies[i]);
				return;
			}
		}
	}
	
	//////////////////////////////////////////////
	//	Stack
	//////////////////////////////////////////////
	
	public void OnOpened(Dialog pDialog)
	{
		if (open.Count > 0)
		{
			open[open.Count - 1].Deactivate();
		}
		if (pDialog.pause && !Paused())
		{
			GlobalReference.global.Pause();
		}
		
		open.Add(pDialog);
		Blocker_Update();
	}
	
	/// <summary>
	/// A dialog that never reached OnOpened, or was already closed, changes nothing.
	/// </summary>
	public void OnClosed(Dialog pDialog)
	{
		int index = open.IndexOf(pDialog);
		if (index < 0)
		{
			return;
		}
		
		open.RemoveAt(index);
		if (index == open.Count && index > 0)
		{
			open[index - 1].Activate();
		}
		if (pDialog.pause && !Paused())
		{
			GlobalReference.global.Resume();
		}
		Blocker_Update();
	}
	
	/// <summary>
	/// Looks at every manager: the game's Pause dialog opens the global Settings, and closing
	/// Settings must not resume the game beneath it.
	/// </summary>
	private static bool Paused()
	{
		foreach (DialogManager manager in FindObjectsOfType(typeof(DialogManager)))
		{
			foreach (Dialog dialog in manager.open)
			{
				if (dialog.pause)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Shows the blocker half a depth step behind the top blocker dialog, or hides it when no
	/// blocker dialog is open.
	/// </summary>
	private void Blocker_Update()
	{
		if (blocker == null)
		{
			return;
		}
		
		for (int i = open.Count - 1; i >= 0; i--)
		{
			if (open[i].blocker)
			{
				Vector3 position = blocker.transform.localPosition;
				position.z = open[i].transform.localPosition.z + (open[i].depth.from - open[i].depth.to) * 0.5f;
				blocker.transform.localPosition = position;
				
				blocker.Show();
				return;
			}
		}
		blocker.Hide();
	}
	
	//////////////////////////////////////////////
	//	Events
	//////////////////////////////////////////////
	
	private void Event_Open(object pData)
	{
		Open((string)pData);
	}
	
	private void Event_Close(object pData)
	{
		Close((string)pData);
	}
}
