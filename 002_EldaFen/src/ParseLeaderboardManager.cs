using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

/// <summary>
/// The scores of each level and difficulty kept in Parse: the global board and the board of the
/// player and their Facebook friends, best first. Answers go back by method name to the object
/// that asked, through ParseLoginManager's main-thread queue; a board with no scores answers as a
/// failed load.
/// </summary>
public class ParseLeaderboardManager : MonoBehaviour
{
	public const string CLASS_NAME = "Leaderboard";
	public const int LIMIT = 50;

	private static ParseLeaderboardManager s_Instance;

	public static ParseLeaderboardManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("ParseLeaderboardManager").AddComponent<ParseLeaderboardManager>();
				DontDestroyOnLoad(s_Instance.gameObject);
			}
			return s_Instance;
		}
	}

	public void LoadGlobalLeaderboard(GameObject pListener, int pLevelNo, string pDifficulty)
	{
		Find(Query(pLevelNo, pDifficulty), pListener, "OnGlobalLeaderboardDataLoaded");
	}

	public void LoadFriendLeaderboard(GameObject pListener, int pLevelNo, string pDifficulty)
	{
		// The player's id and the friends' ids, as DataPlayer lists them.
		string[] ids = LitJson.JsonMapper.ToObject<string[]>(GlobalReference.data.player.Facebook_GetFriends());

		Find(Query(pLevelNo, pDifficulty).WhereContainedIn("facebookID", ids), pListener, "OnFriendLeaderboardDataLoaded");
	}

	/// <summary>
	/// Keeps the player's best score for the level and difficulty.
	/// </summary>
	public void PostScore(int pLevelNo, string pDifficulty, int pScore)
	{
		DataPlayer player = GlobalReference.data.player;

		Query(pLevelNo, pDifficulty).WhereEqualTo("facebookID", player.fbid).FindAsync().ContinueWith((Task<IEnumerable<ParseObject>> pFind) =>
		{
			ParseObject entry = null;
			if (!pFind.IsFaulted)
			{
				foreach (ParseObject o in pFind.Result) entry = o;
			}
			if (entry == null)
			{
				entry = new ParseObject(CLASS_NAME);
				entry["Level"] = pLevelNo;
				entry["Difficulty"] = pDifficulty;
				entry["facebookID"] = player.fbid;
			}
			else if (entry.Get<int>("Score") >= pScore)
			{
				return;
			}
			entry["Name"] = player.name;
			entry["Score"] = pScore;
			entry.SaveAsync();
		});
	}

	private ParseQuery<ParseObject> Query(int pLevelNo, string pDifficulty)
	{
		return ParseObject.GetQuery(CLASS_NAME).WhereEqualTo("Level", pLevelNo).WhereEqualTo("Difficulty", pDifficulty);
	}

	private void Find(ParseQuery<ParseObject> pQuery, GameObject pListener, string pMethod)
	{
		pQuery.OrderByDescending("Score").Limit(LIMIT).FindAsync().ContinueWith((Task<IEnumerable<ParseObject>> pFind) =>
		{
			ParseLoginManager.instance.Answer(() =>
			{
				if (pFind.IsFaulted || !pFind.Result.Any())
				{
					ParseLoginManager.Reply(pListener, pMethod + "Failed", null);
				}
				else
				{
					ParseLoginManager.Reply(pListener, pMethod, pFind.Result);
				}
			});
		}, TaskContinuationOptions.ExecuteSynchronously);
	}
}
