/*
 * Main menu dialog. On Open it loads installed friends when the player is logged in and
 * bFriendsLoaded is false, schedules a terms check for one second later, and hooks up its buttons
 * and Escape. Play, Leaderboards and Achievements each queue the next dialog on __closed and then
 * close Main. Settings opens on top of Main without closing it. Escape asks for confirmation
 * before quitting the application.
 */
using UnityEngine;

public class MenuDialog_Main : Dialog
{
	public UIButton buttonPlay;
	
	public UIButton buttonLeaderboards;
	public UIButton buttonAchievements;
	public UIButton buttonSettings;
	
	private bool bFriendsLoaded = false;
	private bool bClosing = false;

	public override void Open()
	{
		base.Open();
		
		Debug.Log("Opening menu dialog");
		
		if (!bFriendsLoaded && ParseLoginManager.instance.IsLoggedIn())
		{
			StartCoroutine(ParseLoginManager.instance.GetInstalledFriendsList(gameObject));
		}
		
		Invoke("CheckForTermsAndConditions", 1.0f);
		
		Events_Set();
	}
	
	private void CheckForTermsAndConditions()
	{
		// Until the terms are accepted, Main gives way to them; their Accept opens Main again.
		// A Main already closing leaves them to the next time Main opens.
		if (!PlayerProfile.TermsAndConditionsAccepted && !bClosing)
		{
			__closed += delegate()
			{
				GlobalReference.dialogs.Open("Terms");
			};
			
			Close();
		}
	}
	
	public override void Close()
	{
		bClosing = true;
		base.Close();
		
		Events_Clear();
	}
	
	public void Events_Set()
	{
		buttonPlay.__released += Event_Button_Play;
		
		buttonLeaderboards.__released += Event_Button_Leaderboards;
		buttonAchievements.__released += Event_Button_Achievements;
		buttonSettings.__released += Event_Button_Settings;
		
		// The Escape handler is registered here and removed in Events_Clear with the same
		// arguments.
		InputManager.Keys_Add(KeyCode.Escape, null, Event_Key_Back);
	}
	
	private void Events_Clear()
	{
		buttonPlay.__released -= Event_Button_Play;
		
		buttonLeaderboards.__released -= Event_Button_Leaderboards;
		buttonAchievements.__released -= Event_Button_Achievements;
		buttonSettings.__released -= Event_Button_Settings;
		
		InputManager.Keys_Remove(KeyCode.Escape, null, Event_Key_Back);
	}
	
	private void Event_Button_Play(GameObject pButton)
	{
		__closed += delegate()
		{
			EventManager.Get("DIALOGS OPEN").Call("Character Select");
		};
		
		Close();
	}
	
	private void Event_Button_Leaderboards(GameObject pButton)
	{
		__closed += delegate()
		{
			// The leaderboard dialog opens set to GLOBAL once Main has closed.
			GlobalDialog_Leaderboards pDLeaderboards = MenuGlobal.dialogs.Open("Leaderboards") as GlobalDialog_Leaderboards;
			pDLeaderboards.Set("GLOBAL");
		};
		
		Close();
	}
	
	private void Event_Button_Achievements(GameObject pButton)
	{
		__closed += delegate()
		{
			MenuGlobal.dialogs.Open("Achievements");
		};
		
		Close();
	}
	
	private void Event_Button_Settings(GameObject pButton)
	{
		GlobalDialog_Settings dSettings = GlobalReference.dialogs.Open("Settings") as GlobalDialog_Settings;
		dSettings.__closed += delegate()
		{
		};
	}
	
	private void Event_Key_Back()
	{
		GlobalDialog_Confirm pDQuitConfirm = GlobalReference.dialogs.Open("Confirm") as GlobalDialog_Confirm;

		string pTitle = Localisation.instance.GetText("ID_QUIT_TITLE");
		string pMessage = Localisation.instance.GetText("ID_QUIT_MESSAGE");

		// Only the confirm callback quits the application.
		pDQuitConfirm.Set(pTitle, pMessage, delegate
		{
			Application.Quit ();
		});
	}
}
