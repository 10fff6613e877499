using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using A = cSaveDataComponent_Achievements.eAchievements;
using B = cBossBattle.eBossBattles;
using Ph = cBossBattle.ePhases;
using St = cSaveDataComponent_Player.eStats;

// Job 4, the bosses and the Clamburglar, then the rules they rest on. A boss comes only after minutes of play, which the
// llama survives only by dodging what it sees coming; so the job tests play on the Host's scene built in this process, with
// the Host's own commands (Program.Do) and show (Program.Show), moved by a player who watches the screen.
public class BossTests
{
	public BossTests() => HostRun.NewRuleTest();

	static cMasterManager Master => HostRun.InProcessScene();
	static int RunStat(St stat) => cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsInt(stat, cSaveDataComponent_Player.eStatType.RUN_STAT);
	static readonly Dictionary<B, A> kDefeat = new() { [B.BARISTA] = A.DEFEAT_BARISTA, [B.BIKE_MESSENGER] = A.DEFEAT_BIKE_MESSENGER, [B.GIANT_CHICKEN] = A.DEFEAT_CHICKEN, [B.HIPSTER_HEAD] = A.DEFEAT_HIPSTER, [B.ROLLER_DERBY] = A.DEFEAT_ROLLER_DERBY };

	// A run started from the title by a touch, every tutorial done; afterwards its stats committed (as quitting it does), the
	// title again and the tutorials as they were
	static void InRun(Action<cMasterManager> test)
	{
		var master = Master;
		var save = cSaveDataComponent_Player.GetInstance().GetSaveData();
		var completed = save.m_CompletedTutorials.ToList();
		save.m_CompletedTutorials.UnionWith(Enumerable.Range(0, 6));
		master.m_TutorialManager.CancelCurrentTutorial();
		master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
		Program.Do("touch 405 150");
		Program.Do("wait 1");
		try { test(master); }
		finally
		{
			Program.Do("release");
			save.CommitRunStatsToSaveData();
			master.m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
			Program.Do("wait 1");
			save.m_CompletedTutorials = new HashSet<int>(completed);
		}
	}

