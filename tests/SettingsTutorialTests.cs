/*
 * Drives the settings pages, the back key and the tutorials through HostRun scripts whose output
 * is split at "> show", then checks their rules on the scene built in this process. WithTutorials
 * clears the completed tutorials for one fact and restores them, along with the character deaths.
 * The back-key fact deactivates the scene's cUIBackButtonManager and uses one of its own. Page
 * builds a screen with a PageUpdater to read the page chosen for a locale. Facts that change the
 * fallback handler, the locale or the saved tutorials put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElneRex.UI;
using UnityEngine;
using Xunit;
using Tut = cTutorialManager.eTutorialIndex;

// Jobs 11 and 12, settings and info pages, the back key, the tutorials, from the start (Host/); then the rules they rest
// on, on the host's scene built in this process.
public class SettingsTutorialTests
{
	public SettingsTutorialTests() => HostRun.NewRuleTest();

	[Fact]
	public void SettingsInfoPagesAndTheBackKeyLeadWhereTheCodeSaysAndTheSoundChoiceIsKept()
	{
		string folder = HostRun.SaveFolder(HostRun.kTutorialsDone);
		// From the title the script goes through the settings with sound toggled, then credits and
		// back, and the EULA opened through the privacy page followed by two backs. It then visits
		// VELRORO, goes back to the title, backs into the quit popup, answers no, and backs in
		// again to answer yes.
		string output = HostRun.Run(folder, "touch 540 600", "wait 90", "press LEADERBOARD_PLAY", "wait 30", "press RESULTS_RETRY", "wait 3",	// the title grants the notifications
			"press TITLE_SETTINGS", "wait 2", "press SETTINGS_SOUND", "show",
			"press SETTINGS_CREDITS", "wait 1", "show", "press CREDITS_BACK", "wait 1",
			"press SETTINGS_PRIVACY", "wait 1", "press EULA_OR_PP_EULA", "wait 10", "show", "back", "wait 1", "show", "back", "wait 1", "show",
			"press SETTINGS_VELRORO", "wait 1", "show", "back", "wait 1", "back", "wait 2", "show",
			"back", "wait 1", "show", "press REALLY_QUIT_NO", "wait 1", "back", "wait 1", "press REALLY_QUIT_YES");
		string[] steps = output.Split("> show");
		// Toggling the sound stops the music.
		Assert.Contains("music none", steps[1]);
		Assert.Contains("[SETTINGS_HOW_TO_PLAY]", steps[1]);
		// The unlock-all button must not be offered.
		Assert.DoesNotContain("SETTINGS_UNLOCK_ALL_CHARS", steps[1]);
		Assert.Contains("page CREDITS_SCREEN", steps[2]);
		Assert.Contains("page EULA_SCREEN", steps[3]);
		Assert.Matches("web view file://.*/eula.htm\n", steps[3]);		// offline: the copy shipped in the streaming assets
		Assert.Contains("page EULA_OR_PRIVACY_SCREEN", steps[4]);
		Assert.DoesNotContain("web view", steps[4]);
		Assert.Contains("page SETTINGS_SCREEN", steps[5]);
		Assert.Contains("page VELRORO_SCREEN", steps[6]);
		Assert.Contains("state TITLE_SCREEN", steps[7]);
		Assert.Contains("page POPUP_REALLY_QUIT_SCREEN", steps[8]);
		Assert.EndsWith("the game quit\n", output);
		// A second run on the same folder: the music stays off, so the sound choice was saved when
		// the game quit.
		string after = HostRun.Run(folder, "pause", "show");
		Assert.Contains("music none", after);
		Assert.Contains("notifications set: \"", after);		// the permission kept after quitting through the popup
	}

	[Fact]
	public void EachTutorialShowsAtItsTriggerStepsOnCompletesAndIsRemembered()
	{
		// A fresh save, so no tutorial is completed yet.
		string folder = HostRun.NewSaveFolder();
		var basics = new List<string> { "touch 540 600", "wait 1", "show", "move 600 700", "wait 2" };
		// The touch is swept across the screen three times while held; after the release, the
		// second bomb tutorial shows.
		for (int i = 0; i < 3; i++) basics.AddRange(new[] { "move 204 500", "wait 1.5", "move 405 500", "wait 1.5", "move 607 500", "wait 1.5" });
		basics.AddRange(new[] { "release", "wait 4", "show", "press HUD_BOMB", "wait 6", "show", "touch 405 500", "wait 6", "show",
			"wait 60", "press LEADERBOARD_PLAY", "wait 3", "show", "press TUTORIAL_LLAMAPOD_CONTINUE", "wait 7", "press LLAMA_POD_PLAY", "wait 4", "show",
			"press RESULTS_GACHA", "wait 3", "press GACHA_COLLECT", "wait 6", "press GACHA_PLAY", "wait 3", "press CHARACTER_UNLOCKED_PLAY", "wait 3", "show",
			"press TITLE_CHARACTERS", "wait 2", "press CHARACTERS_BACK", "wait 2", "show", "pause" });
		string[] steps = HostRun.Run(folder, basics.ToArray()).Split("> show");
		// Each show matches one tutorial in play order: moving, bomb, weapon, none after the run,
		// then the pod, gacha and character store, and none after the characters page.
		Assert.Contains("page TUTORIAL_MOVING_SCREEN", steps[1]);
		Assert.Contains("page TUTORIAL_BOMB_SECOND_SCREEN", steps[2]);
		Assert.Contains("page TUTORIAL_WEAPON_SCREEN", steps[3]);
		Assert.DoesNotContain("page TUTORIAL", steps[4]);
		Assert.Contains("page TUTORIAL_LLAMAPOD", steps[5]);
		Assert.Contains("page TUTORIAL_GACHA", steps[6]);
		Assert.Contains("page TUTORIAL_CHARACTER_STORE", steps[7]);
		Assert.DoesNotContain("page TUTORIAL", steps[8]);
		// The second run on the same folder shows no tutorial in play or on the results. Back at
		// the title, the weapon store tutorial appears, and visiting the weapons page completes
		// it.
		steps = HostRun.Run(folder, "touch 405 500", "wait 1", "show", "wait 60", "press LEADERBOARD_PLAY", "wait 10", "show",
			"press RESULTS_RETRY", "wait 3", "show", "press TITLE_WEAPONS", "wait 2", "press WEAPONS_BACK", "wait 2", "show").Split("> show");
		Assert.Contains("state PLAYING", steps[1]);
		Assert.DoesNotContain("page TUTORIAL", steps[1]);
		Assert.Contains("page RESULTS_SCREEN", steps[2]);
		Assert.DoesNotContain("page TUTORIAL", steps[2]);
		Assert.Contains("page TUTORIAL_WEAPON_STORE", steps[3]);
		Assert.DoesNotContain("page TUTORIAL", steps[4]);
	}

	// The tutorials' completions are put back as they were after each rule test: the scene and its save are shared
	static void WithTutorials(Action<cMasterManager, cSaveDataComponent_Player.cSaveDataPlayer> test)
	{
		var master = HostRun.InProcessScene();
		var save = cSaveDataComponent_Player.GetInstance().GetSaveData();
		// Copies are taken because the save's own set is cleared and its deaths dictionary is
		// replaced by the facts.
		var completed = save.m_CompletedTutorials.ToList();
		var deaths = new Dictionary<int, int>(save.m_CharacterDeaths);
		// Cancelling first means no tutorial carries into the fact; cancelling again in finally
		// means none carries out.
		master.m_TutorialManager.CancelCurrentTutorial();
		save.m_CompletedTutorials.Clear();
		try { test(master, save); }
		finally
		{
			master.m_TutorialManager.CancelCurrentTutorial();
			save.m_CompletedTutorials = new HashSet<int>(completed);
			save.m_CharacterDeaths = deaths;
		}
	}

	[Fact]
	public void TheTitlesTutorialsComeInOrderOfDeathsAndTheTutorialsBefore()
	{
		WithTutorials((master, save) =>
		{
			var tutorials = master.m_TutorialManager;
			// Each call cancels the tutorial in progress, gives character 0 the death count, adds
			// one completion to those already made, and re-enters the title, where the next
			// tutorial is chosen.
			void Title(int deaths, Tut completed)
			{
				tutorials.CancelCurrentTutorial();
				save.m_CharacterDeaths = new Dictionary<int, int> { [0] = deaths };
				save.SetHasCompletedTutorial((int)completed, true);
				master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
			}
			// With the pod done, the change-character tutorial waits for gacha; with that done,
			// the weapon store waits for a second death.
			Title(1, Tut.TUTORIAL_LLAMAPOD);
			Assert.False(tutorials.IsTutorialActive(Tut.TUTORIAL_CHANGE_CHARACTER));
			Title(1, Tut.TUTORIAL_GACHA);
			Assert.True(tutorials.IsTutorialActive(Tut.TUTORIAL_CHANGE_CHARACTER));
			Title(1, Tut.TUTORIAL_CHANGE_CHARACTER);
			Assert.False(tutorials.IsTutorialActive(Tut.TUTORIAL_WEAPON_STORE));
			Title(2, Tut.TUTORIAL_CHANGE_CHARACTER);
			Assert.True(tutorials.IsTutorialActive(Tut.TUTORIAL_WEAPON_STORE));
		});
	}

	[Fact]
	public void ATutorialRunsAloneHoldsItsScreenThenCompletesAndNeverStartsAgain()
	{
		WithTutorials((master, save) =>
		{
			var tutorials = master.m_TutorialManager;
			// Only one tutorial runs at a time, so a second activation is refused while the
			// burglar one is active.
			Assert.True(tutorials.ActivateTutorial(Tut.TUTORIAL_BURGLAR));
			Assert.False(tutorials.ActivateTutorial(Tut.TUTORIAL_WEAPON_STORE));
			Player.Run(1f);
			Assert.True(master.m_UIManager.IsPageActive(cPage.ePage.TUTORIAL_BURGLAR));
			// The tutorial page holds time at 0 until it completes, and then time is back to 1.
			Assert.Equal(0f, master.m_GameManager.GetTimeScale());
			Player.Run(3.5f);
			Assert.True(tutorials.IsTutorialCompleted(Tut.TUTORIAL_BURGLAR));
			Assert.Equal(1f, master.m_GameManager.GetTimeScale());
			// A completed tutorial cannot start again, and a cancelled one is not marked
			// completed.
			Assert.False(tutorials.ActivateTutorial(Tut.TUTORIAL_BURGLAR));
			Assert.True(tutorials.ActivateTutorial(Tut.TUTORIAL_WEAPON_STORE));
			tutorials.CancelCurrentTutorial();
			Assert.False(tutorials.IsTutorialCompleted(Tut.TUTORIAL_WEAPON_STORE));
		});
	}

	/// <summary>
	/// Counts each time it is asked and answers with m_Takes, so the fact sees which listeners were
	/// reached.
	/// </summary>
	class Listener : IUIBackButtonListener
	{
		public bool m_Takes;
		public int m_Asked;
		public bool BackButtonPressed() { m_Asked++; return m_Takes; }
	}

	[Fact]
	public void TheBackKeyGoesToTheNewestListenerThatTakesItElseToTheFallback()
	{
		var shared = cUIBackButtonManager.GetInstance().gameObject;
		var fallback = cUIBackButtonManager.OnBackButtonPressed;
		var manager = new GameObject("BackKeys").AddComponent<cUIBackButtonManager>();
		// The scene's manager is deactivated so only this new one reacts to Escape.
		shared.SetActive(false);
		try
		{
			int fell = 0;
			cUIBackButtonManager.OnBackButtonPressed = () => fell++;
			Listener a = new Listener { m_Takes = true }, b = new Listener(), c = new Listener { m_Takes = true };
			foreach (var l in new[] { a, b, c }) manager.RegisterBackButton(l);
			// One back press is an Escape key followed by a step of 1/30 s.
			void Back() { Player.Key(KeyCode.Escape); Player.Step(1f / 30f); }
			Back();
			// The newest listener, c, takes the key, so a and b are never asked.
			Assert.Equal((0, 0, 1), (a.m_Asked, b.m_Asked, c.m_Asked));
			manager.RegisterBackButton(a);		// again: to the top
			Back();
			// Registering a again puts it on top, so it takes the key before c.
			Assert.Equal((1, 0, 1), (a.m_Asked, b.m_Asked, c.m_Asked));
			manager.DeRegisterBackButton(a);
			manager.DeRegisterBackButton(c);
			Back();
			// With only b left, it refuses, and the key falls through to the fallback once.
			Assert.Equal((1, 1, 1, 1), (a.m_Asked, b.m_Asked, c.m_Asked, fell));
		}
		finally
		{
			cUIBackButtonManager.OnBackButtonPressed = fallback;
			shared.SetActive(true);
			UnityEngine.Object.Destroy(manager.gameObject);
		}
	}

	// The page that a screen's PageUpdater fetches and keeps, for the device's locale
	static string Page<TScreen>(string locale) where TScreen : MonoBehaviour
	{
		AndroidJavaObject.Locale = locale;
		var go = new GameObject(typeof(TScreen).Name);
		// Kept inactive while both components are added so the screen starts with pageName already
		// set to "default".
		go.SetActive(false);
		var updater = go.AddComponent<PageUpdater>();
		updater.pageName = "default";
		go.AddComponent<TScreen>();
		// On activation the screen may replace the page with one for the locale; "default" coming
		// back means none was chosen.
		go.SetActive(true);
		UnityEngine.Object.Destroy(go);
		return updater.pageName;
	}

	[Fact]
	public void TheEulaAndPrivacyPagesAreChosenByTheLocale()
	{
		// Builds the scene in this process first; the device locale is saved here and put back in
		// finally.
		HostRun.InProcessScene();
		string locale = AndroidJavaObject.Locale;
		try
		{
			// en_US keeps the default page, while the other locales get their own EULA and privacy
			// files, with es_MX kept apart from es_ES and en_AU apart from en_US.
			Assert.Equal(("default", "default"), (Page<cEULAScreen>("en_US"), Page<cPrivacyPolicyScreen>("en_US")));
			Assert.Equal(("es_EULA.html", "es_PP.html"), (Page<cEULAScreen>("es_ES"), Page<cPrivacyPolicyScreen>("es_ES")));
			Assert.Equal(("es_MX_EULA.html", "es_MX_PP.html"), (Page<cEULAScreen>("es_MX"), Page<cPrivacyPolicyScreen>("es_MX")));
			Assert.Equal(("au_EULA.html", "au_PP.html"), (Page<cEULAScreen>("en_AU"), Page<cPrivacyPolicyScreen>("en_AU")));
			Assert.Equal(("dk_EULA.html", "dk_PP.html"), (Page<cEULAScreen>("da_DK"), Page<cPrivacyPolicyScreen>("da_DK")));
			Assert.Equal(("jp_EULA.html", "jp_PP.html"), (Page<cEULAScreen>("ja_JP"), Page<cPrivacyPolicyScreen>("ja_JP")));
		}
		finally { AndroidJavaObject.Locale = locale; }
	}
}
