/*
 * Forces landscape orientation and reports load completion on Start, then plays this object's
 * animation once the loading screen reports it has closed; when that animation signals its end, it
 * waits 1.5 seconds and loads the menu level.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
	//Unity_______________________________________________________________________________________________________________
	private void Awake()
	{	
		Events_Set();
	}
	private void Start()
	{	
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		GlobalReference.global.Load_Complete();
	}
	private void OnDestroy()
	{	
		// Removing the listener here stops the event system from calling into a destroyed
		// component.
		Events_Clear();
	}
	
	
	//Events______________________________________________________________________________________________________________
	private void Events_Set()
	{
		EventManager.AddListener("Loading Closed", this.Event_Loading_Closed);
	}
	private void Events_Clear()
	{
		EventManager.RemoveListener("Loading Closed", this.Event_Loading_Closed);
	}
	
	private void Event_Loading_Closed(object pData)
	{
		GetComponent<Animation>().Play();
	}
	private void Event_Animation_Complete() //Called from animation
	{
		GlobalReference.global.Wait(1.5f, delegate() {
			GlobalReference.global.Level_Menu();
		});
	}
}
