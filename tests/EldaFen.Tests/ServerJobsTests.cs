/*
 * Runs the server-backed and platform jobs the way game code calls them, against a local
 * GameServer started for each test. The constructor starts the server and gives its Url to
 * EngineHost before Boot, so the booted managers reach it. Dispose restores the platform,
 * reachability, culture and Android answers so later tests start clean. Answers come back over
 * frames or on other threads, so StepUntil pumps frames and Answer waits on a task, and each gives
 * up after five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using EldaFen;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using Xunit;

// The server-backed and platform jobs (issue 11), each as its caller calls it, against the game-server stand-in.
public class ServerJobsTests : EldaFen.Tests.TestHost
{
	readonly GameServer server = new GameServer();
	readonly JM_Config config;
	/// <summary>
	/// Saved so that the test which switches to German culture is undone in Dispose.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public ServerJobsTests()
	{
		// The server has to be running and its Url given to EngineHost before Boot creates the
		// managers that call it.
		server.Start();
		EngineHost.Server = server.Url;
		FlurryAndroid.Calls.Clear();
		Google.Events.Clear();
		Boot();
		config = JM_Config.instance;
	}

	public override void Dispose()
	{
		EngineHost.Platform = RuntimePlatform.LinuxPlayer;
		EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		EngineHost.Server = null;
		AndroidJavaObject.answers.Clear();
		CultureInfo.CurrentCulture = culture;
		// Stop is called even when a test has already stopped the server, as the network-failure
		// test does.
		server.Stop();
		base.Dispose();
	}

	// Runs frames until pDone, for at most 5 s.
	static void StepUntil(Func<bool> pDone)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// A 1 ms sleep per frame leaves time for background threads; the final assert fails the
		// test if pDone never became true.
		while (!pDone() && clock.ElapsedMilliseconds < 5000)
		{
			EngineHost.Step();
			Thread.Sleep(1);
		}
		Assert.True(pDone());
	}

	// A Parse call's answer, which comes on another thread.
	static T Answer<T>(Action<Func<T, int>> pCall)
	{
		TaskCompletionSource<T> answer = new TaskCompletionSource<T>();
		pCall(r => { answer.SetResult(r); return 0; });
		// The callback's int return value is not used; the wait gives up after 5 s, and Result is
		// only read once the task has completed.
		Assert.True(answer.Task.Wait(5000));
		return answer.Task.Result;
	}

	[Fact]
	public void Leaderboard_PostsScores_GetsCleanBoards_SwitchesToFacebook()
	{
		DataPlayer player = GlobalReference.data.player;
		Leaderboards boards = GlobalReference.leaderboards;
		player.name = "Ann Lee";
		server.Scores.Add(new GameServer.Score { board = "Park 1 0", user_id = "fb-2", score = 60, uname = "Bob" });
		List<bool> posted = new List<bool>();
		LeaderboardData[] global = null, friends = null;

		// Scores of 50 and then 70 are posted before the Facebook switch; afterwards the board
		// shows fb-1 with the higher score, 70, under the name set later.
		boards.PostScore(50, "Park 1 0", posted.Add);
		StepUntil(() => posted.Count == 1);
		boards.PostScore(70, "Park 1 0", posted.Add);
		StepUntil(() => posted.Count == 2);
		player.Facebook_SetPlayer("fb-1", "Ann Lee");
		StepUntil(() => !player.facebookSwitchPending);
		player.name = "Ann";
		// The friends list holds only fb-9, who has no score, so the Friends board returns the
		// player's row alone.
		player.Facebook_SetFriends(new Dictionary<string, object> { { "data", new List<object> { new Dictionary<string, object> { { "id", "fb-9" } } } } });
		boards.GetScores("Park 1 0", Leaderboards.GetType.Global, (ok, d) => global = d);
		StepUntil(() => global != null);
		boards.GetScores("Park 1 0", Leaderboards.GetType.Friends, (ok, d) => friends = d);
		StepUntil(() => friends != null);

		Assert.Equal(new[] { true, true }, posted);
		Assert.Equal(new[] { "fb-1 70 Ann", "fb-2 60 Bob" }, global.Select(r => r.user_id + " " + r.score + " " + r.uname));
		Assert.Equal(new[] { "fb-1 70 Ann" }, friends.Select(r => r.user_id + " " + r.score + " " + r.uname));

		// A second request while one is out is refused; the first still gets its answer.
		List<string> answers = new List<string>();
		// While the first request is still out, the second one is refused at once with false, so
		// its answer arrives first.
		boards.GetScores("Park 1 0", Leaderboards.GetType.Global, (ok, d) => answers.Add("first " + ok));
		boards.GetScores("Park 1 0", Leaderboards.GetType.Global, (ok, d) => answers.Add("second " + ok));
		StepUntil(() => answers.Count == 2);
		Assert.Equal(new[] { "second False", "first True" }, answers);
	}

	[Fact]
	public void Leaderboard_FailsWithoutNetwork_AndOnAServerError()
	{
		Leaderboards boards = GlobalReference.leaderboards;
		List<bool> answers = new List<bool>();

		// The post fails even though reachability is restored right after the call; stopping the
		// server then makes the fetch fail as well.
		EngineHost.Reachability = NetworkReachability.NotReachable;
		boards.PostScore(10, "Park 1 0", answers.Add);
		EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		server.Stop();
		boards.GetScores("Park 1 0", Leaderboards.GetType.Global, (ok, d) => answers.Add(ok));
		StepUntil(() => answers.Count == 2);

		Assert.Equal(new[] { false, false }, answers);
	}

	[Fact]
	public void Analytics_StartsTheSession_EachTrackReachesBothRecorders_AndQuitEndsIt()
	{
		Analytics analytics = UnityEngine.Object.FindObjectOfType<Analytics>();
		analytics.Track_Section(Analytics.Section.Map);
		analytics.Track_LevelStart();
		analytics.Track_LevelEnd(Analytics.LevelEndType.Fail);
		analytics.Track_LevelSucces(1200, 2, 45);
		analytics.Track_Achievement(DataAchievement.Type.MangoMaster);
		EngineHost.ApplicationQuit();

		Assert.Equal("onStartSession FLURRY_ANDROID_KEY", FlurryAndroid.Calls[0]);
		Assert.Equal("logEvent SECTION_Map timed", FlurryAndroid.Calls[1]);
		Assert.Equal(new[] { "endTimedEvent SECTION_Map", "onEndSession" }, FlurryAndroid.Calls.Skip(FlurryAndroid.Calls.Count - 2));
		// Eight Flurry calls: the session start, the section, four more tracked events, the end of
		// the timed section and the session end.
		Assert.Equal(8, FlurryAndroid.Calls.Count);
		// Google gets seven events, because a level success is split into score, stars and time.
		Assert.Equal(new[] { "SECTION", "LEVEL_START", "LEVEL_END", "LEVEL_SUCCESS_SCORE", "LEVEL_SUCCESS_STARS", "LEVEL_SUCCESS_TIME", "ACHIEVEMENT" },
			Google.Events.Select(e => e.Split(' ')[1]));
	}

	[Fact]
	public void MailingList_IsMadeFromABatch_AndPublished()
	{
		server.Profiles["g1"] = new JsonObject { ["developer_id"] = "7", ["name"] = "Ann", ["email"] = "ann@mail.example" };
		server.Profiles["g2"] = new JsonObject { ["developer_id"] = "7", ["name"] = "Bob", ["email"] = "bob@mail.example" };

		// For developer 7 and batch 3, each address is paired with the next code in order, and
		// each used code is marked published.
		EmailServer.GenerateMailingList(7, 3);
		StepUntil(() => EmailServer.FinalDistributionEmailsList != null);
		config.StartCoroutine(EmailServer.DistributePromotionEmailsWithDelay());
		StepUntil(() => server.Mails.Count == 2 && server.PromotionCodes[3].Count(c => (bool)c["published"]) == 2);

		Assert.Equal(new[] { "ann@mail.example PROMO-3-001", "bob@mail.example PROMO-3-002" }, server.Mails.Select(m => m["to_email"] + " " + m["promotion_code"]));
		Assert.Equal(config.emailConfig.Subject, server.Mails[0]["subject"]);

		// A JSON object where a list is expected is rejected with a logged message.
		EmailServer.DistributePromotionEmails("{\"name\":\"Cy\"}");
		Assert.Contains("Wrong JSON data type", log);

		// A batch with fewer codes than emails: the distribution ends at the last code.
		server.PromotionCodes[4] = new List<JsonObject> { new JsonObject { ["promotion_code"] = "PROMO-4-001", ["batch_no"] = 4, ["published"] = false } };
		EmailServer.GenerateMailingList(7, 4);
		StepUntil(() => EmailServer.promotionCodesList.Count == 1);
		IEnumerator distribution = EmailServer.DistributePromotionEmailsWithDelay();
		while (distribution.MoveNext()) { }
		StepUntil(() => server.Mails.Count == 3);
		Assert.Equal("ann@mail.example PROMO-4-001", server.Mails[2]["to_email"] + " " + server.Mails[2]["promotion_code"]);
	}

	[Fact]
	public void GamerProfile_RegistersAndTracksUse_FieldsFromTheAnswer()
	{
		config.serverConfig.DeveloperID = 7;
		Hashtable registered = null, usage = null;

		// The registration reply is decoded and passed to GamerProfile, so the checked fields come
		// from the server's answer.
		new GamerProfile("Ann", "ann", "ann@mail.example", "fb1", "ann@fb.example").RegisterOrUpdate(w => { registered = (Hashtable)MiniJSONL.jsonDecode(w.text); return 0; });
		StepUntil(() => registered != null);
		GamerProfile profile = new GamerProfile(registered);
		profile.TrackUsage("plays", 2, w => { usage = (Hashtable)MiniJSONL.jsonDecode(w.text); return 0; });
		StepUntil(() => usage != null);

		Assert.Equal(new[] { "Ann", "ann@mail.example", JM_Config.GenericUserID, "n/a" }, new[] { profile.Name, profile.Email, profile.GenericID, profile.DeviceIDIOS });
		Assert.Equal(7, profile.DeveloperID);
		// The decoded count is a boxed double, so it is compared with 2.0.
		Assert.Equal(2.0, usage["plays"]);
		Assert.Equal("ann@fb.example", (string)server.Profiles[JM_Config.GenericUserID]["facebook_email"]);
	}

	[Fact]
	public void ParseAccount_SignUpLogInSaveLogOut()
	{
		// A fresh temp file for each run keeps accounts from earlier runs out of the store.
		ParseStore.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		JM_ParseConnector parse = UnityEngine.Object.FindObjectOfType<JM_ParseConnector>();
		DateTime expiry = new DateTime(2030, 1, 1);

		Assert.True(Answer<bool>(c => parse.SignupNewUser(new ParseUser { Username = "ann", Password = "pw", Email = "ann@mail.example" }, c)));
		// A wrong password answers null instead of leaving the wait to time out.
		Assert.Null(Answer<ParseUser>(c => parse.Login("ann", "wrong", c)));
		Assert.NotNull(Answer<ParseUser>(c => parse.Login("ann", "pw", c)));
		Assert.True(Answer<bool>(c => parse.AddUniqueID(c)));
		Assert.True(Answer<bool>(c => parse.UpdateUser(expiry, c)));
		Assert.True(Answer<bool>(c => parse.Logout(c)));
		// Logging in again reads back the ID and expiry that were stored before logout.
		ParseUser user = Answer<ParseUser>(c => parse.Login("ann", "pw", c));
		Assert.False(string.IsNullOrEmpty(user.Get<string>("ID")));
		Assert.Equal(expiry, user.Get<DateTime>("ExpiryDate"));

		parse.TrackInstallation();
		// After the first call saves the installation key, clearing the field and calling again
		// must bring back the same object without adding a second one.
		StepUntil(() => PlayerPrefs.HasKey("currentInstallation"));
		string installation = parse.currentInstallation.ObjectId;
		Assert.Equal(installation, ParseObject.GetQuery("_Installation").FindAsync().Result.Single().ObjectId);
		parse.currentInstallation = null;
		parse.TrackInstallation();
		Assert.Equal(installation, parse.currentInstallation.ObjectId);
		Assert.Single(ParseObject.GetQuery("_Installation").FindAsync().Result);
	}

	[Fact]
	public void DeviceMessages_RaiseTheirEvents_AndReachTheAndroidPlugin()
	{
		List<string> raised = new List<string>();
		Action<JM_EventType, string> listen = (t, m) => raised.Add(t + " " + m);
		GameObject social = UnityEngine.Object.FindObjectOfType<JM_SocialManager>().gameObject;

		JM_Events.pluginsEvent += listen;
		// With RequireReceiver, SendMessage reports an error if nothing on the object handles
		// these messages.
		social.SendMessage("GCMDeviceRegistered", "reg-1", SendMessageOptions.RequireReceiver);
		social.SendMessage("GCMDeviceUnRegistered", "gone", SendMessageOptions.RequireReceiver);
		JM_Events.pluginsEvent -= listen;
		Assert.Equal(new[] { "GCMRegistered reg-1", "GCMUnRegistered gone" }, raised);

		// On Android the plugin calls go through AndroidJavaObject, which records them in calls
		// and takes return values by method name from answers.
		EngineHost.Platform = RuntimePlatform.Android;
		JM_MobileSocialPlugins.Initialise("project-1", "EldaFen");
		JM_MobileSocialPlugins.GCM_Register("sender-1");
		Assert.EndsWith("SoldeRixSocial.instance.GCM_Register(sender-1)", AndroidJavaObject.calls.Last());

		AndroidJavaObject.answers["GetDeviceID"] = "dev-1";
		AndroidJavaObject.answers["IsAppInstalled"] = true;
		Assert.Equal("dev-1", JM_MobileSocialPlugins.GetDeviceID());
		Assert.True(JM_MobileSocialPlugins.IsAppInstalled("com.example.app"));
		AndroidJavaObject.answers["ReturnInstanceString"] = "text";
		AndroidJavaObject.answers["ReturnInstanceInt"] = 3;
		Assert.Equal("text", JM_MobileSocialPlugins.ReturnInstanceString());
		Assert.Equal(3, JM_MobileSocialPlugins.ReturnInstanceInt());
		AndroidJavaObject.answers["GetCurAppVersion"] = "2.5";
		// German culture uses a comma as decimal separator, so getting 2.5 shows that the version
		// is parsed independently of the culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.Equal(2.5, JM_MobileSocialPlugins.GetCurAppVersion());
	}

	[Fact]
	public void Store_AnswersUnpaid_UnlessTheTestPays()
	{
		JM_IAPManager store = UnityEngine.Object.FindObjectOfType<JM_IAPManager>();
		List<string> answers = new List<string>();
		Action<string> purchase = answers.Add;
		Action<bool> restore = v => answers.Add("restored " + v);

		JM_StoreKitManager.purchaseResponseEvent += purchase;
		JM_StoreKitManager.restoreTransactionEvent += restore;
		store.BuyItem(JM_IAPManager.ItemType.UpgradeToFullVersion);
		store.RestorePurchases();
		// Only the purchase made while Billing.paid is set succeeds; the flag is cleared before
		// the handlers are removed.
		Billing.paid = true;
		store.BuyItem(JM_IAPManager.ItemType.CoinsSmallPack);
		Billing.paid = false;
		JM_StoreKitManager.purchaseResponseEvent -= purchase;
		JM_StoreKitManager.restoreTransactionEvent -= restore;

		Assert.Equal(new[] { "RESULT_ERROR", "restored False", "RESULT_OK" }, answers);
	}

	[Fact]
	public void Quality_IsChosenFromTheAndroidPixelCount()
	{
		// Boot has already chosen the quality: the 921600-pixel Android screen gives level 1, and
		// the choice is logged with the pixel count.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Contains(log, l => l.StartsWith(">> QUALITY SETTING SET (1) ") && l.EndsWith("921600px"));
	}
}
