/*
 * Drives the main menu screens within MenuManager, switching them by parenting rather than by
 * SetActive. Started detaches every box, asks the base class to create the box for curMenuType,
 * then calls Initialise. ActivateBox reattaches the chosen box under this object, and
 * GetActiveObject maps the three menu types to their objects. The instance property finds and
 * caches the scene's single manager.
 */
using UnityEngine;

public class MainMenuManager : MenuManager {
	//-------------------------------------------------------------------------
	//	Canvas & arguments initialisations
	//-------------------------------------------------------------------------	
	public GameObject objMainMenu;
	public GameObject objNewsDetailsMenu;
	public GameObject objFavouritesMenu;
	
	
	//-------------------------------------------------------------------------
	// Singleton instance
	//-------------------------------------------------------------------------	
	private static MainMenuManager s_Instance = null;
	public static MainMenuManager instance
	{
		get {
			if (s_Instance == null) {
				// The lookup is cached; if no manager exists, each read searches and logs again.
				s_Instance = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
				
				if (s_Instance == null){					
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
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

		// Detaching first means no box sits under this object when CreateBox runs for curMenuType.
		DeactivateBoxes ();
		CreateBox (curMenuType, new Vector2 (0f, 0f), new Vector2 (0f, 0f), LeanTweenType.easeOutQuart, 0.5f);		
		Initialise ();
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

		// Puts the box back on the canvas that DeactivateBoxes took it off; its active state is kept.
		activeObject = GetActiveObject (curMenuType);

		// Unity's bool check also treats a destroyed object as missing.
		if (!activeObject){
			Debug.Log(curMenuType + " menu type doesn't exist");				
			return;
		}
		activeObject.transform.SetParent (transform);
					
	}
	
	protected override GameObject GetActiveObject(MenuType type){
		
		GameObject objRetVal = null;

		switch (type) {
		case MenuType.MainMenu:
			objRetVal = objMainMenu;
			break;
		case MenuType.NewsDetailsMenu:
			objRetVal = objNewsDetailsMenu;
			break;			
		case MenuType.FavouritesMenu:
			objRetVal = objFavouritesMenu;
			break;
		// Any other menu type returns null, which ActivateBox logs.
		default:
			break;

		}	
		return objRetVal;
	}

	protected override void DeactivateBoxes() {

		// Moving each menu to the scene root takes it out from under this object's canvas, so it
		// is no longer drawn as UI.
		objMainMenu.transform.SetParent (null);
		objNewsDetailsMenu.transform.SetParent (null);
		objFavouritesMenu.transform.SetParent (null);
	}	
}
