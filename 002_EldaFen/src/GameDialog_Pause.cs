/*
 * Pause menu whose four buttons are bound on Open and unbound on Close. Close dismisses the
 * dialog, home loads the map, settings raises the global dialog-open event with "Settings", and
 * restart reloads the current level by index.
 */
using UnityEngine;

public class GameDialog_Pause : Dialog
{

	#region Public Variables

	public UIButton buttonClose;
	public UIButton buttonHome;
	public UIButton buttonSettings;
	public UIButton buttonRestart;
	#endregion

	#region Local

	public override void Open()
	{
		base.Open();
		Events_Set();
	}

	public override void Close()
	{
		base.Close();
		Events_Clear();
	}

	public void Events_Set()
	{
		buttonClose.__released += new System.Action<GameObject>(Event_Button_Close);
		buttonHome.__released += new System.Action<GameObject>(Event_Button_Home);
		buttonSettings.__released += new System.Action<GameObject>(Event_Button_Settings);
		buttonRestart.__released += new System.Action<GameObject>(Event_Button_Restart);
	}

	private void Events_Clear()
	{
		buttonClose.__released -= new System.Action<GameObject>(Event_Button_Close);
		buttonHome.__released -= new System.Action<GameObject>(Event_Button_Home);
		buttonSettings.__released -= new System.Action<GameObject>(Event_Button_Settings);
		buttonRestart.__released -= new System.Action<GameObject>(Event_Button_Restart);
	}

	private void Event_Button_Close(GameObject pButton)
	{
		// Each press adds one more empty handler to __closed before closing, so __closed has at
		// least this handler when Close runs.
		__closed += ()=>{};
		Close();
	}

	private void Event_Button_Home(GameObject pButton)
	{
		GlobalReference.global.Level_Map();
	}

	private void Event_Button_Settings(GameObject pButton)
	{
		// Goes through the named EventManager channel rather than a dialog reference; the argument
		// names the dialog to open.
		EventManager.Get("GLOBAL DIALOGS OPEN").Call("Settings");
	}

	private static System.Action fl;
	private void Event_Button_Restart(GameObject pButton)
	{
		// Restarts by levelIndex, while the fail dialog reloads by level name.
		GlobalReference.global.Level_Game(GlobalReference.data.levels.levelIndex);
	}

	#endregion
}
