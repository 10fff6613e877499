/*
 * Checks the rewards and achievements in two ways. The first two facts run the Host as its own
 * process on a save written here, split its printout at each "> show", and check the pages, the
 * coin changes, and the save file and photos left in the folder. The other facts drive this
 * process's scene through the managers under cMasterManager, stepping frames with Player.Run and
 * Player.Step. Those facts end by starting the title state, and the gacha fact also re-equips the
 * first llama, so the shared scene is back where the next fact expects it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using A = cSaveDataComponent_Achievements.eAchievements;
using S = cGameManager.eState;

// Jobs 7 and 8, the rewards and the achievements: each from the start (Host/) through a run that ends on the results screen,
// then the rules they rest on, on the host's scene built in this process (the save folder of SaveDataTests).
public class RewardsTests
{
	/// <summary>
	/// A new instance for each fact, so every fact begins from the seeded Random and the new-player
	/// save values.
	/// </summary>
	public RewardsTests() => HostRun.NewRuleTest();

	static cMasterManager Master => HostRun.InProcessScene();
	static cSaveDataComponent_Player.cSaveDataPlayer Save => cSaveDataComponent_Player.GetInstance().GetSaveData();
	/// <summary>
	/// Reads the coin count from one show's printout. It throws, failing the test, when there is
	/// none.
	/// </summary>
	static int Coins(string show) => int.Parse(Regex.Match(show, @"coins (\d+)").Groups[1].Value);
	/// <summary>
	/// Read through GetStatAsIntCombined. The tests compare it before and after an action rather
	/// than against a fixed value.
	/// </summary>
	static int Spent => Save.GetStatAsIntCombined(cSaveDataComponent_Player.eStats.COINS_SPENT);

	[Fact]
	public void AfterARunTheLlamaPodGiftPhotoAndGachaPayOut()
	{
		// The save holds 500 coins, a llama pod already at 1200 with 10 pending, every llama from
		// 0 to 30 unlocked, and every tutorial done.
		string save = HostRun.SaveFolder("{\"cSaveDataComponent_Player\":{\"m_nCurrency\":500,\"m_nLlamaPodProgress\":1200,\"m_nLlamaPodPendingScore\":10,\"m_UnlockedCharacters\":["
			+ string.Join(",", Enumerable.Range(0, 31)) + "],\"m_CompletedTutorials\":[0,1,2,3,4,5]}}");
		// The printouts are, in order: the llama pod after the leaderboard; the gift page after
		// collecting; the photo page; the results after backing out of the gacha; and the gacha's
		// result after collecting.
		string[] s = HostRun.Run(save, "touch 405 500", "wait 60", "press LEADERBOARD_PLAY", "wait 8", "show", "press LLAMA_POD_PLAY", "wait 2",
			"press RESULTS_FREE_GIFT", "wait 2", "press FREE_GIFT_COLLECT", "wait 10", "show", "press FREE_GIFT_PLAY", "wait 2", "press RESULTS_PHOTO", "wait 1", "show",
			"press SCREENSHOT_SAVE", "wait 1", "press RESULTS_PHOTO", "wait 1", "press SCREENSHOT_SAVE", "wait 1", "press RESULTS_GACHA", "wait 2", "press GACHA_BACK", "wait 2", "show",
			"press RESULTS_GACHA", "wait 2", "press GACHA_COLLECT", "wait 4", "press GACHA_PLAY", "wait 2", "show", "pause").Split("> show");
		// The pod page shows either a non-zero number with a blank text, or 0 with a name that
		// starts with a capital.
		Assert.Matches("page LLAMA_POD_SCREEN  (\"[1-9][0-9]*\"  \" \"|\"0\"  \"[A-Z][^\"]+\")  \\[LLAMA_POD_BACK\\]  \\[LLAMA_POD_PLAY\\]", s[1]);
		Assert.Contains("page FREE_GIFT_SCREEN", s[2]);
		// Collecting the gift adds between 10 and 250 coins.
		Assert.InRange(Coins(s[2]) - Coins(s[1]), 10, 250);
		Assert.Contains("page SCREENSHOT_SCREEN  [SCREENSHOT_BACK]  [SCREENSHOT_SAVE]", s[3]);
		// Just after the gift is collected, the results page shows its timer at six hours or a
		// moment under, in place of the gift.
		Assert.Matches("page RESULTS_SCREEN .*\"0(6:00:00|5:59:..)\"  \"WIN A LLAMA!\"  \\[RESULTS_ACHIEVEMENTS\\]  \\[RESULTS_RETRY\\]  \\[RESULTS_PHOTO\\]  \\[RESULTS_GACHA\\]\n", s[4]);
		Assert.DoesNotContain("CHARACTER_UNLOCK", s[4]);
		// Nothing else changes the coins between the gift and the gacha, so the drop to the last
		// printout is the gacha's price of 100.
		Assert.Equal(Coins(s[2]) - 100, Coins(s[5]));
		// With every llama already unlocked, the gacha gives a duplicate.
		Assert.Contains("page CHARACTER_UNLOCK_SCREEN  \"Unlucky, you already have this llama!\"  [CHARACTER_UNLOCKED_PLAY]", s[5]);
		string file = File.ReadAllText(Path.Combine(save, "savegame.json"));
		// The pod's progress is spent back to 0, and the duplicate counts as one lost gacha.
		Assert.Contains("\"m_nLlamaPodProgress\":0,", file);
		Assert.Contains("\"m_nLostGachaCount\":1,", file);
		string[] photos = Directory.GetFiles(save, "*.png");		// one a visit to the photo page: a PNG of the 810x1440 screen
		Assert.Equal(2, photos.Length);
		Assert.All(photos, p => Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 3, 42, 0, 0, 5, 160 }, File.ReadAllBytes(p)[..24]));
	}

	[Fact]
	public void TheHundredthDeathCompletesItsAchievementOnTheAchievementsScreen()
	{
		string[] s = HostRun.Run(HostRun.SaveFolder("{\"cSaveDataComponent_Player\":{\"m_CharacterDeaths\":{\"0\":99},\"m_CompletedTutorials\":[0,1,2,3,4,5]}}"),
			"touch 405 500", "wait 60", "press LEADERBOARD_PLAY", "wait 1", "press RESULTS_ACHIEVEMENTS", "wait 1", "show", "press ACHIEVEMENTS_PLAY", "wait 1", "show").Split("> show");
		Assert.Contains("page ACHIEVEMENTS_SCREEN  \"Decaf\"  \"Defeat the Barista\"", s[1]);
		Assert.Contains("\"Never Give Up\"  \"Died 100 times\"", s[1]);
		Assert.Contains("\"Nine Lives\"  \"Die with every llama\"", s[1]);
		Assert.Matches("\"[12]/40\"  \\[ACHIEVEMENTS_PLAY\\]", s[1]);
		Assert.Contains("page RESULTS_SCREEN", s[2]);
	}

	[Fact]
	public void ResultsScreenShowsTheGiftTimerInsteadOfTheGiftUntilItIsReady()
	{
		var results = Master.m_UIManager.m_ResultsScreen;
		// With no next-gift time stored, the gift is ready on the results page.
		PlayerPrefs.DeleteKey("FreeGift_NextTime");
		Master.m_GameManager.StartState(S.RESULTS);
		Player.Run(0.5f, Program.kFrame);
		Assert.True(results.m_FreeGiftButton.activeSelf);
		Assert.False(results.m_FreeGiftText.enabled);
		Master.m_FreeGiftManager.AwardFreeGiftCoins(10, false);
		// One frame is enough for the page to swap the button for the timer.
		Player.Step(Program.kFrame);
		Assert.False(results.m_FreeGiftButton.activeSelf);
		Assert.True(results.m_FreeGiftText.enabled);
		Assert.Matches("^0(6:00:00|5:59:5.)$", results.m_FreeGiftText.text);
		// Removed again so that later facts find the gift ready.
		PlayerPrefs.DeleteKey("FreeGift_NextTime");
		Master.m_GameManager.StartState(S.TITLE_SCREEN);
	}

	[Fact]
	public void AGiftCoinSetsOffFromTheGiftBox()
	{
		var pool = Master.m_GameManager.m_UI_3D_ObjectsPool;
		var box = Master.m_UIManager.GetPage(cPage.ePage.FREE_GIFT_SCREEN).GetComponentInChildren<cGiftScreen>(true).m_GiftBox.transform;
		var coin = pool.GetObject(cUI_3D_Object.eType.GIFT_BOX_COIN);
		var parent = coin.transform.parent;
		// Show(0) places the coin on the gift box in x and y. The coin's parent, active state and
		// place in the pool are then put back as they were.
		coin.Show(0);
		Assert.Equal((box.position.x, box.position.y), (coin.transform.position.x, coin.transform.position.y));
		coin.transform.SetParent(parent, false);
		coin.gameObject.SetActive(false);
		pool.ReturnObject(coin);
	}

	// The gacha screen open and waiting, with these coins, losses and llamas
	static cGachaScreen Gacha(int coins, int lost, IEnumerable<int> unlocked)
	{
		// The results state is entered first, and the gacha state only after the coins, llamas and
		// losses are set, so the gacha page opens on these values.
		Master.m_GameManager.StartState(S.RESULTS);
		Player.Run(0.5f, Program.kFrame);
		var player = cSaveDataComponent_Player.GetInstance();
		// GetCurrency(true) is the count that the difference is taken from, so the coins end at
		// exactly the given value.
		player.AddCurrency(coins - player.GetCurrency(true), false);
		Save.m_UnlockedCharacters = new HashSet<int>(unlocked);
		Save.SetLostGachaCount(lost);
		Master.m_GameManager.StartState(S.GACHA);
		Player.Run(1f, Program.kFrame);
		return Master.m_CharacterManager.m_GachaScreen;
	}

	[Fact]
	public void GachaTakesItsPriceCountsADuplicateAsLostAndAfterTheMostLossesGivesALockedLlama()
	{
		int cost = Master.m_TweakablesManager.m_GachaCost, spent = Spent;
		// Every llama below LLAMA_RANDOM, so all of them unlocked leaves only duplicates.
		var all = Enumerable.Range(0, (int)cCharacterType.eCharacters.LLAMA_RANDOM).ToList();
		var gacha = Gacha(cost, 2, all);
		// A duplicate raises the lost count from 2 to 3, takes the whole cost, leaving 0 coins,
		// and adds the cost to the coins spent.
		gacha.ButtonWasPressed(cButton.eButton.GACHA_COLLECT);
		Assert.True(gacha.m_Duplicate);
		Assert.Equal(3, Save.GetLostGachaCount());
		Assert.Equal(0, cSaveDataComponent_Player.GetInstance().GetCurrency(true));
		Assert.Equal(spent + cost, Spent);

		int taco = (int)cCharacterType.eCharacters.LLAMA_TACO;
		// At m_MaxLosses losses, with only the taco llama locked, collecting gives and equips the
		// taco and resets the losses to 0.
		gacha = Gacha(cost, gacha.m_MaxLosses, all.Where(c => c != taco));
		gacha.ButtonWasPressed(cButton.eButton.GACHA_COLLECT);
		Assert.False(gacha.m_Duplicate);
		Assert.True(Save.IsCharacterUnlocked(taco));
		Assert.Equal(taco, Save.GetCurrentCharacter());
		Assert.Equal(0, Save.GetLostGachaCount());
		Master.m_GameManager.StartState(S.RESULTS);
		Player.Run(0.5f, Program.kFrame);
		// The first llama is equipped again so that the next fact starts with it.
		Master.m_CharacterManager.EquipCharacter(cCharacterType.eCharacters.LLAMA);
		Master.m_GameManager.StartState(S.TITLE_SCREEN);
	}

	[Fact]
	public void AchievementProgressOnlyRisesAndItsCompletionPopsUpAndFillsItsItem()
	{
		var progress = cSaveDataComponent_Achievements.GetInstance().GetSaveData().m_AchievementProgressData;
		// Both achievements start from no progress.
		progress[(int)A.USE_A_CONTINUE] = 0;
		progress[(int)A.SPEND_1000_COINS] = 0;
		Master.m_GameManager.StartState(S.RESULTS);
		Player.Run(0.5f, Program.kFrame);
		// Brings the coins spent to 250, so CoinsSpent sets the thousand-coin achievement to 0.25.
		Save.IncreaseRunStat(cSaveDataComponent_Player.eStats.COINS_SPENT, 250 - Spent);
		Master.m_AchievementManager.CoinsSpent();
		// Setting a lower 0.1 afterwards leaves it at 0.25.
		Master.m_AchievementManager.SetAchievementProgress(A.SPEND_1000_COINS, 0.1f);
		Assert.Equal(0.25f, progress[(int)A.SPEND_1000_COINS]);
		Master.m_AchievementManager.UseAContinue();
		Assert.Equal(1f, progress[(int)A.USE_A_CONTINUE]);
		// Steps up to 900 frames for the completion popup to come up.
		for (int i = 0; i < 900 && !Program.Show().Contains("page ACHIEVEMENT_POPUP  \"Second Chance\"  \"Used a continue\""); i++) Player.Step(Program.kFrame);
		Assert.Contains("page ACHIEVEMENT_POPUP  \"Second Chance\"  \"Used a continue\"", Program.Show());
		Assert.True(Save.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE));

		Master.m_GameManager.StartState(S.ACHIEVEMENTS);
		var items = Master.m_UIManager.GetPage(cPage.ePage.ACHIEVEMENTS_SCREEN).GetComponentsInChildren<cAchievementItem>();
		// The bar's width is a quarter of the full width, to three decimal places.
		Assert.Equal(0.25f * items[0].m_ProgressBarMaxWidth, items[(int)A.SPEND_1000_COINS].m_ProgressBar.sizeDelta.x, 3);
		Assert.True(items[(int)A.USE_A_CONTINUE].m_CompleteMarker.activeSelf);
		Assert.False(items[(int)A.SPEND_1000_COINS].m_CompleteMarker.activeSelf);
		// Opening the achievements page clears the flag for a new achievement.
		Assert.False(Save.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE));
		Master.m_GameManager.StartState(S.RESULTS);
		Player.Run(0.5f, Program.kFrame);
		Master.m_GameManager.StartState(S.TITLE_SCREEN);
	}

	[Fact]
	public void ADeathTakesThePictureThatTheScreenshotScreenShows()
	{
		var before = Master.m_ScreenShotManager.m_CurrentScreenShot;
		Master.m_GameManager.StartState(S.PLAYING);
		// The picture is taken in the first frame of DYING and replaces the one held before.
		Master.m_GameManager.StartState(S.DYING);
		Player.Step(Program.kFrame);
		var picture = Master.m_ScreenShotManager.m_CurrentScreenShot;
		Assert.NotNull(picture);
		Assert.NotSame(before, picture);
		Master.m_UIManager.ShowPage(cPage.ePage.SCREENSHOT_SCREEN);
		// The screenshot page shows that same texture in its sprite.
		Assert.Same(picture, Master.m_UIManager.GetPage(cPage.ePage.SCREENSHOT_SCREEN).GetComponentInChildren<cScreenShotScreen>().m_ScreenShot.sprite.texture);
		Master.m_UIManager.HidePage(cPage.ePage.SCREENSHOT_SCREEN, true);
		Master.m_GameManager.StartState(S.TITLE_SCREEN);
	}
}
