/*
 * Talks to a remote score service through HTTP form posts. PostScore sends a score, Switch
 * replaces the stored user id, and GetScores fetches a list for the global board or for a friend
 * list. Post and switch wait in coroutines, while a get is polled from Update with a 30-second
 * real-time timeout. Each operation holds one pending callback that is cleared once it fires. When
 * the device reports no network, no request is made and the callback is given false at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Pathfinding.Serialization.JsonFx;

[System.Serializable]
public class LeaderboardData
{
	/// <summary>
	/// Field names must match the keys in the service's JSON, since JsonReader maps values by name.
	/// </summary>
	public string		user_id			    = null;
	public int			score			    = 0;
    public int          rank                = 0;
	public string		uname				= null;
}

public class Leaderboards : MonoBehaviour {
    public enum GetType
    {
        Global,
        Friends
    }

    private const string PATH_POST      = "http://leaderboard.example/postscore.php";
    private const string PATH_REPLACE   = "http://leaderboard.example/replaceuserid.php";

    /// <summary>
    /// Indexed by (int)GetType: Global gives 0 and Friends gives 1, so this order must follow the
    /// enum.
    /// </summary>
    private static readonly string[] PATH_GET = new string[]
    {
        "http://leaderboard.example/getscores.php",
        "http://leaderboard.example/getfriendscores.php"
    };

    public  const string LEADERBOARD_GLOBAL     = "GLOBAL";
    /// <summary>
    /// Seconds of real time a GetScores request may run before GetScores_Update abandons it.
    /// </summary>
    private const float TIMEOUT = 30f;

    public int numScores = 25;
    public string userName = "0";

	/// <summary>
	/// True while a GetScores request is outstanding; new GetScores calls are refused until it
	/// clears.
	/// </summary>
	private bool getting = false;
    private float getStartTime;
    
    private	WWW	getWWW = null;

    private Action<bool> __post = null;
    private Action<bool> __switch = null;
    private Action<bool, LeaderboardData[]> __get = null;
    private Action<bool, int> __rank = null;
    
    void Awake () {           
        GlobalReference.leaderboards = this;
	}
	
	void Update () {
        GetScores_Update();
    }
	
	#region Helpers
	/// <summary>
	/// Normalises a fetched list. It trims ids and names, URL-unescapes names, and turns null names
	/// into empty strings. It puts the device player's own name on their entry, then removes
	/// duplicate user ids so that one entry per id remains.
	/// </summary>
	private LeaderboardData[] Clean (LeaderboardData[] pData)
	{
		//remove the whitespace and unescape unity urls from user id and name fields
		for (int i = 0; i < pData.Length; i ++)
		{
			pData[i].user_id = pData[i].user_id.Trim();
			
			pData[i].uname = pData[i].uname != null ? WWW.UnEscapeURL(pData[i].uname).Trim() : string.Empty;
		}
        
        List<LeaderboardData> xData = new List<LeaderboardData>(pData);

        for (int i = 0; i < xData.Count; i ++)
		{
            // The entry whose id equals the player's fbid shows the locally stored name rather
            // than the server's.
            if(xData[i].user_id == GlobalReference.data.player.fbid)
            {
                xData[i].uname = GlobalReference.data.player.name;
            }
        }
        
		//remove duplicate user_ids
		int xRemoveIndex = -1;
		bool xClean = false;
		// Each pass finds the first pair with equal ids where i's score is at least j's, removes
		// j, and starts over, until a pass finds nothing. For example, [a:50, b:30, a:70] drops
		// a:50 and gives [b:30, a:70]; with equal scores, [a:5, a:5] keeps the first.
		while (!xClean)
		{
			xRemoveIndex = -1;
			xClean = true;
			
			for (int i = 0; i < xData.Count; i ++)
			{
				for (int j = 0; j < xData.Count; j ++)
				{
                    if (i != j && xData[i].user_id == xData[j].user_id && xData[i].score >= xData[j].score)
					{
						xRemoveIndex = j;
						break;
					}
				}
				
				if (xRemoveIndex >= 0)
				{
					break;
				}
			}
			
			if (xRemoveIndex >= 0)
			{
				xData.RemoveAt(xRemoveIndex);
				xClean = false;
			}
		}
		
		return xData.ToArray();
	}
	#endregion
	
	#region Switch
    /// <summary>
    /// Sends uid, fbid and the escaped name, along with an MD5 of uid, fbid, raw name and a fixed
    /// suffix. The callback waits in __switch until the coroutine finishes.
    /// </summary>
    public void Switch (Action<bool> pCallback = null)
    {
        __switch = pCallback;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string xHash = SecurityHelper.Md5Sum(GlobalReference.data.player.uid + GlobalReference.data.player.fbid + GlobalReference.data.player.name + "HASH_SALT_PLACEHOLDER");

            WWWForm xRequest = new WWWForm();
            xRequest.AddField("var1", GlobalReference.data.player.uid);
            xRequest.AddField("var2", GlobalReference.data.player.fbid);
            xRequest.AddField("var3", WWW.EscapeURL(GlobalReference.data.player.name));
            xRequest.AddField("var4", xHash);

            WWW xWWW = new WWW(PATH_REPLACE, xRequest);

            StartCoroutine(Switch_WaitForRequest(xWWW));
        }
        else
        {
            if (__switch != null) __switch(false);
        }
    }

    IEnumerator Switch_WaitForRequest (WWW pWWW)
    {
        // Yielding the WWW resumes once the request ends, and any transport error counts as
        // failure. Only a success clears facebookSwitchPending and saves, so a failed switch stays
        // pending.
        yield return pWWW;

        bool xSuccess = pWWW.error == null;
        
        if(xSuccess)
        {
            GlobalReference.data.player.facebookSwitchPending   =   false;
            GlobalReference.data.Save();
        }
        
        if (__switch != null) {
            __switch(xSuccess);
            __switch = null;
        }
    }
	#endregion
    
	#region Post
    public void PostScore(int pScore, string pLeaderboard, Action<bool> pCallback = null)
    {
        __post = pCallback;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
			// The hash covers id, score and the escaped name plus a fixed suffix, so it must use
			// the same escaped name that is sent in var4.
			string xHash = SecurityHelper.Md5Sum(GlobalReference.data.player.id + pScore.ToString() + WWW.EscapeURL(GlobalReference.data.player.name) + "HASH_SALT_PLACEHOLDER");

            WWWForm xRequest = new WWWForm();
            xRequest.AddField("var1", pLeaderboard);
            xRequest.AddField("var2", GlobalReference.data.player.id);
            xRequest.AddField("var3", pScore);
            xRequest.AddField("var4", WWW.EscapeURL(GlobalReference.data.player.name));
            xRequest.AddField("var5", xHash);

            WWW xWWW = new WWW(PATH_POST, xRequest);

            StartCoroutine(PostScore_WaitForRequest(xWWW));
        }
        else
        {
            if (__post != null) __post(false);
        }
    }

    IEnumerator PostScore_WaitForRequest (WWW pWWW)
    {
        yield return pWWW;

        bool xSuccess = pWWW.error == null;
        if (xSuccess)
        {
            // Success also requires the body to parse as boolean true: "true" or "True" pass,
            // while "false" or any other body fails.
            xSuccess = bool.TryParse(pWWW.data, out xSuccess) && xSuccess;
            if(!xSuccess)
            {
                Debug.Log("Post Score Fail: Server returned false");
            }
        }
        
        if(xSuccess)
        {
            Debug.Log("PostScore Success: " + pWWW.data);
        }
        else
        {
            Debug.Log("PostScore Error: " + pWWW.error);
        }

        if (__post != null) 
        {
            // The callback is copied and the field cleared before the call, so a callback that
            // starts another PostScore keeps that new callback.
            Action<bool> oCallback = __post;

            __post = null;

            oCallback(xSuccess);

            oCallback = null;
        }
    }
	#endregion

    #region GetScores
    public void GetScores(string pLeaderboard, GetType pGetType, Action<bool, LeaderboardData[]> pCallback = null)
    {
        // Refused while a get is in flight; the refused caller gets false and null directly, and
        // the in-flight callback is left alone.
        if (Application.internetReachability != NetworkReachability.NotReachable && getting == false)
        {
            __get = pCallback;

            WWWForm xRequest = new WWWForm();

            //leaderboard
            xRequest.AddField("var1", pLeaderboard);
            
            //skip
            xRequest.AddField("var2", 0);
            
            //num_scores
            xRequest.AddField("var3", 25);

            if(pGetType == GetType.Friends)
            {
                //string of fb ids
                string xFriendsList = GlobalReference.data.player.Facebook_GetFriends();
                xRequest.AddField("var4", xFriendsList);
            }
            
            // realtimeSinceStartup ignores time scale, so the timeout still runs while the game is
            // paused.
            getStartTime = Time.realtimeSinceStartup;

            getting = true;
            
            // No callback fires here; GetScores_Update polls getWWW on every frame.
            getWWW = new WWW((string)(PATH_GET.GetValue((int)pGetType)), xRequest);
        }
        else if (pCallback != null) pCallback(false, null);
	}

    /// <summary>
    /// Timeout is checked before isDone, so a reply that finishes after 30 s is discarded. The
    /// callback then receives false and null, and the request is disposed.
    /// </summary>
    void GetScores_Update () {
        if (getting == true)
        {
            //we timed out
            if(Time.realtimeSinceStartup - getStartTime > TIMEOUT)
            {
                Debug.Log("Leaderboards timed out");

                getting = false;

                if (__get != null)
                {
                    __get(false, null);

                    __get = null;
                }
                
                getWWW.Dispose();
                getWWW = null;
            }
            // we're done - figure out if it worked
            else if (getWWW.isDone)
            {
                getting = false;

                bool xSuccess = getWWW.error == null;
           
                LeaderboardData[] xData = null;
                if (xSuccess)
                {
                    xData = JsonReader.Deserialize<LeaderboardData[]>(getWWW.data);
                    // When deserialisation yields null, Clean is skipped and the callback gets
                    // success true with null data.
                    if(xData != null)
                    {
                        xData = Clean(xData);
                    }
                }
                else
                {
                    Debug.Log("GetScores Error: " + getWWW.error);
                }

                if (__get != null) 
                {
                    __get(xSuccess, xData);
                    __get = null;
                }
            }
        }
    }
    #endregion
    
    #region Events
    void Events_Set ()
    {
    }

    /// <summary>
    /// Drops pending callbacks so that no completion reaches a listener; requests already sent
    /// still run.
    /// </summary>
    void Events_Clear ()
    {
        __post = null;
        __get = null;
        __rank = null;
    }
    #endregion
}
