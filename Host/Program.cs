// The host's part of what Unity does for the game: settings, the scene, the frame loop, and the player's input as typed
// commands read from standard input (one a line; see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Main applies the seed and data settings, Start builds the scene and plays its first second, and
/// each command line then goes through Do, which mostly hands one input to Player and advances one
/// fixed frame; Show prints the state after start-up and on the show command.
/// </summary>
public static class Program
{
	/// <summary>The fixed step of a frame, in seconds.</summary>
	public const float kFrame = 1f / 30f;

	public static int Main(string[] args)
	{
		// The command-line flag wins over the environment variable, and with neither, Player.Seed
		// keeps its value; a seed that is not an integer throws here, outside the loop's catch.
		string seed = Setting(args, "--seed", "LLAMA_SEED", null);
		if (seed != null) Player.Seed = int.Parse(seed);
		Start(Setting(args, "--data", "LLAMA_DATA", "savedata"));
		Console.Write(Show());
		string line;
		// Reading stops once the game has asked to quit, when standard input ends (ReadLine gives
		// null), or after a quit command; QuitRequested is tested before each read, so no further
		// line is awaited after the game quits.
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			string output;
			try { output = Do(line); }
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { output = "the command wants a number or a name: " + line.Trim() + "\n"; }
			if (output.Length > 0) Console.Write(output);
			if (line.Trim() == "quit") break;
		}
		// Player.Quit runs however the loop ended, and the closing message depends on
		// QuitRequested as it stands after that call.
		Player.Quit();
		if (Player.QuitRequested) Console.WriteLine("the game quit");
		return 0;
	}

	static string Setting(string[] args, string flag, string env, string fallback)
	{
		// A flag counts only when a value follows it: for args { "--data", "x" } the result is
		// "x", while a trailing "--data" falls through to the environment variable and then to the
		// fallback.
		int i = Array.IndexOf(args, flag);
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? fallback;
	}

	/// <summary>Sets the engine's folders, builds the scene and runs the first second of frames.</summary>
	public static void Start(string dataFolder)
	{
		// Invariant culture for this thread and for threads created later keeps number formatting
		// and parsing the same on every machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Player.PersistentDataPath = Path.GetFullPath(dataFolder);
		Player.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		if (Environment.GetEnvironmentVariable("LLAMA_LOG") == "1") Player.LogWriter = Console.Error;
		Scene.Build();
		Player.Run(1f, kFrame);
	}

	/// <summary>Carries out one command and returns what it prints.</summary>
	public static string Do(string line)
	{
		// Splitting with empty entries removed lets extra spaces pass; F parses with the invariant
		// culture, so "touch 540.5 960" takes the dot as the decimal point.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w.Length > 0 ? w[0] : "")
		{
			// Each input command is followed by one frame step, so the game sees it before the
			// next command is read.
			case "touch": Player.Touch(F(1), F(2)); Player.Step(kFrame); return "";
			case "move": Player.Move(F(1), F(2)); Player.Step(kFrame); return "";
			case "release": Player.Release(); Player.Step(kFrame); return "";
			case "press": return Press(w[1]);
			case "back": Player.Key(KeyCode.Escape); Player.Step(kFrame); return "";
			case "pause": Player.SetPaused(true); return "";
			case "resume": Player.SetPaused(false); Player.Step(kFrame); return "";
			case "wait": Player.Run(F(1), kFrame); return "";
			case "show": return Show();
			case "quit": return "";		// Main ends the loop and runs the quit sequence
			default: return "unknown command: " + line.Trim() + "\n";
		}
	}

	static string Press(string name)
	{
		// The generic Enum.TryParse is case-sensitive here, and it also accepts a number such as
		// "3" as the enum value of that number.
		if (!Enum.TryParse(name, out cButton.eButton which)) return "no such button: " + name + "\n";
		// Of all cButton objects with that enum value, the first interactable one found is
		// clicked; when two pages carry the same button, FindObjectsOfType's order decides.
		var button = UnityEngine.Object.FindObjectsOfType<cButton>().FirstOrDefault(b => b.m_Button == which && Interactable(b));
		if (button == null) return "no active button " + name + "\n";
		button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Player.Step(kFrame);
		return "";
	}

	static bool Interactable(cButton b)
	{
		var ui = b.GetComponent<UnityEngine.UI.Button>();
		// While the transition page is active, no button counts as interactable, so both press and
		// Show's button list go quiet during a wipe.
		return ui != null && ui.isActiveAndEnabled && ui.interactable && !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN);	// the wipe takes the touch
	}

	/// <summary>The game state, each page shown with its texts and the buttons that can be pressed, score and coins.</summary>
	public static string Show()
	{
		var master = cMasterManager.GetInstance();
		var s = new StringBuilder();
		var save = cSaveDataComponent_Player.GetInstance();
		s.AppendLine($"state {master.m_GameManager.GetState()}  score {master.m_GameManager.GetScore()}  coins {save.GetCurrency()}  best {save.GetBestScore()}  time scale {Time.timeScale:0.##}");
		var audio = cAudioManager.GetInstance();
		if (audio != null) s.AppendLine("music " + (audio.GetPlayingMusic()?.ToString() ?? "none"));
		var boss = master.m_EnemyManager.GetCurrentBossBattle();
		if (boss != null) s.AppendLine($"boss {boss.m_BossBattle} {boss.GetPhase()}  damage {boss.GetBossBehaviour().GetDamage()}");
		var thief = master.m_EnemyManager.GetCurrentClamburglar();
		var popup = thief?.GetComponentInChildren<cClamburglarItemPopup>();
		if (thief != null) s.AppendLine("clamburglar  popup" + string.Concat(new[] { popup.m_Currency, popup.m_Star_1, popup.m_Star_2 }.Where(o => o.activeSelf).Select(o => " " + o.name)));
		foreach (cPage.ePage p in Enum.GetValues(typeof(cPage.ePage)))
		{
			var page = master.m_UIManager.GetPage(p);
			if (page == null || !page.IsPageActive()) continue;
			s.Append("page " + p);
			foreach (var t in page.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.text.Length > 0)) s.Append("  \"" + t.text.Replace("\n", " ") + "\"");
			foreach (var b in page.GetComponentsInChildren<cButton>().Where(Interactable)) s.Append("  [" + b.m_Button + "]");
			// Distinct keeps an object that carries several event handlers to one entry; the
			// centre of its rect goes through the UI camera into screen pixels, printed rounded to
			// whole numbers.
			foreach (var h in page.GetComponentsInChildren<UnityEngine.EventSystems.IEventSystemHandler>().OfType<MonoBehaviour>().Where(h => h.isActiveAndEnabled).Select(h => (RectTransform)h.transform).Distinct())
			{
				Vector3 at = master.m_UIManager.m_UICamera.WorldToScreenPoint(h.TransformPoint(h.rect.center));
				s.Append($"  <{h.parent.name}/{h.name} {at.x:0},{at.y:0}>");
			}
			s.AppendLine();
		}
		foreach (var w in master.m_UpsightInitObject.GetComponent<LanvaZa.WebViewFactory>().m_WebViews) s.AppendLine("web view " + w.m_URL + (w.m_bVisible ? "" : " (hidden)"));
		var calls = AndroidJavaObject.Calls;	// the device's notifications: the texts handed to it since it last cancelled them all
		// The text of each call is what follows "(TEXT_EXTRA, " (13 characters) up to its last
		// character, so a call ending "(TEXT_EXTRA, Hello)" shows as "Hello"; with no cancelAll,
		// FindLastIndex gives -1 and every call is kept.
		s.AppendLine($"online {master.m_OnlineChecker.State}  notifications set: " + string.Join(" | ", calls.Skip(calls.FindLastIndex(c => c.EndsWith(".cancelAll()")) + 1).Where(c => c.Contains("(TEXT_EXTRA, ")).Select(c => "\"" + c[(c.IndexOf("(TEXT_EXTRA, ") + 13)..^1] + "\"")));
		if (ADBMobile.ms_TrackedStates.Count > 0) s.AppendLine($"analytics {ADBMobile.ms_TrackedStates.Count} events, last {ADBMobile.ms_TrackedStates[^1].Key} " + string.Join(", ", ADBMobile.ms_TrackedStates[^1].Value.Select(kv => kv.Key + "=" + kv.Value)));
		return s.ToString();
	}
}
