// Stands in for the Facebook SDK (FB, FBResult, Facebook.FacebookDelegate): log-in always succeeds as a local player set by ELDAFEN_FB_ID, ELDAFEN_FB_NAME and ELDAFEN_FB_FRIENDS.
using System;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string pText, string pError = null)
	{
		Text = pText;
		Error = pError;
	}

	public string Error { get; private set; }
	public string Text { get; private set; }
}

// Callbacks are called at once, in the caller's frame.
public static class FB
{
	public static bool IsLoggedIn { get; private set; }

	// The stand-in's own: the local player's id and name ("" while logged out).
	public static string UserId { get { return IsLoggedIn ? Setting("ELDAFEN_FB_ID", "100000000000001") : ""; } }
	public static string UserName { get { return IsLoggedIn ? Setting("ELDAFEN_FB_NAME", "Player") : ""; } }

	public static void Login(string pScope, FacebookDelegate pCallback)
	{
		IsLoggedIn = true;
		pCallback(Json(new JObject { ["is_logged_in"] = true, ["user_id"] = UserId }));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	// Answers "/me" with {"id","name"} and "/me/friends" with {"data":[{"id","name"}]}; the friends' ids come from ELDAFEN_FB_FRIENDS.
	public static void API(string pQuery, FacebookDelegate pCallback)
	{
		string path = pQuery.Split('?')[0].Trim('/');
		if (!IsLoggedIn)
			pCallback(new FBResult("", "Not logged in"));
		else if (path == "me")
			pCallback(Json(new JObject { ["id"] = UserId, ["name"] = UserName }));
		else if (path == "me/friends")
			pCallback(Json(new JObject { ["data"] = new JArray(Setting("ELDAFEN_FB_FRIENDS", "")
				.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
				.Select(id => new JObject { ["id"] = id, ["name"] = "Friend " + id })) }));
		else
			pCallback(new FBResult("", "Unsupported query: " + pQuery));
	}

	public static void ShareLink(string pLink, string pTitle, string pDescription, string pImageUrl, FacebookDelegate pCallback)
	{
		pCallback(new FBResult("Shared " + pLink));
	}

	static FBResult Json(JObject pData)
	{
		return new FBResult(pData.ToString(Formatting.None));
	}

	static string Setting(string pName, string pDefault)
	{
		string value = Environment.GetEnvironmentVariable(pName);
		return string.IsNullOrEmpty(value) ? pDefault : value;
	}
}