	// One frame of play: the finger goes along the llama's row to where nothing is coming in the next second and a half (at
	// the llama's pace), as near as may be under the lowest enemy, or under aimX
	static readonly Dictionary<Transform, Vector3> ms_Seen = new();
	static void Play(float? aimX = null)
	{
		Vector3 llama = Master.m_CharacterManager.m_CharacterController.transform.position;
		var threats = UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.gameObject.activeInHierarchy && (c.CompareTag("Enemy") || c.CompareTag("EnemyProjectile") || c.CompareTag("EnemyClamburglar"))).ToList();
		float aim = aimX ?? threats.Where(c => !c.CompareTag("EnemyProjectile") && c.transform.position.z > llama.z + 2).Select(c => c.transform.position).OrderBy(p => p.z).FirstOrDefault().x;
		float best = llama.x, bestCost = float.MaxValue;
		for (float x = -4.2f; x <= 4.2f; x += 0.3f)
		{
			float cost = Mathf.Abs(x - aim) + Mathf.Abs(x - llama.x) * 0.3f;
			foreach (var c in threats)
			{
				Vector3 at = c.transform.position, speed = ms_Seen.TryGetValue(c.transform, out var was) ? (at - was) / Program.kFrame : Vector3.zero;
				float reach = c.size.x * c.transform.lossyScale.x / 2 + 1;
				for (float t = 0; t < 1.5f; t += 0.1f)
				{
					Vector3 p = at + speed * t;
					if (Mathf.Abs(p.z - llama.z) < reach && Mathf.Abs(p.x - (llama.x + Mathf.Clamp(x - llama.x, -8 * t, 8 * t))) < reach) { cost += 100 / (t + 0.2f); break; }
				}
			}
			if (cost < bestCost) (best, bestCost) = (x, cost);
		}
		ms_Seen.Clear();
		foreach (var c in threats) ms_Seen[c.transform] = c.transform.position;
		Program.Do($"move {Camera.main.WorldToScreenPoint(new Vector3(best, 0, llama.z)).x:0} 150");
	}

	// Plays until done (true), the llama is shot down or the time is up (false)
	static bool PlayUntil(Func<bool> done, float seconds, Func<float?> aimX = null)
	{
		for (float t = 0; t < seconds && Master.m_GameManager.GetState() == cGameManager.eState.PLAYING; t += Program.kFrame)
		{
			if (done()) return true;
			Play(aimX?.Invoke());
		}
		return done();
	}

	// The llama is kept alive (as its bomb and a continue keep it) while it plays on to a boss and spits it down
	static void Invincible(cMasterManager master) => master.m_CharacterManager.m_CharacterController.GetCharacter().GetComponent<cObjectDeath>().SetInvincible(true);

	[Fact]
	public void ABossComesAtItsScoreWithItsIntroAndMusicChangesPhaseIsBeatenAndHarderWavesComeBack()
	{
		InRun(master =>
		{
			var enemies = master.m_EnemyManager;
			int defeated = RunStat(St.BOSSES_DEFEATED);
			Invincible(master);
			Assert.True(PlayUntil(() => enemies.GetCurrentBossBattle() != null, 240));
			string intro = Program.Show();
			var battle = enemies.GetCurrentBossBattle();
			Assert.True(master.m_GameManager.GetScore() >= master.m_DifficultyManager.m_BossScoreInterval * master.m_TweakablesManager.m_ScoreMultiplier);
			Assert.Contains("boss " + battle.m_BossBattle + " ENTERING", intro);
			Assert.Matches("page INCOMING_BOSS_SCREEN  \"The [A-Z]", intro);
			var shows = new List<string>();
			Ph phase = Ph.ENTERING;
			Assert.True(PlayUntil(() =>
			{
				if (battle.GetPhase() != phase && battle.GetPhase() != Ph.NONE) shows.Add(Program.Show());
				phase = battle.GetPhase();
				return enemies.GetCurrentBossBattle() == null;
			}, 120));
			Assert.Equal(new[] { "PHASE_1", "PHASE_2", "PHASE_3", "EXITING" }, shows.Select(s => s.Split("boss " + battle.m_BossBattle + " ")[1].Split(' ')[0]));
			Assert.Contains("music GAMEPLAY_BOSS_LOOP", shows[0]);
			Assert.Equal(defeated + 1, RunStat(St.BOSSES_DEFEATED));
			Assert.Equal(1f, cSaveDataComponent_Achievements.GetInstance().GetSaveData().m_AchievementProgressData[(int)kDefeat[battle.m_BossBattle]]);
			Assert.Equal(2, master.m_DifficultyManager.GetDifficulty());
			Assert.Contains("music LEVEL_UP_STING", Program.Show());
			Assert.True(PlayUntil(() => enemies.GetActiveEnemies() > 0, 10));
		});
	}

	// The field cleared and the score past the Clamburglar's: it comes, takes a hit, steals from the llama (kept alive) and
	// drops what it stole when beaten, where the finger waits for it
	[Fact]
	public void TheClamburglarPullsCoinsShowsWhatItStoleAndDropsItWhenBeaten()
	{
		InRun(master =>
		{
			var enemies = master.m_EnemyManager;
			var player = cSaveDataComponent_Player.GetInstance();
			player.AddCurrency(20 - player.GetCurrency(true));
			int defeated = RunStat(St.CLAMBURGLAR_DEFEATED);
			Invincible(master);
			enemies.KillAllSpawned();
			master.m_GameManager.IncrementScore(1000);
			var thief = enemies.GetCurrentClamburglar();
			Assert.NotNull(thief);
			Assert.Same(thief, master.m_GameManager.GetCoinMagnet());
			// hit, then kept away from it until it has stolen from the llama (its popup shows one thing at a time), then under it
			Assert.True(PlayUntil(() => thief.GetDamage() > 0, 5, () => thief.transform.position.x));
			int coins = player.GetCurrency();
			Assert.True(PlayUntil(() =>
			{
				string show = Program.Show();
				Assert.DoesNotMatch("clamburglar  popup \\w+ ", show);
				return player.GetCurrency() < coins && show.Contains("clamburglar  popup Coin\n");
			}, 10, () => thief.transform.position.x > 0 ? -4 : 4));
			Assert.True(PlayUntil(() => thief.IsDead(), 15, () => thief.transform.position.x));
			float drop = thief.transform.position.x;
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<cWeaponPickup>(), p => p.gameObject.activeInHierarchy && Mathf.Abs(p.transform.position.x - drop) < 0.1f);
			coins = player.GetCurrency();
			Assert.True(PlayUntil(() => player.GetCurrency() > coins + 3, 8, () => drop));
			Assert.Equal(defeated + 1, RunStat(St.CLAMBURGLAR_DEFEATED));
			Assert.IsType<cCharacterController>(master.m_GameManager.GetCoinMagnet());
		});
	}

	// The Clamburglar comes between bosses, keeps away from the next one and leaves when it nears; a boss comes at its
	// score, once the field is clear
	[Fact]
	public void TheClamburglarKeepsAwayFromBossesAndABossComesAtItsScoreOnceTheFieldIsClear()
	{
		InRun(master =>
		{
			var enemies = master.m_EnemyManager;
			var game = master.m_GameManager;
			Assert.Equal(master.m_DifficultyManager.m_BossScoreInterval * master.m_TweakablesManager.m_ScoreMultiplier, enemies.GetScoreToBossBattle());
			game.IncrementScore(390);		// before its first score (40 to 60, times the multiplier)
			Assert.True(PlayUntil(() => enemies.GetActiveEnemies() > 0, 5));
			Assert.Null(enemies.GetCurrentClamburglar());
			game.IncrementScore(610);
			var thief = enemies.GetCurrentClamburglar();
			Assert.NotNull(thief);
			game.IncrementScore(399);
			Assert.False(thief.IsExiting());
			game.IncrementScore(1);			// m_ClamburglarExitBossScore from the boss
			Assert.True(thief.IsExiting());
			Assert.False(enemies.ShouldSpawnBossBattle());
			game.IncrementScore(100);
			Assert.True(enemies.ShouldSpawnBossBattle());
			Program.Do("wait 0.5");
			Assert.Null(enemies.GetCurrentBossBattle());
			Assert.True(PlayUntil(() => enemies.GetCurrentBossBattle() != null, 30));
			Assert.Null(enemies.GetCurrentClamburglar());
			Assert.False(enemies.ShouldSpawnClamburglar());
		});
	}

	[Fact]
	public void EachRunMeetsTheFiveBossesOnceEachInARandomOrder()
	{
		var orders = new HashSet<string>();
		for (int run = 0; run < 3; run++)
			InRun(master =>
			{
				var enemies = master.m_EnemyManager;
				var met = new List<B>();
				for (int i = 0; i < 5; i++)
				{
					var next = enemies.GetNextBossBattleIndex();
					master.m_GameManager.IncrementScore(enemies.GetScoreToBossBattle());
					Program.Do("wait 3");
					Assert.Equal(next, enemies.GetCurrentBossBattle().m_BossBattle);
					met.Add(next);
					enemies.OnBossBattleFinished(enemies.GetCurrentBossBattle());
				}
				Assert.Equal(5, met.Distinct().Count());
				orders.Add(string.Join(",", met));
			});
		Assert.True(orders.Count > 1);
	}

	// Each boss comes on unhurt, attacks, goes to its next phase with each third of its health and leaves after its last;
	// the llama is kept out of it, not shooting and unhurt
	[Fact]
	public void EachBossTakesAThirdOfItsHealthAPhaseAndLeavesAfterTheLast()
	{
		var errors = new System.IO.StringWriter();
		var stderr = Console.Error;
		Console.SetError(errors);
		try
		{
			InRun(master =>
			{
				master.m_CharacterManager.m_CharacterController.StopShooting();
				Invincible(master);
				foreach (B which in kDefeat.Keys)
				{
					var battle = master.m_EnemyManager.GetBossBattle(which);
					battle.Spawn();
					var boss = battle.GetBossBehaviour();
					int third = battle.GetHealth() / 3;
					boss.Damage(third);
					Assert.Equal(0, boss.GetDamage());
					bool attacked = false;
					for (var phase = Ph.PHASE_1; phase <= Ph.PHASE_3; phase++)
					{
						for (int i = 0; i < 50 || (!boss.IsOnScreen() && i < 200); i++, Program.Do("wait 0.1"))
							attacked |= UnityEngine.Object.FindObjectsOfType<cProjectile>().Any(p => p.m_Type == cWeaponManager.eTypes.ENEMY && p.gameObject.activeInHierarchy);
						Assert.Equal(phase, battle.GetPhase());
						boss.Damage(third - 1);
						Assert.Equal(phase, battle.GetPhase());
						boss.Damage(1);
						Assert.Equal(phase + 1, battle.GetPhase());
					}
					for (int i = 0; i < 100 && battle.gameObject.activeSelf; i++) Program.Do("wait 0.1");
					Assert.False(battle.gameObject.activeSelf, which + " stays");
					Assert.True(attacked, which + " never attacked");
				}
			});
		}
		finally { Console.SetError(stderr); }
		Assert.DoesNotContain("Exception", errors.ToString());
	}
}
