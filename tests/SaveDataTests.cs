/*
 * Checks the rules of the player save on the live cSaveDataComponent_Player instance. Test
 * parallelisation is turned off for the whole assembly because these facts and the other classes
 * share one save and one scene. A module initializer points Player.PersistentDataPath at a new
 * temporary folder before any fact runs. The facts read the current values first and assert on
 * differences, since earlier facts may have changed them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules that the save data carries, on the game's own classes in this process.
// The save and the preferences go to a folder of this test run's own.
public class SaveDataTests
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseAFolderOfThisRun() { Player.PersistentDataPath = Directory.CreateTempSubdirectory("llama-rules-").FullName; }

	public SaveDataTests() => HostRun.NewRuleTest();

	/// <summary>
	/// The player's save data, fetched again on each use.
	/// </summary>
	static cSaveDataComponent_Player.cSaveDataPlayer Save => cSaveDataComponent_Player.GetInstance().GetSaveData();

	[Fact]
	public void CoinsWaitingToBeCountedInAreLeftOutUntilCounted()
	{
		var player = cSaveDataComponent_Player.GetInstance();
		// GetCurrency(true) counts deferred coins and plain GetCurrency leaves them out. With 50
		// added and 20 deferred, the plain total is 30 up and the full one 50 up, and
		// AddDeferredCurrency(20) brings the plain total to 50 up as well.
		int coins = player.GetCurrency(true);
		player.AddCurrency(50, false);
		player.SetDeferredCurrency(20);
		Assert.Equal(coins + 30, player.GetCurrency());
		Assert.Equal(coins + 50, player.GetCurrency(true));
		player.AddDeferredCurrency(20);
		Assert.Equal(coins + 50, player.GetCurrency());
	}

	[Fact]
	public void BestScoreIsKeptWithTheMultiplierAndOnlyRises()
	{
		var player = cSaveDataComponent_Player.GetInstance();
		int best = player.GetBestScore();
		// The best score is stored already multiplied: with an old best of 0, 1000 at 1.5 is saved
		// as 1500. The same score at 1.0 is then lower and is turned down.
		Assert.True(player.TrySetBestScore(best + 1000, 1.5f));
		Assert.Equal(Mathf.RoundToInt((best + 1000) * 1.5f), player.GetBestScore());
		Assert.False(player.TrySetBestScore(best + 1000, 1f));
	}

	[Fact]
	public void RunStatsJoinTheSavedOnesOnceWhenTheRunIsCommitted()
	{
		var stat = cSaveDataComponent_Player.eStats.BEARS_KILLED;
		// Committing first clears run stats left by earlier facts, so saved is a true base. Three
		// in the run show in the combined count at once but join the saved count only on commit,
		// and the second commit adds nothing because the run stat is back at 0.
		Save.CommitRunStatsToSaveData();
		int saved = Save.GetStatAsInt(stat, cSaveDataComponent_Player.eStatType.SAVE_STAT);
		Save.IncreaseRunStat(stat, 3);
		Assert.Equal(saved + 3, Save.GetStatAsIntCombined(stat));
		Save.CommitRunStatsToSaveData();
		Save.CommitRunStatsToSaveData();
		Assert.Equal(saved + 3, Save.GetStatAsInt(stat, cSaveDataComponent_Player.eStatType.SAVE_STAT));
		Assert.Equal(0, Save.GetStatAsInt(stat, cSaveDataComponent_Player.eStatType.RUN_STAT));
	}

	[Fact]
	public void SaveGameWritesTheSaveFile()
	{
		// AddCurrency with its default arguments writes savegame.json at once; the file must hold
		// the field in compact JSON, with no space after the colon.
		cSaveDataComponent_Player.GetInstance().AddCurrency(7);
		string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "savegame.json"));
		Assert.Contains("\"m_nCurrency\":" + Save.GetCurrency(), file);
	}
}
