/*
 * Shows the leaderboard for the player's current difficulty and map level, either for all players
 * or for friends. Opening it reloads the tab used last, which a global variable remembers. A fetch
 * first needs a Facebook login; while a login or fetch is pending a connecting dialog is shown and
 * a timer can replace it with a timeout message. Callback methods taking the returned objects
 * rebuild the rows, stretch the background to fit and set the drag range and tab buttons. A logout
 * button asks for confirmation before logging out and closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaFen;
using Parse;

public class GlobalDialog_Leaderboards : Dialog
{
	public UIButton		buttonClose;
	public UIButton		buttonGlobal;
	public UIButton		buttonFriends;
	public UIButton		btnLogout;
	
	public GameObject				itemSource;
	public GameObject				itemRoot;
	public GameObject				background;
	
	public InputColliderTouchDragger	dragger;

	/// <summary>
	/// Tab requested by the last Load call.
	/// </summary>
	private Leaderboards.GetType 	state;
	private LeaderboardData[] 		data;
	private string 					leaderboard;
	
	/// <summary>
	/// Difficulty and level index sent with each request, captured when the dialog opens.
	/// </summary>
	private Difficulty				curDifficulty;
	private int						curLevelNo;
	
	/// <summary>
	/// Set when a connecting dialog is opened here, so another is not opened while one is held.
	/// </summary>
	private GlobalDialog_Connecting	connecting;
	
	
	private List<GlobalDialog_Leaderboards_Item>	items = new List<GlobalDialog_Leaderboards_Item>();
	/// <summary>
	/// Vertical offset per row: row i sits at y = i * -150, going downward.
	/// </summary>
	private float                                   ITEM_SPACING = -150f;
	
	public override void Open ()
	{
		base.Open();
		
		Events_Set();
    }
	
	public override void Close ()
	{
		base.Close();
		
		Events_Clear();
	}

	public override void Opened()
	{
		base.Opened();
		
		curDifficulty 	= GlobalReference.data.player.difficulty;
		// The map level index is kept per difficulty, indexed by the difficulty's integer value.
		curLevelNo		= GlobalReference.data.player.mapLevelIndex[(int)curDifficulty];
		if(GlobalVariables.lastLeaderboardType == Leaderboards.GetType.Global)
		{
			Load (Leaderboards.GetType.Global);
		}
		else
		{
			Load (Leaderboards.GetType.Friends);
		}
	}
	
	#region Functions
	
	public void		Set (string pLeaderboard)
	{
		leaderboard = pLeaderboard;
	}
	
	//////////////////////////////////////////////
	//	Events
	//////////////////////////////////////////////
	
	public void		Events_Set ()
	{
		buttonClose.__released 	+= Event_Button_Close;
		buttonGlobal.__released += Event_Button_Global;
		buttonFriends.__released+= Event_Button_Friends;
		btnLogout.__released+= 	Event_Button_Logout;
	}
	
	private void		Events_Clear ()
	{
		buttonClose.__released 	-= Event_Button_Close;
		buttonGlobal.__released -= Event_Button_Global;
		buttonFriends.__released-= Event_Button_Friends;
		btnLogout.__released-= 	Event_Button_Logout;
	}
	
	//////////////////////////////////////////////
	//	Load
	//////////////////////////////////////////////	
	
	private void	Load (Leaderboards.GetType pState)
	{
		state = pState;
		
		// Without a login the requested tab is not fetched here; OnFacebookLoggedIn loads the
		// global board when login succeeds.
		if (!ParseLoginManager.instance.IsLoggedIn(false) )
		{
			if(connecting == null)
			{
				// The timeout timer starts together with the connecting dialog, only when none is
				// held.
				Invoke("CheckConnecting", GlobalVariables.connectionTimeOut);
				connecting = GlobalReference.dialogs.Open(Global.DIALOGS_CONNECTING) as GlobalDialog_Connecting;
			}
			
			ParseLoginManager.instance.LoginWithFacebook(this.gameObject);
		}
		else
		{
			if(pState == Leaderboards.GetType.Global)
			{
				LoadLeaderboardData(Leaderboards.GetType.Global);
			}
			else
			{
				LoadLeaderboardData(Leaderboards.GetType.Friends);
			}
		}
		
		// Rows are cleared at once; new rows are built later by a results callback.
		Clear();
	}
	
	#region Facebook
	
	void CheckConnecting()
	{
		// Timeout path: if a connecting dialog is held when the timer fires, it is closed and a
		// timeout message shown.
		if (connecting != null)
		{
			connecting.Close();
			
			GlobalDialog_Message msg	= GlobalReference.dialogs.Open(Global.DIALOGS_MESSAGE) as GlobalDialog_Message;
			msg.Set(Localisation.instance.GetText("ID_FACEBOOK_TIMEOUT_TITLE"), Localisation.instance.GetText("ID_FACEBOOK_TIMEOUT_MESSAGE"));
		}
	}
	
	void OnFacebookLoggedIn(bool val)
	{
		if (connecting != null)
		{
			connecting.Close();
		}
		else
		{
			Debug.Log("Facebook log in connection dialog can't be closed");
		}
		
		if (val)
		{
			LoadLeaderboardData(Leaderboards.GetType.Global);
		}
		else
		{
			// A failed login closes the leaderboard as the close button would.
			Event_Button_Close (null);
		}
	}
	
	void OnFacebookLoggedout(bool val)
	{
		if (connecting != null)
		{
			connecting.Close();
		}
		else{
			Debug.Log("Facebook log out connection dialog can't be closed");
		}
		
		// Only a failed logout shows a message; the dialog closes either way.
		if (!val)
		{
			GlobalDialog_Message msg	= GlobalReference.dialogs.Open(Global.DIALOGS_MESSAGE) as GlobalDialog_Message;
			msg.Set(Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
		}
		
		Event_Button_Close (null);
	}
	#endregion
	
	#region Parse Server
	
	private void LoadLeaderboardData(Leaderboards.GetType leaderboardType)
	{
		// Remembering the type here is what makes the next Opened reopen the same tab.
		GlobalVariables.lastLeaderboardType = leaderboardType;
		
		if (connecting == null)
		{
			Invoke("CheckConnecting", GlobalVariables.connectionTimeOut);
			connecting = GlobalReference.dialogs.Open(Global.DIALOGS_CONNECTING) as GlobalDialog_Connecting;
		}

		if (leaderboardType == Leaderboards.GetType.Global)
		{
			// The difficulty is sent as the enum's name in text, the level as its index.
			ParseLeaderboardManager.instance.LoadGlobalLeaderboard(this.gameObject, curLevelNo, ""+curDifficulty);
		}
		else
		{
			ParseLeaderboardManager.instance.LoadFriendLeaderboard(this.gameObject, curLevelNo, ""+curDifficulty);
		}
	}
	
	private void OnGlobalLeaderboardDataLoaded(IEnumerable results)
	{
		if (connecting != null)
		{
			connecting.Close();
		}

	    CreateItems(results);
	}
	
	private void OnGlobalLeaderboardDataLoadedFailed()
	{
		if (connecting != null)
		{
			connecting.Close();
		}
		
		GlobalDialog_Message msg	= GlobalReference.dialogs.Open(Global.DIALOGS_MESSAGE) as GlobalDialog_Message;
	    msg.Set(Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
	}
	
	private void OnFriendLeaderboardDataLoaded(IEnumerable results)
	{
		if (connecting != null)
		{
			connecting.Close();
		}
		
	    CreateItems(results);
	}
	
	private void OnFriendLeaderboardDataLoadedFailed()
	{
		if (connecting != null)
		{
			connecting.Close();
		}
		
		GlobalDialog_Message msg	= GlobalReference.dialogs.Open(Global.DIALOGS_MESSAGE) as GlobalDialog_Message;
	    msg.Set(Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
	}
	
	private void CreateItems(IEnumerable results)
	{
		GlobalDialog_Leaderboards_Item newItem;
		float background_height = 0f;
		
		// Old rows are destroyed before building, so repeated results replace rather than stack.
		Clear();
		
		int i = 0;
		// Each result is cast to ParseObject by foreach; any other type throws.
		foreach (ParseObject ir in results)
		{
	        newItem 		    = Instantiate(itemSource).GetComponent<GlobalDialog_Leaderboards_Item>();
	        newItem.transform.parent	= itemRoot.transform;
	        newItem.transform.localPosition	= new Vector3(0.0f, i*ITEM_SPACING, -2.0f);
			
			string uid	= JM_Utility.ParseString(ir, "facebookID");
			string name	= JM_Utility.ParseString(ir, "Name");
			int	score	= JM_Utility.ParseInt(ir, 	 "Score");
			
	        // Rank shown is the row's position plus one, not a value read from the result.
	        newItem.Init(i, uid, i+1, name, score);
			
	        items.Add(newItem);
			
			background_height += Mathf.Abs(ITEM_SPACING);
	        i++;
	    }
		
		Vector3 background_size = background.transform.localScale;
		// Example: 3 rows give height 450, so scale y is 750 and the drag range max(750 - 1188, 0)
		// is 0, no scrolling; 10 rows give 1800 and a range of 612.
		background_size.y		= background_height + 300;
		background.transform.localScale	= background_size;
		
		dragger.rangeY.to		= Mathf.Max(background_size.y - 1188, 0);
		
		// The button of the last-used tab is made untouchable and kept at full scale; the other
		// tab's button is touchable at half scale.
		buttonGlobal.touch.active	= !(GlobalVariables.lastLeaderboardType == Leaderboards.GetType.Global);
		buttonGlobal.transform.localScale = GlobalVariables.lastLeaderboardType != Leaderboards.GetType.Global ? new Vector3(0.5f, 0.5f, 1.0f) : Vector3.one;
		
		buttonFriends.touch.active	= !(GlobalVariables.lastLeaderboardType == Leaderboards.GetType.Friends);
		buttonFriends.transform.localScale = GlobalVariables.lastLeaderboardType != Leaderboards.GetType.Friends ? new Vector3(0.5f, 0.5f, 1.0f) : Vector3.one;
	}
	#endregion
	//////////////////////////////////////////////
	//	Render
	//////////////////////////////////////////////
	
	private void	Clear ()
	{
		// Destroys every row's object and empties the list; with no rows it does nothing.
		for(int i = 0; i < items.Count; i++)
			Destroy(items[i].gameObject);

		items.Clear();
	}

	private void	Render ()
	{
		int 		i;
		GlobalDialog_Leaderboards_Item	item;
		float background_height = 0f;
		
		Clear();

		if (data != null)
		{
			// Scrolled content is reset to the top before rows are rebuilt.
			Vector3 dragPos = dragger.target.transform.localPosition;
			dragPos.y		= 0;
			dragger.target.transform.localPosition = dragPos;
			
			for(i = 0; i < data.Length; i++)
			{
				item 			= Instantiate(itemSource).GetComponent<GlobalDialog_Leaderboards_Item>();
				item.transform.parent	= itemRoot.transform;
				item.transform.localPosition	= new Vector3(0.0f, i*ITEM_SPACING, -2.0f);
				
				// Unlike CreateItems, rank and user come from each LeaderboardData entry.
				item.Init(i, data[i].user_id, data[i].rank, data[i].uname, data[i].score);
				
				items.Add(item);
				
				background_height 	+= Mathf.Abs(ITEM_SPACING);
			}
		}

		Vector3 background_size = background.transform.localScale;
		background_size.y		= background_height + 300;
		background.transform.localScale	= background_size;
		
		dragger.rangeY.to		= Mathf.Max(background_size.y - 1188, 0);

		// Here the button of the state tab is untouchable and half scale, the other touchable at
		// full scale.
		buttonGlobal.touch.active	= !(state == Leaderboards.GetType.Global);
		buttonGlobal.transform.localScale = state == Leaderboards.GetType.Global ? new Vector3(0.5f, 0.5f, 1.0f) : Vector3.one;
		
		buttonFriends.touch.active	= !(state == Leaderboards.GetType.Friends);
		buttonFriends.transform.localScale = state == Leaderboards.GetType.Friends ? new Vector3(0.5f, 0.5f, 1.0f) : Vector3.one;
	}
	#endregion
	
	#region Events
	
	private void	Event_Button_Close (GameObject pButton)
	{
		// From the menu scene, closing also opens the "Main" dialog once this one reports closed.
		if (GlobalReference.global.loadType == Global.LoadType.Menu)
		{
			__closed	+= delegate
			{
				EventManager.Get("DIALOGS OPEN").Call("Main");
			};
		}
		
		Close();
	}
	
	private void	Event_Button_Global (GameObject pButton)
	{
		Load(Leaderboards.GetType.Global);
	}
	
	private void	Event_Button_Friends (GameObject pButton)
	{
		Load(Leaderboards.GetType.Friends);
	}
	
	private void Event_Button_Logout(GameObject pButton)
	{
		GlobalDialog_Confirm	confirm		= GlobalReference.dialogs.Open(Global.DIALOGS_CONFIRM) as GlobalDialog_Confirm;
		
		string txt_title = Localisation.instance.GetText("ID_LOGOUT_TITLE");
		string txt_desc = Localisation.instance.GetText("ID_LOGOUT_MESSAGE");
		
		// Logging out starts only when the okay button is pressed, with the same connecting dialog
		// and timeout as a fetch.
		confirm.Set(txt_title, txt_desc, delegate{
			//log out
			if (connecting == null)
			{
				Invoke("CheckConnecting", GlobalVariables.connectionTimeOut);
				connecting = GlobalReference.dialogs.Open(Global.DIALOGS_CONNECTING) as GlobalDialog_Connecting;
			}
			
			ParseLoginManager.instance.LogoutFromFacebook(this.gameObject);
		});
	}
	
	private void	Event_Data_Loaded (bool pSuccess, LeaderboardData[] pData)
	{
		// Data is stored even on failure; the connecting dialog is closed in both cases.
		data		 = pData;
		
		if (connecting)
			connecting.Close();

		if (pSuccess)
		{
			Render();
		}
		else
		{
			GlobalDialog_Message msg	= GlobalReference.dialogs.Open(Global.DIALOGS_MESSAGE) as GlobalDialog_Message;
			msg.Set(Localisation.instance.GetText("ID_DEFAULT_FAIL_TITLE"), Localisation.instance.GetText("ID_DEFAULT_FAIL_MESSAGE"));
		}
	}
	
	#endregion
}
