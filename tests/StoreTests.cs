/*
 * Tests the character and weapon stores in two ways. End-to-end runs go through HostRun.Run with a
 * save folder written from JSON; their output is split on "> show" and each page is checked by
 * index, along with the saved savegame.json. Rule tests call store and manager methods directly on
 * the in-process scene returned by Master. xUnit makes a new instance for each test, so the
 * constructor calls HostRun.NewRuleTest before every one. WeaponStore resets state, coins and
 * weapon timers so the direct buy tests start alike.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using C = cCharacterType.eCharacters;

// Jobs 9 and 10, the character store and the weapon store: each from the start (Host/) with coins and llamas from a save
// file, then the rules they rest on, on the host's scene built in this process (the save folder of SaveDataTests).
public class StoreTests
{
	public StoreTests() => HostRun.NewRuleTest();

	static cMasterManager Master => HostRun.InProcessScene();
	static cSaveDataComponent_Player.cSaveDataPlayer Save => cSaveDataComponent_Player.GetInstance().GetSaveData();

	/// <summary>
	/// The doubled braces are literal braces in the interpolated string, so SaveFolder(400, 0)
	/// writes {"cSaveDataComponent_Player":{"m_nCurrency":400,"m_UnlockedCharacters":[0]}}.
	/// </summary>
	static string SaveFolder(int coins, params int[] unlocked) =>
		HostRun.SaveFolder($"{{\"cSaveDataComponent_Player\":{{\"m_nCurrency\":{coins},\"m_UnlockedCharacters\":[{string.Join(",", unlocked)}]}}}}");

	[Fact]
	public void CharacterStoreEquipsAnUnlockedLlamaForTheNextRun()
	{
		string save = SaveFolder(0, 0, 1);
		// Splitting on "> show" leaves the output before the first show in shows[0], so shows[1]
		// is the first show's page.
		string[] shows = HostRun.Run(save, "press TITLE_CHARACTERS", "wait 2", "show", "press CHARACTER_SELECT_RIGHT", "show", "press CHARACTER_SELECT_RIGHT", "show",
			"press CHARACTER_SELECT_LEFT", "press CHARACTERS_PLAY", "wait 2", "touch 540 600", "wait 1", "show", "pause").Split("> show");
		Assert.Contains("page CHARACTER_STORE_SCREEN  \"Original Llama\"", shows[1]);
		Assert.Contains("\"Afro Llama\"", shows[2]);
		Assert.Contains("[CHARACTERS_PLAY]", shows[2]);
		// Two steps right reaches a llama not in the unlocked list, which shows the gacha text and
		// no play button.
		Assert.Contains("\"Win this llama in the gacha!\"  \"???\"", shows[3]);
		Assert.DoesNotContain("[CHARACTERS_PLAY]", shows[3]);
		Assert.Contains("state PLAYING", shows[4]);
		// Right twice and left once leaves the store on the second llama, index 1, which the run
		// saves as the current character.
		Assert.Contains("\"m_nCurrentCharacter\":1,", File.ReadAllText(Path.Combine(save, "savegame.json")));
	}

	[Fact]
	public void ALockedLlamaHasTheLockedTongueInTheStoreAndItsOwnWhenTheStoreIsLeft()
	{
		var store = Master.m_CharacterManager.m_CharacterStoreScreen;
		// Looks in inactive children too (the true argument), and Single throws unless exactly one
		// LlamaTongue material is found.
		Material Tongue() => Master.m_CharacterManager.GetCharacter(C.LLAMA_AFRO).GetComponentsInChildren<Renderer>(true).SelectMany(r => r.sharedMaterials).Single(m => m.name.StartsWith("LlamaTongue"));
		Master.m_GameManager.StartState(cGameManager.eState.CHARACTERS);
		// One second of frames lets the state change finish before the material is read.
		Player.Run(1f, Program.kFrame);
		Assert.Same(store.m_LockedLlamaTongue, Tongue());
		Master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
		Player.Run(1f, Program.kFrame);
		Assert.Same(store.m_NormalLlamaTongue, Tongue());
	}

	[Fact]
	public void WeaponStoreSellsAStarterWeaponForCoinsAndReplacesIt()
	{
		string save = SaveFolder(400, 0);
		string[] shows = HostRun.Run(save, "press TITLE_WEAPONS", "wait 2", "press WEAPON_STORE_RIGHT", "press WEAPONS_BUY", "wait 0.5", "show", "press REPLACE_WEAPON_OK", "wait 0.5", "show",
			"press WEAPON_STORE_RIGHT", "press WEAPONS_BUY", "wait 0.5", "show", "press REPLACE_WEAPON_OK", "wait 0.5", "press WEAPON_STORE_RIGHT", "press WEAPONS_BUY", "wait 0.5", "press REPLACE_WEAPON_OK", "wait 0.5", "show",
			"press NOCOINS_POPUP_EXIT", "wait 0.5", "press WEAPON_STORE_LEFT", "press WEAPON_STORE_LEFT", "show", "press WEAPON_STORE_RIGHT", "press WEAPONS_PLAY", "wait 2",
			"touch 540 600", "wait 1", "show", "pause").Split("> show");
		// The first buy from 400 coins shows Double Spit's price of 150 with the buy popup.
		Assert.Contains("\"150\"  \"Double Spit\"", shows[1]);
		Assert.Contains("page POPUP_REPLACE_WEAPON_SCREEN  \"Buy this weapon?\"", shows[1]);
		Assert.Contains("coins 250", shows[2]);
		// The timer may already have ticked a second, so the pattern takes 2:00:00 or any 1:59
		// reading.
		Assert.Matches("\"Double Spit\"  \"0(2:00:00|1:59:..)\"  \"EQUIPPED\".*\\[WEAPONS_PLAY\\]", shows[2]);
		Assert.Contains("page POPUP_REPLACE_WEAPON_SCREEN  \"Replace your current weapon?\"", shows[3]);
		// Further buys spend the rest, and the next one opens the out-of-coins popup.
		Assert.Contains("coins 0", shows[4]);
		Assert.Contains("\"Super Spit\"", shows[4]);
		Assert.Contains("page POPUP_OUTOFCOIN_SCREEN  \"Not enough coins!\"", shows[4]);
		Assert.Contains("\"Double Spit\"  [WEAPON_STORE_LEFT]  [WEAPON_STORE_RIGHT]  [WEAPONS_BACK]  [WEAPONS_BUY]", shows[5]);
		Assert.Contains("state PLAYING", shows[6]);
		// Only the weapon in hand for the run, triple spit, is saved in the used weapon stats.
		Assert.Contains("\"m_UsedWeaponStats\":[" + (int)cWeaponManager.ePlayerWeaponStats.STAT_TRIPLE_SPIT + "]", File.ReadAllText(Path.Combine(save, "savegame.json")));
	}

	// A finger along the store's row (the 810x1440 screen): a slow drag of one weapon's width (210 pixels) held still before
	// it lifts moves one weapon along, a drag back returns, a quick flick of 200 pixels moves on further by its speed
	[Fact]
	public void WeaponStoreBrowsesBySwipe()
	{
		// Makes moves+1 points at height 810, with integer steps; Drag(600, -210, 10, ...) touches
		// at 600, moves to 579, 558 and so on to 390, then appends the end commands, release, a
		// wait and a show.
		static string[] Drag(int x, int by, int moves, params string[] end) =>
			Enumerable.Range(0, moves + 1).Select(i => (i == 0 ? "touch " : "move ") + (x + by * i / moves) + " 810").Concat(end).Concat(new[] { "release", "wait 3", "show" }).ToArray();
		// Left from 600 to 390 with a pause, back from 390 to 600 with a pause, then a 200-pixel
		// flick in only two moves with no pause.
		string[] shows = HostRun.Run(HostRun.NewSaveFolder(), new[] { "press TITLE_WEAPONS", "wait 2" }.Concat(Drag(600, -210, 10, "wait 0.5"))
			.Concat(Drag(390, 210, 10, "wait 0.5")).Concat(Drag(600, -200, 2)).ToArray()).Split("> show");
		Assert.Contains("\"Double Spit\"", shows[1]);
		Assert.Contains("\"Spit\"", shows[2]);
		Assert.Contains("\"Freeze Ray\"", shows[3]);
	}

	// The weapon store open, with these coins and no weapon bought
	static cWeaponStoreScreen WeaponStore(int coins)
	{
		// Starts the state only when it is not already open, so calling this again in one test
		// does not restart it.
		if (Master.m_GameManager.GetState() != cGameManager.eState.WEAPONS) Master.m_GameManager.StartState(cGameManager.eState.WEAPONS);
		// Hides an out-of-coins popup left by an earlier buy in the same test.
		Master.m_UIManager.HidePage(cPage.ePage.POPUP_OUTOFCOIN_SCREEN, true);
		Player.Run(0.5f);
		var player = cSaveDataComponent_Player.GetInstance();
		// Adds the difference to set the balance; with coins 149 and a balance of 400 it adds
		// -251.
		player.AddCurrency(coins - player.GetCurrency(true));
		// Zeroes every store weapon's timer so none counts as bought.
		for (int i = 0; i < Master.m_WeaponManager.m_PurchasableWeapons.Length; i++) Save.SetWeaponTimer(i, 0);
		return Master.m_WeaponManager.m_WeaponStoreScreen;
	}

	[Fact]
	public void WeaponCostsItsPriceOrAFreeOneAndWithoutTheCoinsTheStoreSaysSo()
	{
		int price = Master.m_WeaponManager.m_PurchasableWeapons[2].m_PurchasePrice;
		var store = WeaponStore(price - 1);
		store.m_CurrentWeapon = 2;
		// One coin short: the balance is unchanged, no starter weapon is set (-1), and the
		// no-coins popup opens.
		store.BuyWeapon();
		Assert.Equal(price - 1, cSaveDataComponent_Player.GetInstance().GetCurrency(true));
		Assert.Equal(-1, Master.m_WeaponManager.GetStarterWeaponPurchaseIndex());
		Assert.True(Master.m_UIManager.IsPageActive(cPage.ePage.POPUP_OUTOFCOIN_SCREEN));

		store = WeaponStore(price);
		store.m_CurrentWeapon = 2;
		store.BuyWeapon();
		Assert.Equal(0, cSaveDataComponent_Player.GetInstance().GetCurrency(true));
		Assert.Equal(2, Master.m_WeaponManager.GetStarterWeaponPurchaseIndex());

		store = WeaponStore(0);
		// One free copy of weapon 3 lets it be bought with no coins, and the buy uses it up.
		Save.AddFreeWeapon(3, 1);
		store.m_CurrentWeapon = 3;
		store.BuyWeapon();
		Assert.Equal(3, Master.m_WeaponManager.GetStarterWeaponPurchaseIndex());
		Assert.Equal(0, Save.GetFreeWeapons(3));
	}

	[Fact]
	public void BoughtWeaponReplacesTheHeldOneForThePurchaseDuration()
	{
		var store = WeaponStore(10000);
		store.m_CurrentWeapon = 1;
		store.BuyWeapon();
		store.m_CurrentWeapon = 4;
		store.BuyWeapon();
		// Computed after the buy in minutes times 60, so the stored end time must lie within two
		// seconds below it.
		long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Master.m_TweakablesManager.m_WeaponPurchaseDuration * 60;
		// Buying weapon 4 cleared weapon 1's timer, since only one bought weapon is held.
		Assert.Equal(0, Save.GetWeaponTimer(1));
		Assert.InRange(Save.GetWeaponTimer(4), end - 2, end);
		Assert.Equal(Master.m_WeaponManager.m_PurchasableWeapons[4].m_WeaponType, Master.m_WeaponManager.GetStarterWeapon());
		store.m_CurrentWeapon = 0;
		store.BuyWeapon();
		// Buying store weapon 0 gives the single spit as the starter weapon.
		Assert.Equal(cWeaponManager.eWeapons.SINGLE_SPIT, Master.m_WeaponManager.GetStarterWeapon());
	}

	[Fact]
	public void OnlyARealLlamaIsEquippedAndTheNextRunPlaysIt()
	{
		var characters = Master.m_CharacterManager;
		Assert.True(characters.EquipCharacter(C.LLAMA_AFRO));
		// The random entry is refused and the Afro llama stays equipped.
		Assert.False(characters.EquipCharacter(C.LLAMA_RANDOM));
		Assert.Equal((int)C.LLAMA_AFRO, characters.GetEquippedCharacterIndex());
		characters.m_CharacterController.Restart(false, true);
		Assert.Equal(C.LLAMA_AFRO, characters.m_CharacterController.m_CharacterType.m_Character);
	}

	[Fact]
	public void RandomLlamaPicksAnUnlockedLlamaEachRun()
	{
		var characters = Master.m_CharacterManager;
		Save.m_UnlockedCharacters = new HashSet<int> { (int)C.LLAMA, (int)C.LLAMA_COWBOY };
		var store = characters.m_CharacterStoreScreen;
		// Selecting the random entry in the store picks an unlocked llama and sets the random
		// setting.
		store.m_CurrentCharacter = Array.IndexOf(store.m_StoreCharacters, C.LLAMA_RANDOM);
		Assert.Contains((int)store.GetCurrentCharacter(), Save.m_UnlockedCharacters);
		Assert.True(Save.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM));
		var played = new HashSet<int>();
		// Forty draws over two unlocked llamas; the played set must equal the unlocked set, with
		// neither one missing nor any other llama.
		for (int run = 0; run < 40; run++)
		{
			characters.CheckForRandomCharacter();
			played.Add(characters.GetEquippedCharacterIndex());
		}
		Assert.Equal(Save.m_UnlockedCharacters.OrderBy(c => c), played.OrderBy(c => c));
	}
}
