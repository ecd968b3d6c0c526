using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

/// <summary>
/// Logs the player in with Facebook, then into Parse as the user of that Facebook id, and reads the
/// Facebook friends. Each answer is sent by method name to the object that asked; it need not have
/// a receiver. Parse answers arrive off the main thread, so they wait for the next Update; those of
/// a finished task are queued at once, so frames never outrun them.
/// </summary>
public class ParseLoginManager : MonoBehaviour
{
	private static ParseLoginManager s_Instance;

	public static ParseLoginManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("ParseLoginManager").AddComponent<ParseLoginManager>();
				DontDestroyOnLoad(s_Instance.gameObject);
			}
			return s_Instance;
		}
	}

	private List<Action> answers = new List<Action>();

	private void Update()
	{
		Action[] due;
		lock (answers)
		{
			due = answers.ToArray();
			answers.Clear();
		}
		for (int i = 0; i < due.Length; i++)
		{
			due[i]();
		}
	}

	/// <summary>
	/// Queues an answer for the main thread.
	/// </summary>
	public void Answer(Action pAnswer)
	{
		lock (answers)
		{
			answers.Add(pAnswer);
		}
	}

	public static void Reply(GameObject pListener, string pMethod, object pValue)
	{
		if (pListener != null)
		{
			pListener.SendMessage(pMethod, pValue, SendMessageOptions.DontRequireReceiver);
		}
	}

	//////////////////////////////////////////////
	//	Login
	//////////////////////////////////////////////

	/// <summary>
	/// pParse false asks about Facebook only.
	/// </summary>
	public bool IsLoggedIn(bool pParse = true)
	{
		return FB.IsLoggedIn && (!pParse || ParseUser.CurrentUser != null);
	}

	public void LoginWithFacebook(GameObject pListener)
	{
		FB.Login("public_profile,user_friends", (FBResult pResult) =>
		{
			if (!string.IsNullOrEmpty(pResult.Error))
			{
				Reply(pListener, "OnFacebookLoggedIn", false);
				return;
			}

			GlobalReference.data.player.Facebook_SetPlayer(FB.UserId, FB.UserName);
			Friends_Load(null);

			// The Facebook id stands for the user's name and credential on the Parse side.
			ParseUser.LogInAsync(FB.UserId, FB.UserId).ContinueWith((Task<ParseUser> pLogin) =>
			{
				if (!pLogin.IsFaulted)
				{
					Answer(() => Reply(pListener, "OnFacebookLoggedIn", true));
					return;
				}
				ParseUser user = new ParseUser();
				user.Username = FB.UserId;
				user.Password = FB.UserId;
				user["Name"] = FB.UserName;
				user.SignUpAsync().ContinueWith((Task pSignUp) =>
				{
					Answer(() => Reply(pListener, "OnFacebookLoggedIn", !pSignUp.IsFaulted));
				}, TaskContinuationOptions.ExecuteSynchronously);
			}, TaskContinuationOptions.ExecuteSynchronously);
		});
	}

	public void LogoutFromFacebook(GameObject pListener)
	{
		FB.Logout();
		ParseUser.LogOutAsync().ContinueWith((Task pLogout) =>
		{
			Answer(() => Reply(pListener, "OnFacebookLoggedout", !pLogout.IsFaulted));
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	//////////////////////////////////////////////
	//	Friends
	//////////////////////////////////////////////

	/// <summary>
	/// Reads the friends who play and hands them to the player's data.
	/// </summary>
	public IEnumerator GetInstalledFriendsList(GameObject pListener)
	{
		bool done = false;
		Friends_Load(() => done = true);

		while (!done)
		{
			yield return null;
		}
	}

	private void Friends_Load(Action pDone)
	{
		FB.API("/me/friends?fields=installed", (FBResult pResult) =>
		{
			if (string.IsNullOrEmpty(pResult.Error))
			{
				GlobalReference.data.player.Facebook_SetFriends(LitJson.JsonMapper.ToObject(pResult.Text));
			}
			if (pDone != null)
			{
				pDone();
			}
		});
	}
}
