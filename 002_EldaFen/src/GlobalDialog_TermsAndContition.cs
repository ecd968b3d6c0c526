/*
 * Terms dialog: opening attaches the close and accept handlers, and closing detaches them. The
 * close button does not dismiss the dialog; it opens a message dialog with the localised
 * terms-failed text. Accept records acceptance on PlayerProfile and then closes. Once the close
 * finishes, it fires the DIALOGS OPEN event with Main.
 */
using UnityEngine;

public class GlobalDialog_TermsAndContition : Dialog {
    public UIButton buttonClose;
	public UIButton buttonAccept;
    public GameObject background;
	public InputColliderTouchDragger dragger;

	private float ITEM_SPACING = -150f;


    #region Dialog
	public override void Open () {
		base.Open();

		Events_Set();
	}

	public override void Close () {
		base.Close();

		Events_Clear();
	}
	
	public override void Opened () {
		base.Opened();
	}

	#endregion

	public void Set (string pLeaderboard) {
	}

	
	private void Load (Leaderboards.GetType pState) {
	}

    private void Clear() {
    }

	private void Render () {
		// The scroll limit is the background height minus 5000, floored at 0; for example, a y
		// scale of 6200 gives 1200.
		Vector3 xDraggerMax = background.transform.localScale;

		dragger.rangeY.to = Mathf.Max(xDraggerMax.y - 5000, 0);
	}
	#region Events
    public void Events_Set()
    {
        buttonClose.__released += Event_Button_Close;
		buttonAccept.__released += Event_Button_Accept;

    }
    void Events_Clear()
    {
        buttonClose.__released -= Event_Button_Close;
		buttonAccept.__released -= Event_Button_Accept;
    }

    void Event_Button_Close(GameObject pButton) {     
		GlobalDialog_Message xDialog = 
            GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
        xDialog.Set(Localisation.instance.GetText(Strings.DEFAULT_FAIL_TITLE), Localisation.instance.GetText(Strings.DEFAULT_TERMS_FAILED_MESSAGE));
    }

	void Event_Button_Accept(GameObject pButton) {   
        // Attached before Close() so that it runs when this close completes.
        __closed += delegate
                {
					EventManager.Get("DIALOGS OPEN").Call("Main");
                };
        PlayerProfile.TermsAndConditionsAccepted = true;
        Close();
    }
	#endregion
}
