/*
 * Routes a UI Button's clicks to a listener GameObject by sending it a method name. Started finds
 * the Button and Toggle components and hooks up onClicked. AddEventListener reruns Started and
 * stores the listener and message.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent( typeof(Button) )]
public class UI_Button : FontSelector {

	private string message = string.Empty;
	private string popupMessage = string.Empty;		
	public GameObject listener;

	private bool bCanClick = true;
	
	public Button btnMain {
		get;
		set;
	}
	
	public Toggle uiToggle {
		get;
		set;
	}
	
	protected override void Awaked(){
		
	}

	protected override void Started(){
		base.Started ();

		if (btnMain == null) {
			btnMain = GetComponent<Button> ();
		}
		if (uiToggle == null) {
			uiToggle = GetComponent<Toggle> ();
		}
		
		if (btnMain != null) {			
			// AddEventListener runs this too: onClicked is added once.
			btnMain.onClick.RemoveListener (onClicked);
			btnMain.onClick.AddListener (onClicked);
		} else {
			Debug.Log ("No Button component existed yet in the game object : " + name);
		}
	}	

	protected void SetClickable(){
		bCanClick = true;
	}

	public void SetInteractable(bool val){

		if (btnMain == null) {
			btnMain = GetComponent<Button> ();
		}
		if (uiToggle == null) {
			uiToggle = GetComponent<Toggle> ();
		}

		if (btnMain) {
			btnMain.interactable = val;
		}
	}

	public bool IsToggleOn(){
		if(uiToggle == null){
			uiToggle = GetComponent<Toggle> ();
		}

		return false;
	}

	public void SetToggle(bool val) {
		
		if(uiToggle == null){
			uiToggle = GetComponent<Toggle> ();
		}
	}
	public void AddEventListener (GameObject listener, string message, string popupMessage = "onSelectionChanged"){
		// Started runs here so the click hook is in place even if Unity's Start has not run yet.
		Started();
		this.listener = listener;
		this.message = message;
		this.popupMessage = popupMessage;
	}
	
	protected virtual void onClicked(){
		if(!bCanClick)
			return;

		// The listener must be set in the Inspector or through AddEventListener first. SendMessage
		// calls each method named by message on the listener's components and, by default, logs an
		// error if none has one.
		listener.SendMessage (message);
	}
	protected virtual void onSelectionChanged(){
	}
}//end	
