/*
 * Tests weapons, pickups, pools and hits in two ways. Whole runs go through HostRun.Run, and their
 * output and saved savegame.json are read with Number and Stat. Rule tests work directly on the
 * in-process scene and step the player frame by frame. Several rule tests spawn enemies with Foe
 * and end by starting TITLE_SCREEN, and the power-up test removes its weapon timer in finally, so
 * later tests on the shared scene begin without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using W = cWeaponManager.eWeapons;
using Pr = cWeaponManager.eProjectiles;

// Job 3, weapons and pickups in a run, from the start (Host/); then the rules they rest on, on the host's scene built in
// this process.
public class WeaponTests
{
	public WeaponTests() => HostRun.NewRuleTest();

	static cMasterManager Master => HostRun.InProcessScene();

	// The number after the first match of what comes before it
	static int Number(string text, string before) => int.Parse(Regex.Match(text, before + @"(\d+)").Groups[1].Value);
	/// <summary>
	/// Stat(save, "LLAMABOMB_FIRED") reads the 1 in "LLAMABOMB_FIRED":1.
	/// </summary>
	static int Stat(string save, string name) => Number(save, "\"" + name + "\":");

	// The first run's tutorial sends a weapon crate across once its bomb has cleared the field: the llama's spit collects it.
	// The llama starts with the homing missile bought in the store; its kills are counted in the stats saved when it dies.
	[Fact]
	public void ACollectedWeaponShowsItsNameAndABoughtWeaponsKillsReachTheStats()
	{
		string folder = HostRun.SaveFolder("{\"cSaveDataComponent_Player\":{\"m_WeaponTimers\":{\"7\":9999999999}}}");		// store weapon 7: the homing missile
		// Sweeps the llama left, centre and right while the tutorial runs, then fires the bomb and
		// takes the finger back to the centre.
		var commands = new List<string> { "touch 405 300", "wait 2", "move 202 300", "wait 3", "move 405 300", "wait 3", "move 607 300", "wait 3",
			"move 405 300", "wait 2", "release", "wait 10", "press HUD_BOMB", "wait 1", "touch 405 300" };
		for (int i = 0; i < 12; i++) commands.AddRange(new[] { "wait 1", "show" });
		commands.AddRange(new[] { "move 405 1300", "wait 60", "show" });		// up among the enemies, where the llama soon dies
		string output = HostRun.Run(folder, commands.ToArray());
		Assert.Matches("page WEAPON_NAME_SCREEN  \"[A-Z][a-z]+", output);
		// The last show is no longer in the playing state, because the llama has died.
		Assert.DoesNotContain("state PLAYING", output.Split("> show").Last());
		string save = File.ReadAllText(Path.Combine(folder, "savegame.json"));
		Assert.True(Stat(save, "KILLS_MILKSHAKE_MISSILES") > 0);
		Assert.True(Stat(save, "POWERUP_COLLECTED") >= 1);
		Assert.Equal(1, Stat(save, "LLAMABOMB_FIRED"));
	}

	[Fact]
	public void TheLlamaBombClearsTheFieldAndThenCoolsDown()
	{
		string[] steps = HostRun.Run(HostRun.SaveFolder(HostRun.kTutorialsDone), "touch 405 300", "wait 3", "release", "wait 1", "show",
			"press HUD_BOMB", "wait 6", "show", "touch 405 300", "wait 0.5", "release", "wait 1", "show").Split("> show");
		// With tutorials done, the bomb button shows in the first seconds of the run.
		Assert.Contains("[HUD_BOMB]", steps[1]);
		// The bomb's kills raise the score between the two shows.
		Assert.True(Number(steps[2], "score ") > Number(steps[1], "score "));
		// The bomb's slowdown has ended by the second show.
		Assert.Contains("time scale 1\n", steps[2]);
		Assert.Contains("[HUD_PAUSE]", steps[3]);
		// A second later the bomb button is gone while it cools down.
		Assert.DoesNotContain("[HUD_BOMB]", steps[3]);
	}

	[Fact]
	public void APowerUpRunsOutAndTheBoughtWeaponComesBack()
	{
		var master = Master;
		master.m_GameManager.StartState(cGameManager.eState.PLAYING);		// the HUD, where the weapon indicator is
		var llama = master.m_CharacterManager.m_CharacterController;
		var secondary = llama.transform.Find("SecondaryWeapon");
		var rockets = secondary.GetComponent<cProjectileWeapon>();
		var lightning = secondary.GetComponent<cLightningWeapon>();
		int bought = Array.FindIndex(master.m_WeaponManager.m_PurchasableWeapons, p => p.m_WeaponType == W.LIGHTNING_BOLT);
		var timers = cSaveDataComponent_Player.GetInstance().GetSaveData().m_WeaponTimers;
		// The largest timer keeps the lightning bolt bought through the test; finally removes it.
		timers[bought] = long.MaxValue;
		try
		{
			llama.StartShooting();
			llama.ActivateWeapon(W.SINGLE_MISSILE, 1f);		// under m_WeaponIndicatorTime: the HUD's star flashes at once
			var star = llama.m_WeaponIndicator.m_Star;
			var seen = new HashSet<bool>();
			// Seeing both the on and the off value over 27 frames shows the star flashing.
			for (int i = 0; i < 27; i++) { Player.Step(Program.kFrame); seen.Add(star.activeSelf); }
			Assert.Equal(2, seen.Count);
			Assert.True(rockets.IsFiring());
			Assert.False(lightning.IsFiring());
			Player.Run(0.2f, Program.kFrame);
			Assert.False(star.activeSelf);
			Assert.False(rockets.IsWeaponActive());
			Assert.False(rockets.IsFiring());
			// When the power-up runs out, the bought lightning bolt fires again in its place.
			Assert.Equal(W.LIGHTNING_BOLT, lightning.GetWeaponType());
			Assert.True(lightning.IsFiring());
			llama.ActivateWeapon(W.SINGLE_MISSILE, 1f);
			Player.Step(Program.kFrame);
			Assert.True(star.activeSelf);
			llama.ActivateWeapon(W.FREEZE_RAY, 10f);			// a new weapon taken while the star flashes stops it
			// Checked on each of nine frames, so a single flash would fail the test.
			for (int i = 0; i < 9; i++) { Player.Step(Program.kFrame); Assert.False(star.activeSelf); }
		}
		finally
		{
			timers.Remove(bought);
			master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
		}
	}

	[Fact]
	public void ProjectilesGoBackToTheirPoolOffScreenOrWhenKilledAndAreFiredAgain()
	{
		var weapons = Master.m_WeaponManager;
		weapons.Restart();
		var shots = new List<cProjectile>();
		// Fires each projectile so it stays taken, and draws until the pool returns null; distinct
		// copies must equal m_Copies.
		for (cProjectile shot; (shot = weapons.GetProjectile(Pr.SPIT)) != null; shots.Add(shot)) shot.Fire(new Vector3(0, 0.5f, 0), 0, 1);
		Assert.Equal(weapons.m_Copies, shots.Distinct().Count());
		shots[3].Kill();
		// A killed projectile goes back to the pool and is the next one handed out.
		Assert.Same(shots[3], weapons.GetProjectile(Pr.SPIT));
		// Two seconds carry the rest off-screen, so all are inactive and the first one fired is
		// handed out again.
		Player.Run(2f, Program.kFrame);
		Assert.All(shots, s => Assert.False(s.gameObject.activeSelf));
		Assert.Same(shots[0], weapons.GetProjectile(Pr.SPIT));
	}

	[Fact]
	public void AnEffectPoolHandsEachCopyOutOnceThoughItsTemplateIsSavedActive()
	{
		const cPoolManager.eType type = cPoolManager.eType.PFX_WEAPON_PICKUP;
		var pool = Master.m_PoolManager;
		var template = Resources.Load<GameObject>("Prefabs/PFX/" + type);
		// Restored to inactive after AddToPool so the loaded prefab is left as it was.
		template.SetActive(true);						// as Unity saves a prefab: each copy wakes as it is made
		pool.AddToPool(type);
		template.SetActive(false);
		GameObject first = pool.GetFromPool<GameObject>(type), second = pool.GetFromPool<GameObject>(type);
		Assert.NotSame(first, second);
		// Both copies are returned so the pool is left as found.
		pool.ReturnToPool(type, first, false);
		pool.ReturnToPool(type, second, false);
	}

	static cSetEnemyBehaviour Foe(string behaviour, Vector3 at)
	{
		// Loads the behaviour prefab by name from Resources and spawns it at the given position.
		var foe = Master.m_EnemyManager.GetBehaviour<cSetEnemyBehaviour>(Resources.Load<GameObject>("Behaviours/" + behaviour));
		foe.Spawn(null, at);
		return foe;
	}

	[Fact]
	public void ARocketsBlastHurtsTheEnemiesRoundItOnly()
	{
		var master = Master;
		var near = Foe("Dive_Pigeon", new Vector3(-1.5f, 0, 8));
		var far = Foe("Dive_Pigeon", new Vector3(3, 0, 8));
		// Placed 1 unit from the near pigeon and 3.5 from the far one.
		var blast = master.m_PoolManager.GetFromPool<GameObject>(cPoolManager.eType.PFX_IMPACT_ROCKET);
		blast.transform.position = new Vector3(-0.5f, 0, 8);
		blast.SetActive(true);
		Player.Step(Program.kFrame);
		Assert.True(near.IsDead());
		Assert.False(far.IsDead());
		master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
	}

	[Fact]
	public void AnEnemyTakesTheHitOfASpitWithNoParent()
	{
		var foe = Foe("Formation_Bear0", new Vector3(0, 0, 8));
		// A bare collider with the player-projectile tag and no parent stands in for a spit.
		var spit = new GameObject("Spit") { tag = "PlayerProjectile" }.AddComponent<BoxCollider>();
		foe.OnTriggerEnter(spit);
		Assert.Equal(1, foe.GetDamage());
		UnityEngine.Object.Destroy(spit.gameObject);
		Master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
	}

	[Fact]
	public void APopsicleFreezesAnEnemyInAnIceCubeThatMeltsBackIntoItsPool()
	{
		var master = Master;
		var foe = Foe("Formation_Bear0", new Vector3(0, 0, 8));
		var gun = foe.GetComponentInChildren<cWeapon>();
		int Frozen() => cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsInt(cSaveDataComponent_Player.eStats.FROZEN_ENEMIES, cSaveDataComponent_Player.eStatType.RUN_STAT);
		int frozen = Frozen();
		// Fired at the foe's own position so it hits on the next frame.
		master.m_WeaponManager.GetProjectile(Pr.POPSICLE).Fire(foe.transform.position, 0, 1);
		Player.Step(Program.kFrame);
		var ice = foe.GetComponentInChildren<cIcecubeFreeze>();
		Assert.NotNull(ice);
		Assert.False(gun.IsFiring());
		Assert.Equal(frozen + 1, Frozen());
		// The freeze time plus a 1.5-second margin for the ice to melt.
		Player.Run(master.m_WeaponManager.m_PopsicleFreezeTime + 1.5f, Program.kFrame);
		Assert.False(ice.gameObject.activeSelf);
		// The melted cube is back under the weapon manager's transform, its pool.
		Assert.Same(master.m_WeaponManager.transform, ice.transform.parent);
		Assert.True(gun.IsFiring());
		master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
	}
}
