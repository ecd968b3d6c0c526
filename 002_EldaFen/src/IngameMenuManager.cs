/*
 * Drives the in-game HUD and menus within the MenuManager framework, showing a box by activating
 * its GameObject. ActivateBox looks up the current in-game menu type through GetActiveObject and
 * enables that object. DeactivateBoxes hides all four boxes. The instance property finds the
 * scene's single manager on first use and caches it.
 */
using UnityEngine;

public class IngameMenuManager : MenuManager {
	//-------------------------------------------------------------------------
	//	Canvas & arguments initialisations
	//-------------------------------------------------------------------------	
	public GameObject objHUDTopBar;
	public GameObject objHUDBottomBar;
	public GameObject objPauseMenu;
	public GameObject objSummaryMenu;

	
	//-------------------------------------------------------------------------
	// Singleton instance
	//-------------------------------------------------------------------------	
	private static IngameMenuManager s_Instance = null;
	public static IngameMenuManager instance
	{
		get {
			if (s_Instance == null) {
				// The result is found once and cached; if the scene has no manager, every later
				// read searches again and logs.
				s_Instance = FindObjectOfType(typeof(IngameMenuManager)) as IngameMenuManager;
				
				if (s_Instance == null){					
					Debug.Log ("Could not locate an IngameMenuManager object. \n You have to have exactly one IngameMenuManager in the scene.");
				}			
			}
			return s_Instance;
		}
	}
	
	void OnApplicationQuit() {
		
		s_Instance = null;
	}



	//-------------------------------------------------------------------------
	// FUNCTIOS : COMPULSORY
	//-------------------------------------------------------------------------	
	protected override void Started() {
	}
	
	public override void Initialise() {

	}
	
	protected override void OnScriptEnable() {
	}
	
	protected override void onScriptDisable()
	{
	}
	

	
	//-------------------------------------------------------------------------
	// FUNCTIOS : COMPULSORY
	//-------------------------------------------------------------------------	
	protected override void ActivateBox(LeanTweenType tweenType){
		
		activeObject = GetActiveObject (curIngameMenuType);
		
		if (activeObject == null){
			Debug.Log(curIngameMenuType + " doesn't exist");
			return;
		}
		
		activeObject.SetActive (true);
	}



	protected override GameObject GetActiveObject(IngameMenuType type) {
		
		GameObject objRetVal = null;

		// Only HUD_TopBar maps to an object; every other type gives null, so ActivateBox logs and
		// shows nothing for it.
		switch (type) {
		case IngameMenuType.HUD_TopBar:
			objRetVal = objHUDTopBar;
			break;
		}	
		return objRetVal;
	}



	protected override void DeactivateBoxes() {

		// Each of the four fields must be assigned in the Inspector; otherwise this stops with an
		// exception at the first missing one.
		objHUDTopBar.SetActive(false);
		objHUDBottomBar.SetActive(false);
		objPauseMenu.SetActive(false);
		objSummaryMenu.SetActive(false);
	}
}
