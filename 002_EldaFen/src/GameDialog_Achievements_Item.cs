/*
 * Displays one achievement in the list and lets the player share it on Facebook. Init loads an
 * icon prefab by the achievement's index and fills in the description; the Facebook button stays
 * bound from Awake to OnDestroy. Pressing it shares straight away when Parse reports a login.
 * Otherwise it opens a connecting dialog with a timeout and starts a Facebook login. The
 * OnFacebook and OnPublishedScores methods take a bool login or publish result, close the
 * connecting dialog, and then share or show a message.
 */
using UnityEngine;
using Parse;
using Facebook;

public class GameDialog_Achievements_Item : MonoBehaviour
{

	#region Public Variables

	public GameObject iconSlot;
	public FontSelector description;
	public NGUISprite background;
	public UIButton buttonFacebook;

	#endregion

	#region Private Variables

	private GameObject icon;
	private DataAchievement data;

	#region Facebook

	private GlobalDialog_Connecting connecting;

	#endregion

	#endregion

	#region Global

	private void Awake()
	{
		Events_Set();
	}

	private void OnDestroy()
	{
		Events_Clear();
	}

	#endregion

	#region Local

	public void Init(DataAchievement pData)
	{
		data = pData;
		int index = GlobalReference.data.achievements.IndexFromType(data.type);

		// The prefab name comes from the achievement's index in the data list, so index 3 loads
		// Icons/Achievements/Icon_3 from a Resources folder.
		GameObject iconResource = Resources.Load("Icons/Achievements/Icon_" + index) as GameObject;
		icon = GameObject.Instantiate(iconResource, Vector3.zero, Quaternion.identity);
		icon.transform.parent = iconSlot.transform;
		icon.transform.localPosition = Vector3.zero;
		// Two lines, the name above the description, both localised and upper-cased.
		description.SetText(Localisation.instance.GetText(data.name).ToUpper() + "\n" + Localisation.instance.GetText(data.description).ToUpper());
	}

	#endregion

	#region Events

	public void Events_Set()
	{
		buttonFacebook.__released += new System.Action<GameObject>(Event_Button_Facebook);
	}

	private void Events_Clear()
	{
		buttonFacebook.__released -= new System.Action<GameObject>(Event_Button_Facebook);
	}

	private void Event_Button_Facebook(GameObject pButton)
	{
		if(ParseLoginManager.instance.IsLoggedIn())
		{
			ShareOnFacebook();
		}
		else
		{
			// While a connecting reference is held, further taps skip the dialog and the timeout
			// and only call the login again.
			if(connecting == null)
			{
				Invoke("CheckConnecting", GlobalVariables.connectionTimeOut);
				connecting = GlobalReference.dialogs.Open("Connecting") as GlobalDialog_Connecting;
			}

			ParseLoginManager.instance.LoginWithFacebook(gameObject);
		}
	}

	#region Facebook

	/// <summary>
	/// Runs connectionTimeOut seconds after the dialog opened. If the reference is still held, it
	/// closes that dialog and shows the timeout message.
	/// </summary>
	private void CheckConnecting()
	{
		if(connecting != null)
		{
			connecting.Close();
			GlobalDialog_Message message = GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
			message.Set(
				Localisation.instance.GetText("ID_FACEBOOK_TIMEOUT_TITLE"), 
				Localisation.instance.GetText("ID_FACEBOOK_TIMEOUT_MESSAGE"));
		}
	}

	private void ShareOnFacebook()
	{
		  // The localised template receives the achievement's localised name as its first format
		  // argument.
		  string facebookMessage = System.String.Format (Localisation.instance.GetText ("ID_FACEBOOK_ACHIEVEMENT_MESSAGE"),
		     Localisation.instance.GetText(data.name));

		if(Localisation.instance.Language == ELanguage.Myanmar )
		{
			// For Myanmar, the same formatted text goes through GlobalVariables.ConvertToZawgyi
			// before sharing.
			facebookMessage = GlobalVariables.ConvertToZawgyi (System.String.Format (Localisation.instance.GetText ("ID_FACEBOOK_ACHIEVEMENT_MESSAGE"), 
			                                                       Localisation.instance.GetText(data.name)));
		}



		string linkOfTheImageForUpload = "http://cdn.example/Drink_Icon_New.png";
		string linkOfTheDescriptionForUpload = "CHASE THE ZESTA TASTE and GET A FREE GAME";

		// Shares a fixed page link with the message, a fixed description and a fixed image;
		// handleResult receives the outcome.
		FB.ShareLink("https://www.facebook.com/ExampleDrinks", facebookMessage,linkOfTheDescriptionForUpload,linkOfTheImageForUpload,handleResult);
	}

	/// <summary>
	/// Handles the result.
	/// </summary>
	/// <param name="result">Result.</param>
	protected void handleResult(FBResult result) {
		
		// Only logs. An error takes precedence, and a result with neither error nor text logs
		// nothing.
		if (!string.IsNullOrEmpty (result.Error)) {
			// Show Error Alert
			Debug.Log(result.Error);
		} else if (!string.IsNullOrEmpty (result.Text)) {
			Debug.Log (result.Text);
			
		} 
	}

	/// <summary>
	/// Closes any connecting dialog, then shares on success or shows the generic failure message;
	/// OnFacebookPublishedLoggedIn does the same.
	/// </summary>
	private void OnFacebookLoggedIn(bool val)
	{
		if(connecting != null)
			connecting.Close();

		if(val)
		{
			Debug.Log("Now Sharing on facebook.");
			ShareOnFacebook();
		}
		else
		{
			GlobalDialog_Message message = GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
			message.Set(
				Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), 
				Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
		}
	}

	private void OnFacebookPublishedLoggedIn(bool val)
	{
		if(connecting != null)
			connecting.Close();

		if(val)
		{
			Debug.Log("Now Sharing on facebook.");
			ShareOnFacebook();
		}
		else
		{
			GlobalDialog_Message message = GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
			message.Set(
				Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), 
				Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
		}
	}

	/// <summary>
	/// Reports a publish result with a success or failure message, without sharing again.
	/// </summary>
	private void OnPublishedScores(bool val)
	{
		if(connecting != null)
			connecting.Close();

		if(val)
		{
			GlobalDialog_Message message = GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
			message.Set(
				Localisation.instance.GetText("ID_FACEBOOK_SUCCESS_TITLE"), 
				Localisation.instance.GetText("ID_FACEBOOK_SUCCESS_MESSAGE"));
		}
		else
		{
			GlobalDialog_Message message = GlobalReference.dialogs.Open("Message") as GlobalDialog_Message;
			message.Set(
				Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), 
				Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
		}
	}

	#endregion

	#endregion
}
