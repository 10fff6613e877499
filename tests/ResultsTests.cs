/*
 * Covers the end of a run in two ways. The first two facts start the Host as its own process on a
 * save written here, feed it scripted touches, moves, waits and presses, then read what each
 * "show" printed and the save file left behind. The other facts act on the scene built in this
 * process, through the managers under cMasterManager and the Program commands. DieWithScore sets
 * that scene on the continue page. In its finally block it returns to the title, commits the run
 * stats and restores the basics tutorial flag, so each fact leaves the shared scene as the next
 * one expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 6 and 14: death, the continue screen, the leaderboard and the results, and progress kept over a new start, from
// the Host; then the rules they rest on, on the host's scene built in this process.
public class ResultsTests
{
	/// <summary>
	/// xUnit makes a new instance for each fact, so every fact here starts from this reset,
	/// whatever an earlier fact left in the shared scene.
	/// </summary>
	public ResultsTests() => HostRun.NewRuleTest();

	/// <summary>
	/// Every access goes through InProcessScene, which starts the Host only while no cMasterManager
	/// exists, so all facts of all classes share one scene.
	/// </summary>
	static cMasterManager Master => HostRun.InProcessScene();
	static cSaveDataComponent_Player.cSaveDataPlayer Save => cSaveDataComponent_Player.GetInstance().GetSaveData();
	/// <summary>
	/// Takes group 1 of the first match. When the pattern does not match, the value is an empty
	/// string, int.Parse throws, and the test fails there.
	/// </summary>
	static int Number(string output, string pattern) => int.Parse(Regex.Match(output, pattern).Groups[1].Value);

	// A player with these coins and accumulated score (2990: the second rank, x1.1, and the next one 10 points away),
	// the super spit bought for two hours
	static string SaveFolder(int coins, int accumulated) => HostRun.SaveFolder("{\"cSaveDataComponent_Player\":{\"m_CompletedTutorials\":[0,1,2,3,4,5]," +
		$"\"m_nCurrency\":{coins},\"m_lAccumulatedScore\":{accumulated},\"m_WeaponTimers\":{{\"3\":{DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 7200}}}}}}}");

	// Half-second steps of a run: spitting low for the first `low`, then to and fro through the enemies until the llama
	// dies; each step then gives the commands of `each`
	static IEnumerable<string> Steps(int low, int count, params string[] each) => Enumerable.Range(0, count)
		.SelectMany(i => new[] { $"move {100 + i % 7 * 100} {(i < low ? 150 : 150 + i % 2 * 1140)}", "wait 0.5" }.Concat(each));

	// Taps on a point of the screen, each a touch of a tenth of a second
	static IEnumerable<string> Taps(int x, int y, int count) => Enumerable.Repeat(new[] { $"touch {x} {y}", "wait 0.1", "release" }, count).SelectMany(t => t);

	/// <summary>
	/// Index 0 is what was printed before the first show. Each later index holds one show's
	/// printout plus whatever the following commands print, up to the next show.
	/// </summary>
	static string[] Run(string save, IEnumerable<string> commands) => HostRun.Run(save, commands.ToArray()).Split("> show");

	/// <summary>
	/// With 1000 coins a continue is affordable. Each step shows, presses CONTINUE_YES and shows
	/// again, so the show right after the continue page holds the state after the press.
	/// </summary>
	[Fact]
	public void DeathOffersAContinueForCoinsThenTheLeaderboardTheResultsAndARetry()
	{
		string save = SaveFolder(1000, 2990);
		// After the run, the printouts fall in this order. "wait 6" then show gives the
		// leaderboard. Five taps up on the first letter and six on the letter at x 555 spell a
		// name that raises the profanity popup, which is shown. Seven taps down on that letter
		// give the "FA." the file keeps. The remaining shows are the results at once, the results
		// three seconds later, and the retried run.
		string[] steps = Run(save, new[] { "touch 405 500" }.Concat(Steps(30, 140, "show", "press CONTINUE_YES", "show")).Concat(new[] { "wait 6", "show",
			"press RANK_CONTINUE", "wait 1" }).Concat(Taps(255, 405, 5)).Concat(Taps(555, 405, 6)).Concat(new[] { "press LEADERBOARD_PLAY", "wait 1", "show", "press PROFANITY_OK", "wait 1" })
			.Concat(Taps(555, 285, 7)).Concat(new[] { "press LEADERBOARD_PLAY", "show", "wait 3", "show", "press RESULTS_RETRY", "wait 2", "touch 405 500" }).Concat(Steps(20, 10)).Append("show"));
		// The continue page is the first printout listing the CONTINUE_YES button. The printout
		// after it comes after the press.
		int i = Array.FindIndex(steps, s => s.Contains("[CONTINUE_YES]"));
		Assert.True(i > 0, "no continue screen");
		// The page's texts are the title, the price and a countdown digit, from 1 to 5 here.
		int price = Number(steps[i], "page CONTINUE_SCREEN  \"CONTINUE\\?\"  \"(\\d+)\"  \"[1-5]\"");
		Assert.Contains("state DEAD", steps[i]);
		Assert.Contains("state PLAYING", steps[i + 1]);
		// The coins right after the press are the page's coins less the price: the continue is
		// paid once, in full.
		Assert.Equal(Number(steps[i], @"coins (\d+)") - price, Number(steps[i + 1], @"coins (\d+)"));
		// Later steps still press CONTINUE_YES after each death, yet no continue page shows again
		// in this run.
		Assert.DoesNotContain("CONTINUE_SCREEN", string.Concat(steps[(i + 2)..]));
		string board = steps[^5], naughty = steps[^4], results = steps[^3], counted = steps[^2];
		int best = Number(board, @"best (\d+)"), coins = Number(board, @"coins (\d+)");
		// Best is the run's score times the rank's x1.1, rounded; for example, a score of 500
		// gives 550.
		Assert.Equal(Mathf.RoundToInt(Number(board, @"score (\d+)") * 1.1f), best);
		Assert.Contains($"page LEADERBOARD_SCREEN  \"{best}\"", board);
		// The new best takes rank 1 under the default name AAA.
		Assert.Contains($"\"1\"  \"AAA\"  \"{best}\"", board);
		Assert.Contains("page NEW_RANK_SCREEN  \"RANK UP!\"  \"Fluffy Spitter\"  [RANK_CONTINUE]", board);
		Assert.Contains("<Letter1/ButtonUp 255,405>  <Letter1/ButtonDown 255,285>", board);
		Assert.Contains("\"F\"  \"A\"  \"G\"  \"NEW HIGH SCORE!\"", naughty);
		Assert.Contains("page POPUP_PROFANITY_SCREEN", naughty);
		Assert.Contains("state RESULTS", results);
		// Just after LEADERBOARD_PLAY, the results page does not yet show best, coins and best
		// together. Three seconds later it does, so its figures change over that time.
		Assert.DoesNotContain($"\"{best}\"  \"{coins}\"  \"{best}\"", results);
		Assert.Contains($"page RESULTS_SCREEN  \"{best}\"  \"{coins}\"  \"{best}\"", counted);
		Assert.Contains("[RESULTS_RETRY]", counted);
		Assert.True(Number(steps[^1], @"score (\d+)") > 0, "the new run scores nothing");
		string file = File.ReadAllText(Path.Combine(save, "savegame.json"));
		// The refused name is not kept. The name moved down to "FA." is saved, ahead of an empty
		// slot.
		Assert.Contains("\"m_Names\":[\"FA.\",\"---\"", file);
		// The continue ends up counted once in the kept stats and is absent from the run stats
		// left in the file.
		Assert.Matches("\"m_SaveStats\":{[^}]*\"USED_CONTINUE\":1[,}]", file);
		Assert.DoesNotMatch("\"m_RunStats\":{[^}]*USED_CONTINUE", file);
	}

	/// <summary>
	/// Two starts share one save folder. The first dies without continuing, goes through the
	/// leaderboard and results back to the title, presses the sound setting, shows and quits. The
	/// second shows the title, then plays one run up to the leaderboard.
	/// </summary>
	[Fact]
	public void CoinsBestScoreHighScoresSettingsAndStatsAreKeptOverANewStart()
	{
		string save = SaveFolder(0, 0);
		// [^1] keeps only the last printout, the one taken on the settings page.
		string before = Run(save, new[] { "touch 405 500" }.Concat(Steps(30, 140, "press CONTINUE_NO")).Concat(new[] { "wait 6", "press RANK_CONTINUE", "wait 1",
			"press LEADERBOARD_PLAY", "wait 3", "press RESULTS_RETRY", "wait 2", "press TITLE_SETTINGS", "wait 2", "press SETTINGS_SOUND", "show", "quit" }))[^1];
		string[] after = Run(save, new[] { "show", "touch 405 500" }.Concat(Steps(0, 60, "press CONTINUE_NO")).Append("wait 6").Append("show"));
		Assert.Contains("music none", before);
		// The second start's first show carries the score reset to 0, with the same coins and best
		// the first start ended with.
		Assert.Contains("state TITLE_SCREEN  score 0  " + Regex.Match(before, @"coins \d+  best \d+").Value, after[1]);
		Assert.Contains("music none", after[1]);
		// The first start's best is still on the board under AAA.
		Assert.Contains($"\"AAA\"  \"{Number(before, @"best (\d+)")}\"", after[2]);
		// One death in each start adds up to two for llama 0.
		Assert.Contains("\"m_CharacterDeaths\":{\"0\":2}", File.ReadAllText(Path.Combine(save, "savegame.json")));
	}

	// A run of this score in this process's scene, with the basics tutorial done, up to the llama's death and the continue
	// page; then back to the title with the run's stats committed and the tutorial as it was
	static void DieWithScore(int score, Action test)
	{
		var game = Master.m_GameManager;
		// The basics tutorial flag is read here so the finally block can put it back as it was.
		const int kBasics = (int)cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS;
		bool basics = Save.GetHasCompletedTutorial(kBasics);
		try
		{
			// Any running tutorial is cancelled and leftover run stats are committed before the
			// run, so the run's stats start from what this run adds.
			Master.m_TutorialManager.CancelCurrentTutorial();
			Save.CommitRunStatsToSaveData();
			Save.SetHasCompletedTutorial(kBasics, true);
			game.StartState(cGameManager.eState.TITLE_SCREEN);
			// Play is entered from the title, then the score is set and DYING is started at once.
			game.StartState(cGameManager.eState.PLAYING);
			game.IncrementScore(score);
			game.StartState(cGameManager.eState.DYING);
			// One and a half seconds of frames carry the death on to the continue page that the
			// tests read.
			Player.Run(1.5f, Program.kFrame);
			test();
		}
		finally
		{
			// Cleared so that a video continue offered in one test is not offered in the next.
			Upsight.ms_bContentReady = false;
			game.StartState(cGameManager.eState.TITLE_SCREEN);
			Save.CommitRunStatsToSaveData();
			Save.SetHasCompletedTutorial(kBasics, basics);
		}
	}

	/// <summary>
	/// Sample prices at rising scores: 100 and 249 both cost 5, 250 costs 10, and 1000 and 1049
	/// both cost 37. The price still rises past 1000, reaching 41 at 1100.
	/// </summary>
	[Fact]
	public void ContinuePriceFollowsTheScoresLevelThenRisesPastTheTopBoundary()
	{
		var game = Master.m_GameManager;
		game.StartState(cGameManager.eState.TITLE_SCREEN);
		game.StartState(cGameManager.eState.PLAYING);
		foreach (var (score, price) in new[] { (100, 5), (249, 5), (250, 10), (500, 20), (999, 35), (1000, 37), (1049, 37), (1100, 41) })
		{
			// The score keeps what the previous pair set, so only the difference is added. The
			// scores in the list only grow.
			game.IncrementScore(score - game.GetScore());
			Assert.Equal(price, Master.m_PriceManager.GetItemPrice(cPriceManager.ePriceItem.PRICE_CONTINUE));
		}
		game.StartState(cGameManager.eState.TITLE_SCREEN);
	}

	[Fact]
	public void WithoutTheCoinsContinueShowsThePopupAndItsCountdownWaitsUntilNoGoesOn()
	{
		var player = cSaveDataComponent_Player.GetInstance();
		// At score 300 the price is 10, and the countdown is the page's last text, one digit.
		int Countdown() => Number(Program.Show(), "page CONTINUE_SCREEN  \"CONTINUE\\?\"  \"10\"  \"(\\d)\"");
		DieWithScore(300, () =>
		{
			// Brings the coins to 9, one short of the price of 10.
			player.AddCurrency(9 - player.GetCurrency(), false);
			int countdown = Countdown();
			Program.Do("press CONTINUE_YES");
			Player.Run(1.5f, Program.kFrame);
			Assert.Contains("page POPUP_OUTOFCOIN_SCREEN", Program.Show());
			Assert.Equal(cGameManager.eState.DEAD, Master.m_GameManager.GetState());
			Assert.Equal(9, player.GetCurrency());
			// The countdown has not moved while the out-of-coins popup is open.
			Assert.Equal(countdown, Countdown());
			Program.Do("press NOCOINS_POPUP_EXIT");
			Player.Run(1.5f, Program.kFrame);
			// Once the popup is closed, the same one and a half seconds lower the countdown.
			Assert.True(Countdown() < countdown);
			Program.Do("press CONTINUE_NO");
			// CONTINUE_NO leads to the leaderboard within the same command.
			Assert.Equal(cGameManager.eState.LEADERBOARD, Master.m_GameManager.GetState());
		});
	}

	[Fact]
	public void AVideoContinueIsOfferedOnlyWhenTheAdsContentIsReady()
	{
		// Content not ready, so the page has no video button.
		DieWithScore(150, () => Assert.DoesNotContain("[CONTINUE_VIDEO]", Program.Show()));
		Upsight.ms_bContentReady = true;
		DieWithScore(150, () =>
		{
			Program.Do("press CONTINUE_VIDEO");
			Player.Run(2f, Program.kFrame);
			// After destroyBillboard("play_video"), the run is back in PLAYING with one continue
			// counted in the run stats.
			Upsight.destroyBillboard("play_video");
			Assert.Equal(cGameManager.eState.PLAYING, Master.m_GameManager.GetState());
			Assert.Equal(1, Save.GetStatAsInt(cSaveDataComponent_Player.eStats.USED_CONTINUE, cSaveDataComponent_Player.eStatType.RUN_STAT));
		});
	}

	[Fact]
	public void HighScoresStayInOrderUnderTheLastNameAndTheTenthIsCut()
	{
		var highScores = cSaveDataComponent_HighScores.GetInstance();
		var table = highScores.GetSaveData();
		// A full table: 1000, 900, and so on down to 100, under names N0 to N9.
		table.m_Scores = Enumerable.Range(0, 10).Select(i => 1000 - 100 * i).ToArray();
		table.m_Names = Enumerable.Range(0, 10).Select(i => "N" + i).ToArray();
		table.m_sLastNameEntered = "BOB";
		// 550 goes in at index 5 under the last name entered. The scores below it move down one
		// place and 100 drops off.
		Assert.Equal(5, highScores.TrySetHighScore(550, true));
		Assert.Equal(new[] { 1000, 900, 800, 700, 600, 550, 500, 400, 300, 200 }, table.m_Scores);
		Assert.Equal(new[] { "N4", "BOB", "N5" }, table.m_Names[4..7]);
		// A score equal to the tenth, 200, gets NUM_HIGH_SCORES rather than an index, and the
		// table's end is unchanged.
		Assert.Equal(cSaveDataComponent_HighScores.NUM_HIGH_SCORES, highScores.TrySetHighScore(200, true));
		Assert.Equal(200, table.m_Scores[9]);
	}
}
