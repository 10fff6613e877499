/*
 * Checks the services in two ways. Full runs through HostRun search the "> show" output for the
 * online state, the last analytics event, the remote tweakables and the notifications set on the
 * device. Other facts act on the scene built in this process and call the notification, scoring,
 * online-checker, RalsaTro, interrupt and rate-me code directly. These facts inspect the calls and
 * listeners that AndroidJavaObject records, or feed it a locale, and they put back the best score,
 * reachability, ping host and device settings they change, since the scene and save are shared.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ElneRex;
using UnityEngine;
using Xunit;
using Rule = ElneRex.cUserNotificationManager.eNotificationRule;

// Job 13, the services: notifications, analytics, the online checker, remote data and tweakables, Extra.Wrapper from the
// start (Host/); then the rules they rest on, on the host's scene built in this process (the save folder of SaveDataTests).
public class ServicesTests
{
	public ServicesTests() => HostRun.NewRuleTest();

	/// <summary>
	/// Both texts include their quotes, as show prints each notification.
	/// </summary>
	const string kBeaten = "\"Someone just beat your best score. Come back and spit harder!\"", kComeBack = "\"The llamas miss you! Come back and spit!\"";

	// The texts of the notifications set on the device, as the Host's show prints them
	static string[] NotificationsSet(string shown) =>
		Regex.Match(shown, "notifications set: (.*)").Groups[1].Value.Split(" | ", StringSplitOptions.RemoveEmptyEntries);

	/// <summary>
	/// Writes PlayerPrefs.json beside the save so a run starts with the given preferences.
	/// </summary>
	static string Folder(string save, string prefs)
	{
		string folder = HostRun.SaveFolder(save);
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), prefs);
		return folder;
	}

	[Fact]
	public void AtStartTheCheckerGoesOnlineAndPausingSetsTheNotificationsThatResumingCancels()
	{
		// A best score of 300 gives the score-beaten schedules something to beat, and permission 1
		// lets a pause set notifications. Nothing may be set before the pause, and after the
		// resume every notification is cancelled.
		string[] steps = HostRun.Run(Folder("{\"cSaveDataComponent_Player\":{\"m_nBestScore\":300}}", "{\"LocalNotificationPermissions\":1}"),
			"wait 1", "show", "pause", "show", "resume", "show").Split("> show");
		Assert.Contains("online CONNECTED", steps[1]);
		Assert.DoesNotContain("PRIVACY POLICY", steps[1]);		// Extra.Wrapper hid the title's privacy text
		Assert.Empty(NotificationsSet(steps[1]));
		var set = NotificationsSet(steps[2]);
		Assert.Equal(6, set.Length);							// one a schedule: 3 "score beaten", 3 "come back"
		Assert.Equal(3, set.Count(t => t == kBeaten));
		Assert.Equal(3, set.Count(t => t == kComeBack));
		Assert.Empty(NotificationsSet(steps[3]));
	}

	[Fact]
	public void ARunSendsItsAnalyticsAndUsesTheRemoteTweakables()
	{
		string folder = HostRun.SaveFolder(HostRun.kTutorialsDone);
		Directory.CreateDirectory(Path.Combine(folder, "RemoteData"));
		// Writing tweakables.xml under RemoteData sets the gacha cost to 400.
		File.WriteAllText(Path.Combine(folder, "RemoteData", "tweakables.xml"), "<tweakables><gachaCost>400</gachaCost></tweakables>");
		string[] steps = HostRun.Run(folder, "touch 540 600", "wait 1", "show", "wait 90", "press LEADERBOARD_PLAY", "wait 30", "show").Split("> show");
		Assert.Contains("last event16 llamaspit.pageName=Level Start, llamaspit.appVersion=Version 1.5.3", steps[1]);
		Assert.Contains("page RESULTS_SCREEN", steps[2]);
		int coins = int.Parse(Regex.Match(steps[2], @"coins (\d+)").Groups[1].Value);
		// The results text is built from that cost: holding 150 coins gives "250 COINS TO GO".
		Assert.Contains($"\"{400 - coins} COINS TO GO\"", steps[2]);
	}

	[Fact]
	public void PauseSetsOnlyWhatPassesItsRules()
	{
		var master = HostRun.InProcessScene();
		var save = cSaveDataComponent_Player.GetInstance().GetSaveData();
		// Changed in place below to flip the login requirement of the notification that gives the
		// come-back texts.
		var comeBack = master.m_NotificationManager.m_LocalNotifications[0].m_Rules[0];
		int best = save.m_nBestScore;
		// Sets the permission, pauses so the manager sets its notifications, captures show, then
		// resumes to cancel them again.
		string Paused(int permission)
		{
			PlayerPrefs.SetInt("LocalNotificationPermissions", permission);
			Player.SetPaused(true);
			string shown = Program.Show();
			Player.SetPaused(false);
			return shown;
		}
		save.m_nBestScore = 0;
		Assert.Equal(new[] { kComeBack, kComeBack, kComeBack }, NotificationsSet(Paused(1)));		// no best score to beat: "come back" only
		// With no best score, no score-beaten reference times are stored either.
		Assert.False(PlayerPrefs.HasKey("Notif_SBT_Ref0"));
		master.m_NotificationManager.m_UseI2Transalation = false;						// no translation: the words go as they are written
		Assert.Equal(Enumerable.Repeat("\"Notifications/COME_BACK_BODY\"", 3), NotificationsSet(Paused(1)));
		master.m_NotificationManager.m_UseI2Transalation = true;
		// Needing a social login that is absent removes the only notification left.
		comeBack.m_Rules = Rule.REQUIRE_FACEBOOK_LOGIN;
		Assert.Empty(NotificationsSet(Paused(1)));
		comeBack.m_Rules = Rule.REQUIRE_NO_FACEBOOK_LOGIN;
		// A best score of 500 would allow score-beaten notifications, but permission 0 stops them
		// all.
		save.m_nBestScore = 500;
		Assert.Empty(NotificationsSet(Paused(0)));									// the player said no
		save.m_nBestScore = best;
	}

	[Fact]
	public void ADueScoreBeatenNotificationPutsARivalJustAboveTheBestScore()
	{
		var master = HostRun.InProcessScene();
		var save = cSaveDataComponent_Player.GetInstance().GetSaveData();
		var scores = cSaveDataComponent_HighScores.GetInstance();
		int best = save.m_nBestScore, now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		save.m_nBestScore = 100000;				// 5-20% above, clamped to 100-5000 (times the multiplier 10)
		// Counts the ten table entries that lie above the best score and no more than 5000 over
		// it.
		int Rivals() => Enumerable.Range(0, 10).Count(i => scores.GetHighScore(i) > 100000 && scores.GetHighScore(i) <= 105000);
		int before = Rivals();
		// Ref0 fell due a minute ago, while Ref1 and Ref2 are a day away. So exactly one rival is
		// added, and the due key is removed once it is used.
		PlayerPrefs.SetInt("Notif_SBT_Ref0", now - 60); PlayerPrefs.SetInt("Notif_SBT_Ref1", now + 86400); PlayerPrefs.SetInt("Notif_SBT_Ref2", now + 86400);
		master.m_ScoringManager.CheckForScoreBeaten();
		Assert.Equal(before + 1, Rivals());
		Assert.False(PlayerPrefs.HasKey("Notif_SBT_Ref0"));
		save.m_nBestScore = best;
	}

	[Fact]
	public void PingStatesFollowThePingAndTheReachability()
	{
		var checker = HostRun.InProcessScene().m_OnlineChecker;
		string host = Player.PingHost;
		var reachability = Application.internetReachability;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;	// a network: the ping is tried
		Player.PingHost = "no such host";
		checker.RequestNewCheck();
		// Steps frames every 10 ms, for at most 300 rounds, until the check leaves TESTING; an
		// unknown host must end in NOT_CONNECTED with a negative response.
		for (int i = 0; i < 300 && checker.State == cOnlineChecker.eState.TESTING; i++) { System.Threading.Thread.Sleep(10); Player.Step(Program.kFrame); }
		Assert.Equal(cOnlineChecker.eState.NOT_CONNECTED, checker.State);
		Assert.Equal(cOnlineChecker.eTestingState.NEGATIVE_RESPONSE, checker.TestingState);
		Player.PingHost = host;
		Application.internetReachability = NetworkReachability.NotReachable;
		checker.RequestNewCheck();										// no network: no ping at all
		// With no network the state settles at once, and TestingState stays NONE.
		Assert.Equal(cOnlineChecker.eState.NOT_CONNECTED, checker.State);
		Assert.Equal(cOnlineChecker.eTestingState.NONE, checker.TestingState);
		Application.internetReachability = reachability;
	}

	// What the device does: UnityPlayer.UnitySendMessage to a GameObject by name
	static void DeviceSends(string to, string method, string data) =>
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").CallStatic("UnitySendMessage", to, method, data);

	[Fact]
	public void RalsaTroTakesTheDevicesLocaleAndReachability()
	{
		var ralsaTro = RalsaTro.GetInstance();
		AndroidJavaObject.Locale = "pt_BR";
		// The device form "pt_BR" comes back with a hyphen.
		Assert.Equal("pt-BR", ralsaTro.GetCurrentLocale());
		AndroidJavaObject.Locale = "en_US";
		var changes = new System.Collections.Generic.List<(RalsaTro.eOnlineStatus, bool)>();
		Action<RalsaTro.eOnlineStatus, bool> listen = (status, wentOnline) => changes.Add((status, wentOnline));
		RalsaTro.OnReachabilityChanged += listen;
		// "1" is read as an online change over wifi, and "0" as a change to no connection.
		DeviceSends("RalsaTro", "onReachabilityChanged", "1");
		Assert.True(ralsaTro.IsOnline());
		DeviceSends("RalsaTro", "onReachabilityChanged", "0");
		Assert.False(ralsaTro.IsOnline());
		// The handler is removed before the assertions so a failure leaves nothing on the static
		// event.
		RalsaTro.OnReachabilityChanged -= listen;
		Assert.Equal(new[] { (RalsaTro.eOnlineStatus.ONLINE_STATUS_WIFI, true), (RalsaTro.eOnlineStatus.ONLINE_STATUS_NONE, false) }, changes);
	}

	[Fact]
	public void WithNotificationsOffOnTheDeviceTheNativeAlertLeadsToItsSettings()
	{
		var master = HostRun.InProcessScene();
		var ralsaTro = RalsaTro.GetInstance();
		AndroidJavaObject.NotificationsEnabled = false;
		PlayerPrefs.SetInt("LocalNotificationPermissions", -1);
		// Permission -1 with device notifications off: granting permission must open the
		// go-to-settings alert within five seconds of frames. The device flag is turned back on
		// before the assertions.
		master.m_NotificationManager.RefreshPermissionStatus();
		master.m_NotificationManager.SetPermissionGranted();			// as when the player comes back from the results
		Player.Run(5f, Program.kFrame);
		AndroidJavaObject.NotificationsEnabled = true;
		Assert.True(ralsaTro.IsShowingNativeMessage());
		Assert.Equal(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, ralsaTro.GetLastShownNativeMessage());
		Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".setMessage(Turn on notifications for Llama Spit in your device settings.)"));
		AndroidJavaObject.Listeners[^2].Invoke("onClick", new object[] { null, -1 });	// "Settings" (the cancel listener came last)
		Assert.False(ralsaTro.IsShowingNativeMessage());
		// The last recorded Android call starts an activity.
		Assert.EndsWith(".startActivity(android.content.Intent)", AndroidJavaObject.Calls[^1]);
	}

	[Fact]
	public void AnUnusualInterruptFromTheDevicePausesARun()
	{
		var game = HostRun.InProcessScene().m_GameManager;
		// Reads the private static receiver that cUnusualInterruptDetector installed; its first
		// argument is the runnable the device would call.
		var receiver = (AndroidJavaObject)typeof(cUnusualInterruptDetector).GetField("lowBatteryReceiver", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith("com.elnerex.batterylow.Receiver.install("));
		game.StartState(cGameManager.eState.PLAYING);
		((AndroidJavaRunnable)receiver.Args[0])();							// the device's low battery receiver fires
		Assert.Equal(cGameManager.eState.PAUSED, game.GetState());
		// Resumes and goes back to the title so the shared scene is not left mid-run.
		game.StartState(cGameManager.eState.PLAYING);		// resumed as PAUSE_RESUME does, which takes the pause page away
		Player.Run(1f, Program.kFrame);
		game.StartState(cGameManager.eState.TITLE_SCREEN);
	}

	[Fact]
	public void RateMeKeepsTheAnswerAndRatingOpensTheStorePage()
	{
		var responder = new GameObject("RateMe").AddComponent<cRateMeButtonResponder>();
		// DontRateMe stores 0 and DoRateMe stores 1; the default of -1 tells a missing key apart
		// from a stored 0. Rating also opens the store URL.
		responder.DontRateMe();
		Assert.Equal(0, PlayerPrefs.GetInt("RateMeResponse", -1));
		responder.DoRateMe();
		Assert.Equal(1, PlayerPrefs.GetInt("RateMeResponse", -1));
		Assert.Equal("market://details?id=com.brimevex.llamaspit", Application.OpenedURLs[^1]);
	}
}
