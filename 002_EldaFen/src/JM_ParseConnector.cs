/*
 * Scene singleton that wraps Parse sign-up, login, logout and saves of the current user, and
 * tracks one installation object. Each async Parse call reports through an optional callback from
 * a ContinueWith continuation. Such a continuation runs on the thread pool by default, not on
 * Unity's main thread. TrackInstallation keeps the installation's object id in PlayerPrefs between
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

public class JM_ParseConnector : MonoBehaviour
{
	ArrayList dataLoadingList;

	bool bLoggedIn;
	
	bool bLoggedOut;
	
	bool tokenSent;
	
	public ParseObject currentInstallation;

	public static JM_ParseConnector instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (JM_ParseConnector)) as JM_ParseConnector;
				if (s_Instance == null) {
					Debug.LogWarning("Could not locate an JM_ParseConnector object. \n You have to have exactly one JM_ParseConnector in the scene.");
				}
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	private static JM_ParseConnector s_Instance = null;
	
	void Start()
	{
		dataLoadingList = new ArrayList();
		
		Debug.Log("Registration GCM Devices");
	}

	/// <summary>
	/// The callback receives false on cancel or fault, and true otherwise. Only a fault is logged
	/// through ShowParseError.
	/// </summary>
	public void SignupNewUser(ParseUser user, Func<bool, int> callbackFunction = null)
	{
		user.SignUpAsync().ContinueWith(task => 
		{
		    if (task.IsCanceled) 
			{
				Debug.Log("Sign up cancelled");
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(false);
				
		        return;
		    }
		 	if (task.IsFaulted) 
			{
				ShowParseError(task);
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(false);
				
		        return;
			}
			
			//-- Callback
			if(callbackFunction != null)
				callbackFunction(true);
		});
	}
	
	/// <summary>
	/// The callback receives the logged-in ParseUser, or null for any failure. Failures are not
	/// logged here.
	/// </summary>
	public void Login(string strUsername, string strPassword, Func<ParseUser, int> callbackFunction = null)
	{
		ParseUser.LogInAsync(strUsername, strPassword).ContinueWith(t => 
		{
			if (t.IsFaulted || t.IsCanceled) 
			{
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(null);
            } 
			else 
			{
				Debug.Log("Login successful.");					

				//-- Callback
				if(callbackFunction != null)
					callbackFunction(t.Result);
            }
        });
	}

	/// <summary>
	/// The callback receives false on fault or cancel, and true otherwise. Both outcomes are
	/// logged.
	/// </summary>
	public void Logout(Func<bool, int> callbackFunction = null)
	{
		ParseUser.LogOutAsync().ContinueWith(t => 
		{
			if (t.IsFaulted || t.IsCanceled) 
			{
            	Debug.Log("Logout failed.");
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(false);
            }
			else
			{
				Debug.Log("Logout successful.");
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(true);
			}
		});
	}
	
	/// <summary>
	/// Writes a fresh JM_Config.GenerateUniqueID value into the current user's "ID" and then saves.
	/// ParseUser.CurrentUser is dereferenced directly, so a user must be logged in.
	/// </summary>
	public void AddUniqueID(Func<bool, int> callbackFunction = null)
	{
		ParseUser.CurrentUser["ID"] = EldaFen.JM_Config.GenerateUniqueID();
		ParseUser.CurrentUser.SaveAsync().ContinueWith(t =>
		{
        	if (t.IsFaulted || t.IsCanceled) 
			{
            	Debug.Log("Syncing user details failed while adding unique ID.");
				ShowParseError(t);
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(false);
        	}
		   	else 
			{
            	Debug.Log("Syncing user details successful.");
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(true);
        	}
		});
	}
	
	/// <summary>
	/// ExpiryDate is skipped only when newDateTime equals, to the tick, the UtcNow read at this
	/// check. The save runs in either case.
	/// </summary>
	public void UpdateUser(DateTime newDateTime,  Func<bool, int> callbackFunction = null)
	{
		if(newDateTime != DateTime.UtcNow)
		{
			ParseUser.CurrentUser["ExpiryDate"] = newDateTime;
		}
		
		ParseUser.CurrentUser.SaveAsync().ContinueWith(t =>
		{
        	if (t.IsFaulted || t.IsCanceled) 
			{
            	Debug.Log("Syncing user details failed while updating user.");
				
				ShowParseError(t);
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(false);
        	}
			else 
			{
            	Debug.Log("Syncing user details successful.");
				
				//-- Callback
				if(callbackFunction != null)
					callbackFunction(true);
        	}
		});
	}
	
	/// <summary>
	/// Logs only the first inner exception's message. The task must have an exception whose first
	/// inner exception is a ParseException, or the cast throws.
	/// </summary>
	void ShowParseError(Task t)
	{
		using (IEnumerator<Exception> enumerator = t.Exception.InnerExceptions.GetEnumerator())
		{			
			if(enumerator.MoveNext())
			{
			    ParseException error = (ParseException) enumerator.Current;
				Debug.Log(error.Message);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the installation from an id stored in PlayerPrefs as a reference only, without
	/// fetching its data.
	/// </summary>
	public void TrackInstallation()
	{
		//-- Track installation
		if(PlayerPrefs.HasKey("currentInstallation"))
		{       
			string id = PlayerPrefs.GetString("currentInstallation");
			currentInstallation = ParseObject.CreateWithoutData("_Installation", id);
		}
		
		if(currentInstallation == null)
		{
			// A first install: a new installation is saved and its id kept, so the next call takes
			// the branch above.
			currentInstallation = new ParseObject("_Installation");
			StartCoroutine(SaveInstallation(currentInstallation.SaveAsync()));
		}
	}
	
	/// <summary>
	/// Waits for the save on the main thread, where PlayerPrefs may be written.
	/// </summary>
	IEnumerator SaveInstallation(Task t)
	{
		// Polls once per frame until the save task finishes.
		while (!t.IsCompleted)
			yield return null;
		
		if (t.IsFaulted || t.IsCanceled)
		{
			ShowParseError(t);
		}
		else
		{
			PlayerPrefs.SetString("currentInstallation", currentInstallation.ObjectId);
		}
	}
	
	void FixedUpdate()
	{
	}
}
