/*
 * Plays whole runs through HostRun as scripts of input commands and splits the printed output at
 * each "> show", so steps[n] starts with what the n-th show printed and steps[0] holds what came
 * before. The assertions look for the lines show prints, such as state, page, music, time scale
 * and score. The last two facts call the managers of the scene built in this process directly, and
 * the constructor prepares that scene before each fact.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 1, 2 and 5: the start, a run and pause, from the Host; then the rules they rest on, on the scene in this process.
public class RunTests
{
	public RunTests() => HostRun.NewRuleTest();

	/// <summary>
	/// Reads the number printed after a word, as "best 1200" gives 1200; a missing word leaves an
	/// empty group, which int.Parse rejects by throwing, so the fact fails.
	/// </summary>
	static int Number(string output, string name) => int.Parse(Regex.Match(output, name + @" (\d+)").Groups[1].Value);

	[Fact]
	public void ARunShootsScoresSlowsOnReleaseAndEndsWhenTheLlamaIsHit()
	{
		// The first touch starts the run, release slows time to 0.2, and touching again brings it
		// back to 1. Left alone for 120 seconds, the run must have ended with a best score above
		// zero.
		string[] steps = HostRun.Run(HostRun.SaveFolder(HostRun.kTutorialsDone),
			"touch 405 500", "wait 1", "show", "release", "wait 1", "show", "touch 405 500", "wait 1", "show", "wait 120", "show").Split("> show");
		Assert.Contains("state PLAYING", steps[1]);
		Assert.Contains("page HUD_SCREEN", steps[1]);
		Assert.Contains("music GAMEPLAY_LOOP_1", steps[1]);
		Assert.Contains("time scale 0.2", steps[2]);
		Assert.Contains("time scale 1", steps[3]);
		Assert.DoesNotContain("state PLAYING", steps[4]);
		Assert.True(Number(steps[4], "best") > 0);
	}

	[Fact]
	public void PauseStopsTimeAndResumesRestartsOrQuits()
	{
		// The five shows follow the HUD pause, the resume button, a loss and return of app focus
		// that leaves the game paused, a restart with the score back to 0, and a quit to the
		// title.
		string[] steps = HostRun.Run(HostRun.SaveFolder(HostRun.kTutorialsDone),
			"touch 405 500", "wait 1", "release", "wait 1", "press HUD_PAUSE", "wait 1", "show", "press PAUSE_RESUME", "wait 1", "show",
			"pause", "resume", "wait 1", "show", "press PAUSE_RESTART", "wait 2", "show",
			"release", "wait 1", "press HUD_PAUSE", "wait 1", "press PAUSE_QUIT", "wait 3", "show").Split("> show");
		Assert.Contains("state PAUSED", steps[1]);
		// The newline keeps "time scale 0" from also matching "time scale 0.2".
		Assert.Contains("time scale 0\n", steps[1]);
		Assert.Contains("[PAUSE_RESUME]", steps[1]);
		Assert.Contains("state PLAYING", steps[2]);
		Assert.Contains("state PAUSED", steps[3]);
		Assert.Contains("state PLAYING", steps[4]);
		Assert.Contains("score 0", steps[4]);
		Assert.Contains("page TITLE_SCREEN", steps[5]);
		Assert.Contains("music TITLE_LOOP", steps[5]);
	}

	[Fact]
	public void TouchesAreKeptInsideTheInputLimits()
	{
		var input = HostRun.InProcessScene().m_InputManager;
		// Touches are held to the screen width and to 10%-90% of its height: twice the width comes
		// back as the width, and y 0 as a tenth of the height.
		Assert.Equal(new Vector2(Screen.width, Screen.height * 0.9f), input.GetLimitedPosition(new Vector2(Screen.width * 2, Screen.height)));
		Assert.Equal(new Vector2(10, Screen.height * 0.1f), input.GetLimitedPosition(new Vector2(10, 0)));
	}

	[Fact]
	public void ScoreCountsOnlyWhilePlayingAndTheLlamaLosesFocusIntoPause()
	{
		var game = HostRun.InProcessScene().m_GameManager;
		game.StartState(cGameManager.eState.TITLE_SCREEN);
		// IncrementScore is ignored outside PLAYING, so the score stays 0 until the state changes.
		game.IncrementScore(10);
		Assert.Equal(0, game.GetScore());
		game.StartState(cGameManager.eState.PLAYING);
		game.IncrementScore(10);
		Assert.Equal(10, game.GetScore());
		// Losing and regaining focus leaves the game PAUSED, and one frame later time stands at 0.
		Player.SetPaused(true);
		Player.SetPaused(false);
		Assert.Equal(cGameManager.eState.PAUSED, game.GetState());
		Player.Step(Program.kFrame);
		Assert.Equal(0f, Time.timeScale);
		game.StartState(cGameManager.eState.PLAYING);		// resumed as PAUSE_RESUME does, which takes the pause page away
		Player.Run(1f, Program.kFrame);
		// The fact ends at the title so the shared scene is not left mid-run.
		game.StartState(cGameManager.eState.TITLE_SCREEN);
	}
}
