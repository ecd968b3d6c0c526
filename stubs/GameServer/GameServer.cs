// Stands in for the game's HTTP servers (leaderboard server, mail server, app back end) on loopback; what is posted stays in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

/// <summary>
/// Answers form-encoded HTTP requests on a loopback HttpListener, from one background thread, one
/// request at a time under a lock. Every posted score, mail, gamer profile and promotion code is
/// kept only in memory, in the public fields the caller can read. Start with port 0 probes for a
/// free port first; Url then holds the address. Stop closes the listener, which makes GetContext
/// throw and ends the serving loop. Any path not listed gets 404 and "not found".
/// </summary>
public class GameServer
{
	// The salt the game signs its leaderboard requests with (Leaderboards.cs).
	const string HASH_SALT = "HASH_SALT_PLACEHOLDER";
	// Codes made for a batch on its first request.
	const int BATCH_SIZE = 10;

	public class Score
	{
		public string board, user_id, uname;
		public int score;
	}

	// What was posted, in order.
	public readonly List<Score> Scores = new List<Score>();
	public readonly List<NameValueCollection> Mails = new List<NameValueCollection>();
	// Gamer profiles by generic_id; promotion codes by batch number.
	public readonly Dictionary<string, JsonObject> Profiles = new Dictionary<string, JsonObject>();
	public readonly Dictionary<int, List<JsonObject>> PromotionCodes = new Dictionary<int, List<JsonObject>>();

	HttpListener listener;

	public string Url { get; private set; }

	// Port 0 takes a free one.
	public void Start(int pPort = 0)
	{
		if (pPort == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			pPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Url = "http://127.0.0.1:" + pPort + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			// A failure inside one request (a client gone mid-request, say) ends that request only.
			try
			{
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(body);
				int status = 200;
				string answer;
				lock (this)
					answer = Answer(context.Request.Url.AbsolutePath, form, ref status);
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = answer.StartsWith("[") || answer.StartsWith("{") ? "application/json" : "text/plain";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("request failed: " + e.Message);
				context.Response.Abort();
			}
		}
	}

	string Answer(string pPath, NameValueCollection pForm, ref int pStatus)
	{
		switch (pPath)
		{
			// Leaderboard server (Leaderboards.cs): var1..var5, signed with an MD5 of the fields and the salt.
			case "/postscore.php":
				if (Md5(pForm["var2"] + pForm["var3"] + pForm["var4"] + HASH_SALT) != pForm["var5"])
					return "false";
				Scores.Add(new Score { board = pForm["var1"], user_id = pForm["var2"], score = int.Parse(pForm["var3"]), uname = pForm["var4"] });
				return "true";
			case "/replaceuserid.php":
				if (Md5(pForm["var1"] + pForm["var2"] + WebUtility.UrlDecode(pForm["var3"]) + HASH_SALT) != pForm["var4"])
				{
					pStatus = 403;
					return "bad hash";
				}
				foreach (Score s in Scores.Where(s => s.user_id == pForm["var1"]))
				{
					s.user_id = pForm["var2"];
					s.uname = pForm["var3"];
				}
				return "true";
			case "/getscores.php":
				return Board(pForm, Scores.Where(s => s.board == pForm["var1"]));
			case "/getfriendscores.php":
				HashSet<string> ids = new HashSet<string>(JsonNode.Parse(pForm["var4"]).AsArray().Select(n => (string)n));
				return Board(pForm, Scores.Where(s => s.board == pForm["var1"] && ids.Contains(s.user_id)));

			// Mail server (EmailServer.SendEmail).
			case "/send_mail":
				Mails.Add(pForm);
				return "true";

			// App back end (GamerProfile, JM_Email, JM_PromotionCode): the profile is a JSON string in "object".
			case "/gamer_profile/register":
				JsonObject profile = JsonNode.Parse(pForm["object"]).AsObject();
				foreach (string table in new[] { "device_ids", "device_tokens" })
				{
					foreach (KeyValuePair<string, JsonNode> field in JsonNode.Parse((string)profile[table]).AsObject())
						profile[field.Key] = field.Value?.DeepClone();
					profile.Remove(table);
				}
				profile["developer_id"] = pForm["developer_id"];
				profile["app_id"] = pForm["app_id"];
				Profiles[(string)profile["generic_id"]] = profile;
				return profile.ToJsonString();
			case "/gamer_profile/track_usage":
				JsonObject usage = JsonNode.Parse(pForm["object"]).AsObject();
				if (!Profiles.TryGetValue((string)usage["generic_id"], out JsonObject gamer))
				{
					pStatus = 404;
					return "unknown gamer";
				}
				string name = (string)usage["field_name"];
				gamer[name] = (gamer[name] == null ? 0 : (int)gamer[name]) + (int)usage["count_to_add"];
				return gamer.ToJsonString();
			case "/email/list":
				return new JsonArray(Profiles.Values
					.Where(p => (string)p["developer_id"] == pForm["developer_id"] && !string.IsNullOrEmpty((string)p["email"]))
					.Select(p => (JsonNode)new JsonObject { ["name"] = (string)p["name"], ["email"] = (string)p["email"] }).ToArray()).ToJsonString();
			case "/promotion_code/list":
				return new JsonArray(Batch(int.Parse(pForm["batch_no"])).Where(c => !(bool)c["published"]).Select(c => c.DeepClone()).ToArray()).ToJsonString();
			case "/promotion_code/publish":
				JsonObject code = PromotionCodes.Values.SelectMany(b => b).FirstOrDefault(c => (string)c["promotion_code"] == pForm["promotion_code"]);
				if (code == null)
				{
					pStatus = 404;
					return "unknown code";
				}
				code["published"] = bool.Parse(pForm["published"]);
				return "true";
		}
		pStatus = 404;
		return "not found";
	}

	// Best first, ranked, after var2 skipped rows and at most var3 rows.
	static string Board(NameValueCollection pForm, IEnumerable<Score> pScores)
	{
		return new JsonArray(pScores.OrderByDescending(s => s.score)
			.Select((s, i) => (JsonNode)new JsonObject { ["user_id"] = s.user_id, ["score"] = s.score, ["rank"] = i + 1, ["uname"] = s.uname })
			.Skip(int.Parse(pForm["var2"])).Take(int.Parse(pForm["var3"])).ToArray()).ToJsonString();
	}

	List<JsonObject> Batch(int pBatch)
	{
		if (!PromotionCodes.ContainsKey(pBatch))
			PromotionCodes[pBatch] = Enumerable.Range(1, BATCH_SIZE)
				.Select(i => new JsonObject { ["promotion_code"] = "PROMO-" + pBatch + "-" + i.ToString("D3"), ["batch_no"] = pBatch, ["published"] = false }).ToList();
		return PromotionCodes[pBatch];
	}

	static string Md5(string pText)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(pText)));
	}
}
