/*
 * Chooses which of three UI canvases is shown. Awake hides them all and then shows curCanvasType,
 * which defaults to the enum's zero value. ActivateCanvas turns one canvas on and, for the store
 * and main menu, tells its manager to activate with or without a background. It leaves the other
 * canvases as they are, so switching canvases also needs a DeactivateCanvas call.
 */
using UnityEngine;


public class SolderixUI_System : MonoBehaviour {
	public CanvasType curCanvasType = new CanvasType ();	
	
	//--------------------------------------------------------

	public bool bCanTilt;

	public GameObject objCanvasEldaFens;
	public GameObject objCanvasMenu;
	public GameObject objCanvasInGame;
	//--------------------------------------------------------


	//-------------------------------------------------------------------------
	// Singleton instance
	//-------------------------------------------------------------------------	
	private static SolderixUI_System s_Instance = null;
	public static SolderixUI_System instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(SolderixUI_System)) as SolderixUI_System;
				
				if (s_Instance == null){				
					Debug.Log ("Could not locate an SolderixUI_System object. \n You have to have exactly one SolderixUI_System in the scene.");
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
	
	void Awake(){		
		// The order matters: hiding after showing would leave every canvas off.
		DeactivateCanvases ();
		ActivateCanvas (curCanvasType);
	}


	public void ActivateCanvas(CanvasType type, bool bShowBackground = true){
		switch (type) {
		case CanvasType.SolderixStore:
			objCanvasEldaFens.SetActive(true);
			// bShowBackground only reaches the store and main menu managers; the in-game canvas
			// ignores it.
			JM_DashboardManager.instance.ActivateCanvas(bShowBackground);
			break;
		case CanvasType.MainMenu:		
			objCanvasMenu.SetActive(true);
			MainMenuManager.instance.ActivateCanvas(bShowBackground);			
			break;
		case CanvasType.InGameMenu:
			objCanvasInGame.SetActive(true);
			break;
		}
	}


	/// <summary>
	/// Only hides the canvas; the managers are not told.
	/// </summary>
	public void DeactivateCanvas(CanvasType type){
		switch (type) {
		case CanvasType.SolderixStore:
			objCanvasEldaFens.SetActive(false);
			break;
		case CanvasType.MainMenu:
			objCanvasMenu.SetActive(false);
			break;
		case CanvasType.InGameMenu:
			objCanvasInGame.SetActive(false);
			break;
		}		
	}

	void DeactivateCanvases() {		
		objCanvasEldaFens.SetActive(false);
		objCanvasMenu.SetActive(false);
		objCanvasInGame.SetActive(false);
	}
}
