// The host's stand-in for the game's gameplay prefabs (part of Scene): what the managers load from their Resources folders
// (characters, enemies, enemy behaviours and sets, boss behaviours and battles, the Clamburglar, pickups, projectiles,
// coins) and the templates that scene objects point at (effects, weapon models, UI pieces). Values only, art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using W = cWeaponManager.eWeapons;
using Pr = cWeaponManager.eProjectiles;
using Ph = cBossBattle.ePhases;
using End = cEnemyBehaviour.eEndActions;

public static partial class Scene
{
	/// <summary>
	/// Short names for the two weapon owners. Llamas and their shots are built with kPlayer;
	/// enemies, boss guns and lasers are built with kEnemy.
	/// </summary>
	const cWeaponManager.eTypes kPlayer = cWeaponManager.eTypes.PLAYER, kEnemy = cWeaponManager.eTypes.ENEMY;
	/// <summary>
	/// Every enemy set that Set builds, keyed by its name. Set stores through the indexer, so a
	/// second set under the same name would replace the first entry here.
	/// </summary>
	static readonly Dictionary<string, GameObject> ms_Sets = new Dictionary<string, GameObject>();
	/// <summary>
	/// One tongue material, made once in Characters and handed to every llama's model next to that
	/// llama's own body material.
	/// </summary>
	static Material ms_Tongue;
	/// <summary>
	/// UI templates kept after UIPieces has built and registered them, so other parts of Scene can
	/// point at these same instances.
	/// </summary>
	static GameObject ms_UICoin, ms_LeaderboardEntry, ms_LeaderboardSeparator, ms_AchievementItem, ms_AchievementSeparator;

	/// <summary>
	/// Builds every gameplay prefab in a fixed order. Enemies has to run before Bosses, because
	/// Bosses loads "Enemies/Pigeon" from Resources, and that prefab exists only once Enemies has
	/// registered it.
	/// </summary>
	static void Prefabs()
	{
		Characters();
		Projectiles();
		Enemies();
		Bosses();
		Pickups();
		UIPieces();
	}

	// A prefab that no folder loads: a template that the scene's objects point at
	static GameObject Template(string name, GameObject go, bool active = true)
	{
		// The active state is set before registration, so a template registered inactive stays
		// asleep until a copy of it is taken and woken.
		go.SetActive(active);
		// The key gets a "Prefabs/" prefix on top of the given name, so Template("UI/UICoin", ...)
		// is stored as "Prefabs/UI/UICoin".
		Resources.Add("Prefabs/" + name, go);
		return go;
	}

	// ---- the llamas: one per cCharacterType.eCharacters (cCharacterManager keeps them in that order)
	static void Characters()
	{
		ms_Tongue = Mat("LlamaTongue");
		// A single controller is built outside the loop and shared by every llama's animator.
		var ctrl = Ctrl("Idle Intro:1>Idle Fidget:1.5>Idle SpitFidget:1.5>Idle Results:2>Idle Celebrate:2>Idle", "Intro Fidget SpitFidget Results Celebrate Idle");
		// The filter drops COUNT and any value past it, so one llama is built for each character
		// value below COUNT.
		foreach (var which in Enum.GetValues<cCharacterType.eCharacters>().Where(c => c < cCharacterType.eCharacters.COUNT))
		{
			var go = Obj(which.ToString());
			Model(go.transform, "Model", 1, Mat(which + "_Body"), ms_Tongue);
			// Bone_Body becomes cCharacter's attach point and SpitPoint becomes the weapon's only
			// spawn point. Both are placed relative to the llama's root.
			var bone = Obj("Bone_Body", go.transform, 0, 0.6f, 0);
			var spit = Obj("SpitPoint", go.transform, 0, 0.5f, 0.6f);
			Anim(go, ctrl);
			Add<cLlamaAnimationEvents>(go);
			// Every llama gets the same unlock environment and select scale; only LLAMA_RANDOM is
			// marked as not in the game.
			Add<cCharacterType>(go, t => { t.m_Character = which; t.m_UnlockEnvironment = cEnvironmentManager.eEnvironmentType.DEFAULT; t.m_IsInGame = which != cCharacterType.eCharacters.LLAMA_RANDOM; t.m_CharacterSelectScale = 1; });
			Add<cCharacter>(go, c => c.m_AttachPoint = bone);
			Add<cProjectileWeapon>(go, w => { w.m_Type = kPlayer; w.m_WeaponType = W.SINGLE_SPIT; w.m_Projectile = Pr.SPIT; w.m_SpawnPoints = new[] { spit.transform }; });
			Add<cObjectDeath>(go, d => { d.m_Object = go; d.m_ScaleCurve = Curve(0, 1, 0.6f, 0); d.m_InvincibleFlashTime = 0.1f; });
			Add<cLlamaCelebrate>(go, c => { c.m_Object = go; c.m_DelayTime = 1; c.m_ScaleCurve = Curve(0, 1, 1, 1.4f, 2, 1); c.m_CentraliseCurve = Curve(0, 0, 1, 1, 2, 0); c.m_CentraliseHeight = 0.4f; });
			// Registered under "Characters/" plus the enum name, which matches the loop's enum
			// order.
			Resources.Add("Characters/" + which, go);
		}
	}

	// ---- projectiles: one prefab per cWeaponManager.eProjectiles, pooled by cWeaponManager
	static void Projectiles()
	{
		// Each Shot call registers one projectile under "Projectiles/<enum name>". The lambda only
		// adds per-shot tuning, because Shot has already filled m_Projectile and m_Type.
		Shot<cStraightProjectile>(Pr.SPIT, "PlayerProjectile", kPlayer, 0.4f, p => { p.m_Speed = 14; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT; });
		Shot<cStraightProjectile>(Pr.POPSICLE, "PlayerPopsicle", kPlayer, 0.5f, p => { p.m_Speed = 12; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_FREEZE; });
		// The foreach variables are fresh on each pass, so each lambda keeps its own damage:
		// CUPCAKE_ROCKET gets 3 and CLONE_CUPCAKE_ROCKET gets 2, with the rest of the flight
		// tuning shared.
		foreach (var (rocket, damage) in new[] { (Pr.CUPCAKE_ROCKET, 3), (Pr.CLONE_CUPCAKE_ROCKET, 2) })
			Shot<cCupcakeRocketProjectile>(rocket, "PlayerProjectile", kPlayer, 0.5f, p => { p.m_Damage = damage; p.m_InitialSpeed = 3; p.m_Speed = 12; p.m_AccelerationTime = 0.5f; p.m_FlightAngle = Curve(0, 0, 1, 0); p.m_FlightOffsetX = Curve(0, 0, 0.3f, 0.8f, 1, 0); p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_ROCKET; });
		Shot<cStraightProjectile>(Pr.MILKSHAKE_MISSILE, "PlayerProjectile", kPlayer, 0.5f, p => { p.m_Damage = 3; p.m_Speed = 9; p.m_HomingTurnRate = 240; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_ROCKET; });
		Shot<cClusterBombProjectile>(Pr.CLUSTER_BOMB, "PlayerProjectile", kPlayer, 0.6f, p => { p.m_Damage = 2; p.m_Speed = 8; p.m_DetonationTime = 0.8f; p.m_ClusterProjectile = Pr.CLUSTER_ROCKET; p.m_MinAngleSpacing = 30; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_ROCKET; });
		Shot<cClusterRocketProjectile>(Pr.CLUSTER_ROCKET, "PlayerProjectile", kPlayer, 0.4f, p => { p.m_Damage = 2; p.m_InitialSpeed = 2; p.m_Speed = 10; p.m_AccelerationTime = 0.3f; p.m_FuseTimeRange = new Vector2(0.8f, 1.5f); p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_ROCKET; });
		// With m_DieOnImpact false the bolt survives its hits; the animator added next is what
		// carries it to its end.
		var bolt = Shot<cProjectile>(Pr.LIGHTNING_BOLT, "PlayerLightning", kPlayer, 1.2f, p => { p.m_Damage = 3; p.m_DieOnImpact = false; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_LIGHTNING; });
		// Built by hand rather than through Ctrl, so that the looping Done state can hold a
		// cLightningDisable behaviour. Strike runs for 0.3 and then moves on to Done.
		Anim(bolt, new RuntimeAnimatorController { States = { new AnimatorState { Name = "Strike", Length = 0.3f, Next = "Done" }, new AnimatorState { Name = "Done", Loop = true, Behaviours = { ScriptableObject.CreateInstance<cLightningDisable>() } } } });
		Shot<cBombProjectile>(Pr.BOMB, "PlayerBomb", kPlayer, 2f, p => { p.m_DieOnImpact = false; p.m_Acceleration = 10; p.m_DetonationTime = 1.2f; p.m_Speed = 6; p.m_ExplodePosition = 0.75f; });
		Shot<cChangeDirectionProjectile>(Pr.ENEMY_SHOT, "EnemyProjectile", kEnemy, 0.4f, p => { p.m_Speed = 5; p.m_ChangeTime = 0.6f; });
		Shot<cStraightProjectile>(Pr.EGG, "EnemyProjectile", kEnemy, 0.5f, p => p.m_Speed = 4);
		var ball = Shot<cBoomerangProjectile>(Pr.MIRROR_BALL, "EnemyProjectile", kEnemy, 0.8f, p => { p.m_TravelTime = 2.5f; p.m_OnlyAimVertical = false; p.m_MovementX = Curve(0, 0, 0.5f, 0.1f, 1, 0); p.m_MovementY = Curve(0, 0, 0.5f, 1, 1, 0); p.m_Spins = 3; });
		// The mirror ball keeps its boomerang projectile and also gets a LineRenderer and a
		// cMirrorBallChain.
		Add<LineRenderer>(ball); Add<cMirrorBallChain>(ball);
		Shot<cGlitterBombProjectile>(Pr.GLITTER_BOMB, "EnemyProjectile", kEnemy, 0.6f, p => { p.m_TimeToTarget = 1.5f; p.m_TargetRangeX = new Vector2(-0.7f, 0.7f); p.m_TargetRangeZ = new Vector2(-0.8f, -0.3f); p.m_TargetHangAround = 0.3f; p.m_DeathRadius = 1.5f; p.m_ImpactPFX = cPoolManager.eType.PFX_IMPACT_GLITTERBALL; });
		// Laser does not register anything itself. The parentless laser is built active and is
		// added here under "Projectiles/LASER".
		Resources.Add("Projectiles/" + Pr.LASER, Laser(null, kEnemy));
		Shot<cStraightProjectile>(Pr.SANDWICH, "EnemyProjectile", kEnemy, 0.5f, p => p.m_Speed = 5);
		Shot<cStraightProjectile>(Pr.SMALL_LATTE, "EnemyProjectile", kEnemy, 0.4f, p => p.m_Speed = 6);
		Shot<cStraightProjectile>(Pr.TIPS_JAR, "EnemyProjectile", kEnemy, 0.6f, p => { p.m_Speed = 4; p.m_RotationSpeed = new Vector3(0, 1, 0); });
		Shot<cBoomerangProjectile>(Pr.GIANT_PIZZA, "EnemyProjectile", kEnemy, 1.5f, p => { p.m_TravelTime = 3; p.m_MovementX = Curve(0, 0, 1, 0); p.m_MovementY = Curve(0, 0, 0.5f, 1, 1, 0); p.m_Spins = 4; });
		Shot<cStraightProjectile>(Pr.PIZZA_SLICE, "EnemyProjectile", kEnemy, 0.5f, p => p.m_Speed = 6);
		Shot<cBoomerangProjectile>(Pr.HIPSTER_HEAD_MOUSTACHE, "EnemyProjectile", kEnemy, 1.2f, p => { p.m_TravelTime = 3; p.m_OnlyAimVertical = false; p.m_MovementX = Curve(0, 0, 0.5f, -0.15f, 1, 0); p.m_MovementY = Curve(0, 0, 0.5f, 1, 1, 0); p.m_Spins = 2; });
	}

	/// <summary>
	/// size drives both the model's scale and the body's size. The object is returned so that
	/// callers can add more to it, as the bolt and the mirror ball do.
	/// </summary>
	static GameObject Shot<TP>(Pr which, string tag, cWeaponManager.eTypes type, float size, Action<TP> set) where TP : cProjectile
	{
		var go = Obj(which.ToString());
		Model(go.transform, "Model", size);
		Body(go, tag, 0, size, false);
		// set runs after m_Projectile and m_Type are filled, so a caller's lambda can still
		// override either of them.
		Add<TP>(go, p => { p.m_Projectile = which; p.m_Type = type; set(p); });
		Resources.Add("Projectiles/" + which, go);
		return go;
	}

	// A boss laser (cLaserProjectile, off until fired); under a cLaserWeapon when parent is given
	static GameObject Laser(Transform parent, cWeaponManager.eTypes type)
	{
		// The object is named after the LASER value whichever weapon owns it.
		var go = Obj(Pr.LASER.ToString(), parent);
		var quad = Model(go.transform, "LaserQuad");
		Add<cLaserProjectile>(go, l =>
		{
			l.m_Projectile = Pr.LASER; l.m_Type = type; l.m_DieOnImpact = false; l.m_LaserQuad = quad; l.m_DamagePerSecond = 5; l.m_LaserShutdownTime = 0.2f;
			l.m_LaserPowerUp = Curve(0, 0, 0.5f, 1); l.m_LaserPowerDown = Curve(0, 1, 0.3f, 0); l.m_LaserPowerPulse = Curve(0, 1, 0.5f, 0.8f, 1, 1);
		});
		// A laser built under a weapon starts inactive; the parentless one that is registered as
		// the projectile stays active.
		go.SetActive(parent == null);
		return go;
	}

	static GameObject LaserWeapon(Transform parent, string name, float x, float angle)
	{
		// The weapon sits at height 0.5 with the given x offset. Its laser is built as a child
		// before cLaserWeapon is added.
		var go = Obj(name, parent, x, 0.5f, 0);
		Laser(go.transform, kEnemy);
		// m_Angle tilts the beam. The Hipster Head's eyes use -10 and 10 with x offsets of -0.5
		// and 0.5, and its mouth uses 0 at the centre.
		Add<cLaserWeapon>(go, w => { w.m_Type = kEnemy; w.m_WeaponType = W.DIRECTIONAL_SHOT; w.m_Projectile = Pr.LASER; w.m_OnTime = 1.5f; w.m_OffTime = -1; w.m_Angle = angle; });
		return go;
	}

	static GameObject Gun(Transform parent, string name, W weapon, Pr shot, float x = 0, float z = 0)
	{
		// Callers pass only x and z; the height is always 0.5. Unlike the llama and Enemy weapons,
		// these weapons get no spawn points.
		var go = Obj(name, parent, x, 0.5f, z);
		Add<cProjectileWeapon>(go, w => { w.m_Type = kEnemy; w.m_WeaponType = weapon; w.m_Projectile = shot; });
		return go;
	}

	// ---- the weapon manager (a scene object) with its weapon table, store weapons and power-up templates
	static void WeaponManager()
	{
		// Fills one weapon table row, with count defaulting to 1 and spread to 0. For example,
		// Info(W.TRIPLE_SPIT, Pr.SPIT, 0.2f, 3, 20) fires three spits across a spread of 20 every
		// 0.2, and CIRCLE_SHOT fires 8 across 360.
		cWeaponInfo Info(W w, Pr p, float interval, int count = 1, float spread = 0, float active = 0, bool aim = false, bool homing = false) =>
			new cWeaponInfo { m_WeaponType = w, m_NameTerm = "Weapons/" + w, m_PlayerProjectileType = p, m_FireInterval = interval, m_ProjectileCount = count, m_SpreadAngle = spread, m_ActiveTime = active, m_AimAtLlama = aim, m_Homing = homing };
		// Each store entry also builds its model, "Weapon_" plus the weapon name, and registers it
		// inactive as "Prefabs/Weapons/<weapon>".
		cWeaponManager.cPurchasableWeapon Buy(W w, int price) =>
			new cWeaponManager.cPurchasableWeapon { m_WeaponType = w, m_PurchasePrice = price, m_WeaponTemplate = Template("Weapons/" + w, Model(null, "Weapon_" + w), false) };
		Add<cWeaponManager>(Obj("WeaponManager"), w =>
		{
			// m_ProjectilesFolder has to match the "Projectiles/" prefix that Shot and Laser
			// register under.
			w.m_ProjectilesFolder = "Projectiles"; w.m_Copies = 24; w.m_IcecubeCopies = 10; w.m_PopsicleFreezeTime = 3;
			w.m_WeaponInfo = new[]
			{
				Info(W.SINGLE_SPIT, Pr.SPIT, 0.25f), Info(W.RAPID_SPIT, Pr.SPIT, 0.15f), Info(W.DOUBLE_SPIT, Pr.SPIT, 0.2f, 2, 10), Info(W.TRIPLE_SPIT, Pr.SPIT, 0.2f, 3, 20),
				Info(W.SUPER_SPIT, Pr.SPIT, 0.12f, 5, 40), Info(W.FREEZE_RAY, Pr.POPSICLE, 0.3f, active: 12), Info(W.LIGHTNING_BOLT, Pr.LIGHTNING_BOLT, 0.6f, active: 12),
				Info(W.SINGLE_MISSILE, Pr.CUPCAKE_ROCKET, 0.6f, active: 12), Info(W.HOMING_MISSILE, Pr.MILKSHAKE_MISSILE, 0.6f, active: 12, homing: true),
				Info(W.PINBALL_ROCKET, Pr.CLUSTER_BOMB, 1f, active: 12), Info(W.SPIT_CLONES, Pr.SPIT, 0.25f, active: 12), Info(W.MISSILE_CLONES, Pr.CLONE_CUPCAKE_ROCKET, 0.7f, active: 12),
				Info(W.LIGHTNING_CLONES, Pr.LIGHTNING_BOLT, 0.8f, active: 12), Info(W.BUBBLEGUM_SHIELD, Pr.SPIT, 0, active: 10), Info(W.COIN_MAGNET, Pr.SPIT, 0, active: 12),
				Info(W.DIRECTIONAL_SHOT, Pr.ENEMY_SHOT, 2f, aim: true), Info(W.HOMING_SHOT, Pr.ENEMY_SHOT, 2.5f, homing: true), Info(W.CIRCLE_SHOT, Pr.ENEMY_SHOT, 3f, 8, 360),
			};
			w.m_PurchasableWeapons = new[]
			{
				Buy(W.SINGLE_SPIT, 0), Buy(W.DOUBLE_SPIT, 150), Buy(W.TRIPLE_SPIT, 250), Buy(W.SUPER_SPIT, 400), Buy(W.FREEZE_RAY, 250), Buy(W.LIGHTNING_BOLT, 300),
				Buy(W.SINGLE_MISSILE, 200), Buy(W.HOMING_MISSILE, 300), Buy(W.PINBALL_ROCKET, 350), Buy(W.SPIT_CLONES, 300), Buy(W.BUBBLEGUM_SHIELD, 200), Buy(W.COIN_MAGNET, 150),
			};
			// The shield and magnet templates are registered inactive. The ice cube template
			// further down keeps Template's default of active.
			var shield = Obj("BubblegumShield"); Model(shield.transform, "Bubble", 1.6f); Add<cBubblegumShield>(shield);
			w.m_BubblegumShieldTemplate = Template("BubblegumShield", shield, false);
			var magnet = Obj("CoinMagnet"); Model(magnet.transform, "Magnet", 0.5f); Add<cCoinMagnet>(magnet, m => { m.m_EffectRadius = 6; m.m_EffectStrength = 8; });
			w.m_CoinMagnetTemplate = Template("CoinMagnet", magnet, false);
			var ice = Obj("Icecube"); Model(ice.transform, "Ice", 1.3f); Add<cIcecubeFreeze>(ice, i => i.m_ThawTime = 0.5f);
			w.m_IcecubeTemplate = Template("Icecube", ice);
		});
	}

	// A pooled effect (cPoolManager's templates are saved inactive, so that a copy wakes when it is taken from the pool)
	static GameObject Pfx(cPoolManager.eType type)
	{
		var go = Obj("PFX_" + type);
		Add<ParticleSystem>(go);
		// Every pooled effect gets the same lifetime of 0.75.
		Add<cPooledObject>(go, p => { p.m_Type = type; p.m_Lifetime = 0.75f; });
		// Only PFX_IMPACT_ROCKET gets a body, tagged "PlayerAOE" with size 2.5, plus a
		// cAOECollider. Every other effect is just particles with pool data.
		if (type == cPoolManager.eType.PFX_IMPACT_ROCKET) { Body(go, "PlayerAOE", 0, 2.5f, false); Add<cAOECollider>(go); }	// a rocket's blast hurts the enemies round it
		// Registered inactive under "Prefabs/PFX/<type>".
		return Template("PFX/" + type, go, false);
	}

	// ---- enemies (the models), their behaviours (how they move) and the sets that give the behaviours out
	static RuntimeAnimatorController ms_EnemyCtrl;

	/// <summary>
	/// A null shot means no weapon at all; the Pigeon and the Clamburglar are built this way.
	/// </summary>
	static GameObject Enemy(string name, int score, Pr? shot, Action<GameObject> extra = null)
	{
		var go = Obj(name);
		Model(go.transform, "Model");
		Anim(go, ms_EnemyCtrl);
		Add<cCharacter>(go);
		Add<cObjectDeath>(go, d => { d.m_Object = go; d.m_HitCurve = Curve(0, 1, 0.15f, 0); d.m_InvincibleFlashTime = 0.1f; });
		// The score value set here is the enemy's own. Sets and battles refer to this model
		// through m_EnemyTemplate.
		Add<cEnemyScore>(go, s => s.m_Score = score);
		Add<cEnemyType>(go, t => t.m_EnemyName = name);
		if (shot.HasValue)
		{
			var point = Obj("ShotPoint", go.transform, 0, 0.5f, 0.5f);		// in front: behaviours turn their enemies to face down the screen
			Add<cProjectileWeapon>(go, w => { w.m_Type = kEnemy; w.m_WeaponType = W.DIRECTIONAL_SHOT; w.m_Projectile = shot.Value; w.m_SpawnPoints = new[] { point.transform }; });
		}
		// extra runs after the standard components and before registration, so it can rearrange
		// what Enemy built, as the Clamburglar does with its Model.
		extra?.Invoke(go);
		Resources.Add("Enemies/" + name, go);
		return go;
	}

	// Path points in screen fractions (x, y pairs); the last point of a homing path follows the llama
	static List<cEnemyBehaviourPoint> Points(float[] xy, bool homing = false) => Enumerable.Range(0, xy.Length / 2).Select(i => new cEnemyBehaviourPoint
	{
		m_ScreenPosition = new Vector2(xy[2 * i], xy[2 * i + 1]), m_MovementX = cEnemyBehaviourPoint.eMovementType.SMOOTH_STEP, m_MovementY = cEnemyBehaviourPoint.eMovementType.LINEAR,
		m_EndPointType = homing && i == xy.Length / 2 - 1 ? cEnemyBehaviourPoint.eEndPointType.HOMING : cEnemyBehaviourPoint.eEndPointType.STATIC,
	}).ToList();

	/// <summary>
	/// Every moving behaviour is built here: set enemies, helpers, the Clamburglar and bosses. They
	/// differ by folder, tag and size.
	/// </summary>
	static GameObject Moving<TB>(string folder, string name, string tag, float size, float travel, End end, int loop, float[] points, Action<TB> set, bool homing = false) where TB : cEnemyBehaviour
	{
		var go = Obj(name);
		Body(go, tag, 10, size);
		Add<TB>(go, b =>
		{
			// These defaults are filled first, and set runs after them, so callers can override
			// them. The mini baristas, for example, change m_EndAction to STOP.
			b.m_TravelTime = travel; b.m_StoppedExitTime = 1.5f; b.m_StartRotation = 180; b.m_EndAction = end; b.m_LoopPoint = loop;
			// The exit is a single point at (0.5, 1.3), beyond the 0 to 1 range of the screen
			// fractions.
			b.m_Points = Points(points, homing); b.m_ExitPoint = Points(new[] { 0.5f, 1.3f })[0];
			set(b);
		});
		// Registered under the folder, a slash and the name, for example "Behaviours/Dive_Pigeon".
		Resources.Add(folder + "/" + name, go);
		return go;
	}

	// An enemy in a set (or a boss's helper): its model, difficulty, health and shooting
	static GameObject Foe<TB>(string name, GameObject enemy, int difficulty, int health, float travel, End end, int loop, float[] points, Action<TB> set = null, bool homing = false) where TB : cSetEnemyBehaviour =>
		Moving<TB>("Behaviours", name, "Enemy", 1.2f, travel, end, loop, points, b =>
		{
			// Set enemies drop a coin with chance 0.4 and fire at intervals drawn from 2.5 to 4.
			// Helper later lowers the drop chance to 0.3.
			b.m_Difficulty = difficulty; b.m_EnemyTemplate = enemy; b.m_Health = health; b.m_DropCurrency = cCurrencyManager.eCurrencies.COIN; b.m_DropCurrencyChance = 0.4f;
			b.m_OverrideEnemyFireRate = new Vector2(2.5f, 4); b.m_WeaponType = W.DIRECTIONAL_SHOT; b.m_ProjectileSpeedMultiplier = 1;
			set?.Invoke(b);
		}, homing);

	static GameObject Set(string name, int spawns, cEnemySet.eSpawnType type, params GameObject[] behaviours)
	{
		var go = Obj(name);
		// Each set spawns its members 0.7 apart and waits 1.5 before the next set.
		Add<cEnemySet>(go, s => { s.m_BehaviourTemplates.AddRange(behaviours); s.m_Spawns = spawns; s.m_SpawnDelay = 0.7f; s.m_NextSetDelay = 1.5f; s.m_SpawnType = type; });
		Resources.Add("Sets/" + name, go);
		// The same object is kept in ms_Sets and returned, so a caller can add exclusions to it,
		// as Set_Dive does.
		return ms_Sets[name] = go;
	}

	static void Enemies()
	{
		ms_EnemyCtrl = Ctrl("Idle Angry:1>Idle Run:1>Idle Grab:1>Idle Laugh:1>Idle Shrug:1>Idle Sneak:1>Idle", "ANGRY>Angry RUN>Run Grab Laugh Shrug Sneak");
		// The Bear scores 3 and shoots ENEMY_SHOT; the Pigeon scores 1 and has no weapon.
		var bear = Enemy("Bear", 3, Pr.ENEMY_SHOT);
		var pigeon = Enemy("Pigeon", 1, null);
		// One deviation curve, added only to the dive pigeon's path.
		var wiggle = Curve(0, 0, 1, 1, 2, 0, 3, -1, 4, 0);
		var dive = Set("Set_Dive", 4, cEnemySet.eSpawnType.RANDOM,
			Foe<cSetEnemyBehaviour>("Dive_Pigeon", pigeon, 1, 1, 5, End.DESTROY, 0, new[] { 0.3f, 1.1f, 0.35f, 0.6f, 0.3f, -0.1f }, b => b.m_Deviations.Add(wiggle)),
			Foe<cSetEnemyBehaviour>("Dive_Bear", bear, 1, 3, 7, End.DESTROY, 0, new[] { 0.7f, 1.1f, 0.65f, 0.65f, 0.7f, -0.1f }));
		// Set_Dive names itself in its own exclusion list with m_ExcludeFor 1.
		dive.GetComponent<cEnemySet>().m_NextSetExclusions.Add(new cEnemySetExclusion { m_Set = dive, m_ExcludeFor = 1 });
		Set("Set_Sweep", 5, cEnemySet.eSpawnType.RANDOM,
			Foe<cSetEnemyBehaviour>("Sweep_Pigeon", pigeon, 1, 1, 5, End.DESTROY, 0, new[] { -0.1f, 0.85f, 0.5f, 0.7f, 1.1f, 0.85f }),
			Foe<cSetEnemyBehaviour>("Sweep_Bear", bear, 2, 4, 6, End.DESTROY, 0, new[] { 1.1f, 0.8f, 0.5f, 0.65f, -0.1f, 0.8f }));
		// the tutorial's sets: enemies that bounce up and down, and a formation that stops on screen
		Set("Set_Bounce", 3, cEnemySet.eSpawnType.SEQUENTIAL, new[] { 0.25f, 0.5f, 0.75f }.Select((x, i) =>
			Foe<cSetEnemyBehaviour>("Bounce_Pigeon" + i, pigeon, 1, 2, 6, End.BOUNCE, 2, new[] { x, 1.1f, x, 0.72f, x, 0.88f })).ToArray());
		// Three bears in the same three columns come down from y 1.1 and stop at 0.75.
		Set("Set_Formation", 3, cEnemySet.eSpawnType.SEQUENTIAL, new[] { 0.25f, 0.5f, 0.75f }.Select((x, i) =>
			Foe<cSetEnemyBehaviour>("Formation_Bear" + i, bear, 1, 2, 3, End.STOP, 0, new[] { x, 1.1f, x, 0.75f })).ToArray());
		// With homing true, the last of the three points, (0.5, -0.1), becomes the HOMING end
		// point.
		Set("Set_Homing", 3, cEnemySet.eSpawnType.RANDOM, Foe<cSetEnemyBehaviour>("Homing_Bear", bear, 2, 3, 6, End.DESTROY, 0, new[] { 0.5f, 1.1f, 0.5f, 0.8f, 0.5f, -0.1f }, homing: true));
		// Both members loop back to point 1 after their last point.
		Set("Set_Loop", 4, cEnemySet.eSpawnType.RANDOM_EXCLUSIVE,
			Foe<cSetEnemyBehaviour>("Loop_Bear", bear, 3, 6, 9, End.LOOP, 1, new[] { 0.5f, 1.1f, 0.2f, 0.8f, 0.8f, 0.8f, 0.5f, 0.6f }),
			Foe<cSetEnemyBehaviour>("Loop_Pigeon", pigeon, 2, 2, 7, End.LOOP, 1, new[] { 0.2f, 1.1f, 0.8f, 0.7f, 0.2f, 0.7f }));

		// the Clamburglar: steals coins and pickups, and gives them back when beaten
		var burglar = Enemy("Clamburglar", 5, null, go =>
		{
			// its death shows and hides the body's renderers, so the body (with the animator it grabs with) is apart from the popup
			var body = Obj("Body", go.transform);
			// The Model that Enemy built is moved under Body. Passing false keeps its local
			// placement.
			go.transform.Find("Model").SetParent(body.transform, false);
			Anim(body, ms_EnemyCtrl);
			// Enemy pointed cObjectDeath at the root; here it is pointed at Body, so the holder
			// above Body is left out of what death changes.
			go.GetComponent<cObjectDeath>().m_Object = body;
			// The holder sits 2 above the root, outside Body, and the popup's coin and star models
			// are built under it.
			var holder = Obj("StolenHolder", go.transform, 0, 2, 0);
			Add<cClamburglarItemPopup>(go, p =>
			{
				p.m_StolenHolder = holder; p.m_Currency = Model(holder.transform, "Coin"); p.m_Star_1 = Model(holder.transform, "Star1"); p.m_Star_2 = Model(holder.transform, "Star2");
				p.m_Currency_RedMaterial = Mat("CoinRed"); p.m_Star_1_RedMaterial = Mat("Star1Red"); p.m_Star_2_RedMaterial = Mat("Star2Red"); p.m_TimeToShowFor = 1.5f; p.m_FlashTime = 0.15f;
			});
		});
		// A separate folder and the "EnemyClamburglar" tag set it apart from set enemies. Its five
		// points loop back to point 1 for its whole run.
		Moving<cClamburglarBehaviour>("Clamburglars", "Clamburglar", "EnemyClamburglar", 1.4f, 8, End.LOOP, 1, new[] { 0.5f, 1.15f, 0.25f, 0.75f, 0.75f, 0.75f, 0.5f, 0.6f, 0.3f, 0.5f }, b =>
		{
			// It drops nothing on death; its payout comes from m_CoinReward of 5 instead.
			b.m_Difficulty = 1; b.m_EnemyTemplate = burglar; b.m_Health = 10; b.m_DropCurrency = cCurrencyManager.eCurrencies.NONE;
			b.m_MagnetEffectStrength = 6; b.m_Lifetime = 20; b.m_StealPlayerCurrencyDelay = 4; b.m_StealPlayerCurrencyAmount = 3; b.m_CoinSpaffDelay = 0.05f; b.m_CoinMoveDelay = 1; b.m_CoinReward = 5;
		});

		// coins
		var coin = Obj("Coin");
		// The coin's body is untagged, unlike projectile bodies, which carry the given tag.
		Body(coin, "Untagged", 0, 0.6f, false);
		var trail = Obj("Trail", coin.transform);
		// The trail's particles are capped at 20 and handed to cCurrencyObject through
		// m_TrailParticles.
		var trailParticles = Add<ParticleSystem>(trail, p => p.maxParticles = 20);
		Add<cCurrencyObject>(coin, c =>
		{
			c.m_CurrencyAmount = 1; c.m_CurrencyObject = Model(coin.transform, "Model", 0.5f); c.m_RedMaterial = Mat("CoinRed"); c.m_Currency = cCurrencyManager.eCurrencies.COIN;
			c.m_InitialSpeed = 2; c.m_Acceleration = 4; c.m_AccelerationAfterSpaff = 6; c.m_MaxSpeed = 8; c.m_RotationSpeed = 180; c.m_MagneticEffect = 1;
			c.m_SpaffMovementHorizontal = Curve(0, 0, 0.5f, 1); c.m_SpaffMovementVertical = Curve(0, 0, 0.25f, 1, 0.5f, 0); c.m_SpaffMultiplier = new Vector2(1, 2.5f);
			c.m_FlashTime = 0.1f; c.m_TrailParticles = trailParticles; c.m_BurglerTrailAttractSpeed = 1;
		});
		// The coin has its own "Currency/Coin" key rather than a Template key.
		Resources.Add("Currency/Coin", coin);
	}

	// ---- the five bosses: behaviour (BossBehaviours), battle (BossBattles), the boss objects of each phase, helpers (Behaviours)
	// Boss objects: their animators end the entrance in "Finished" (cBossBattle waits for it) and die towards "Dead"
	static GameObject BossObject(string name, string states, string triggers = "", Action<GameObject> build = null)
	{
		var go = Obj(name);
		Model(go.transform, "Model", 2.5f);
		Anim(go, Ctrl(states, triggers));
		Add<cObjectDeath>(go, d => { d.m_Object = go; d.m_HitCurve = Curve(0, 1, 0.15f, 0); d.m_InvincibleFlashTime = 0.1f; });
		// build runs before registration. Template then registers the object active under
		// "Prefabs/Bosses/<name>".
		build?.Invoke(go);
		return Template("Bosses/" + name, go);
	}

	/// <summary>
	/// set receives both the behaviour and its object, so boss guns and lasers can be parented to
	/// the behaviour's object.
	/// </summary>
	static GameObject Boss<TB>(string name, float travel, End end, int loop, float[] points, GameObject[] phaseObjects, Action<TB, GameObject> set) where TB : cBossBehaviour =>
		Moving<TB>("BossBehaviours", name, "Enemy", 2.5f, travel, end, loop, points, b => { b.m_BossObjectTemplates = phaseObjects; set?.Invoke(b, b.gameObject); });

	static void Battle<TBattle>(cBossBattle.eBossBattles which, GameObject boss, Vector2[] childRates, GameObject[] children, Action<TBattle> set = null) where TBattle : cBossBattle
	{
		var go = Obj("Battle_" + which);
		Add<TBattle>(go, b =>
		{
			// The boss behaviour goes in as the battle's only main template; children and their
			// spawn rates come from the caller.
			b.m_BossBattle = which; b.m_BehaviourTemplates.Add(boss); b.m_ChildBehaviourTemplates.AddRange(children); b.m_ChildSpawnRates = childRates;
			// Shared defaults: a completion score of 10, a coin reward from 10 to 15, and AutoExit
			// on. The Hipster Head and Barista battles turn AutoExit off in their set.
			b.m_CompletionScore = 10; b.m_AutoExit = true; b.m_MinCoinReward = 10; b.m_MaxCoinReward = 15;
			set?.Invoke(b);
		});
		Resources.Add("BossBattles/" + which, go);
	}

	/// <summary>
	/// Every helper is a weak foe with difficulty 1, health 1, travel 4 and DESTROY. It fires from
	/// PHASE_2 until EXITING, and the caller's set runs last so it can change these values.
	/// </summary>
	static GameObject Helper<TB>(string name, GameObject enemy, float[] points, Action<TB> set = null) where TB : cBossChildBehaviour =>
		Foe<TB>(name, enemy, 1, 1, 4, End.DESTROY, 0, points, b => { b.m_StartFiringPhase = Ph.PHASE_2; b.m_StopFiringPhase = Ph.EXITING; b.m_DropCurrencyChance = 0.3f; set?.Invoke(b); });

	/// <summary>
	/// Reads eight values as four pairs. Rates(0, 0, 2, 3, 1.5f, 2, 1, 1.5f) gives (0,0), (2,3),
	/// (1.5,2), (1,1.5); fewer than eight values throws IndexOutOfRangeException.
	/// </summary>
	static Vector2[] Rates(params float[] r) => Enumerable.Range(0, 4).Select(i => new Vector2(r[2 * i], r[2 * i + 1])).ToArray();
	/// <summary>
	/// Five entries: the entrance object first, the fighting object in the three middle slots, the
	/// exit object last.
	/// </summary>
	static GameObject[] Phases(GameObject entering, GameObject fighting, GameObject exiting) => new[] { entering, fighting, fighting, fighting, exiting };

	static void Bosses()
	{
		// A single states string shared by the boss objects that play an entrance.
		const string kEnter = "Entering:1.5>Finished Finished";
		// The Minichick is registered like any enemy, under "Enemies/Minichick", but is used only
		// as a Giant Chicken helper.
		var minichick = Enemy("Minichick", 1, null);
		// This load depends on Enemies having run first.
		var pigeon = Resources.Load<GameObject>("Enemies/Pigeon");

		// Hipster Head: eye and mouth lasers, a moustache boomerang, beards that shoot; leaves a dead head behind
		var head = BossObject("HipsterHead", "Finished", "", go => Add<cHipsterHead>(go, h =>
		{
			// Gun returns the object, so GetComponent picks out its cProjectileWeapon for the
			// head's field.
			h.m_MoustacheWeapon = Gun(go.transform, "MoustacheWeapon", W.DIRECTIONAL_SHOT, Pr.HIPSTER_HEAD_MOUSTACHE).GetComponent<cProjectileWeapon>();
			h.m_LeftEyeWeapon = LaserWeapon(go.transform, "LeftEye", -0.5f, -10).GetComponent<cLaserWeapon>();
			h.m_RightEyeWeapon = LaserWeapon(go.transform, "RightEye", 0.5f, 10).GetComponent<cLaserWeapon>();
			h.m_MouthWeapon = LaserWeapon(go.transform, "Mouth", 0, 0).GetComponent<cLaserWeapon>();
			h.m_Moustache = Model(go.transform, "Moustache");
		}));
		// The head is the fighting object in all three middle slots, between a separate intro
		// object and a separate dying object.
		var hipster = Boss<cHipsterHeadBehaviour>("HipsterHead", 4, End.STOP, 0, new[] { 0.5f, 1.2f, 0.5f, 0.78f },
			Phases(BossObject("HipsterIntro", kEnter), head, BossObject("HipsterDying", "Dying:1.5>Dead Dead")), (b, go) =>
			{
				// The dead head is a scale 2 model registered active as
				// "Prefabs/Bosses/HipsterDeadHead".
				b.m_DeadHeadTemplate = Template("Bosses/HipsterDeadHead", Model(null, "HipsterDeadHead", 2));
				// The beard guns sit on the behaviour's object at x -1 and 1, unlike the head's
				// own weapons, which sit on the boss object.
				b.m_LeftBeardWeapon = Gun(go.transform, "LeftBeard", W.DIRECTIONAL_SHOT, Pr.ENEMY_SHOT, -1);
				b.m_RightBeardWeapon = Gun(go.transform, "RightBeard", W.DIRECTIONAL_SHOT, Pr.ENEMY_SHOT, 1);
				// Four fire intervals, from 3 down to 2.
				b.m_StartMoustachePhase = Ph.PHASE_2; b.m_StartMouthLaserPhase = Ph.PHASE_3; b.m_DeadHeadDelay = 2; b.m_FireIntervals = new[] { 3f, 2.5f, 2f, 2f };
			});
		// Only the fourth rate pair, 5 to 7, is non-zero, so pigeons come only in that slot.
		Battle<cBossBattle>(cBossBattle.eBossBattles.HIPSTER_HEAD, hipster, Rates(0, 0, 0, 0, 0, 0, 5, 7),
			new[] { Helper<cBossChildBehaviour>("Hipster_Pigeon", pigeon, new[] { 0.5f, 0.78f, 0.3f, 0.5f, 0.2f, -0.1f }) }, b => b.m_AutoExit = false);	// leaves once its dead head has shown

		// Giant Chicken: shoots eggs, lays a giant egg in the last phase that mini chicks hatch from
		var eggTemplate = Obj("GiantEgg", null, 0, 0, -2);
		// The egg template sits at z -2. Its destruction child gets a ParticleSystem, and the egg
		// moves 4 over 3.
		Add<cGiantEgg>(eggTemplate, e =>
		{
			e.m_GiantEgg = Model(eggTemplate.transform, "Egg", 1.5f); e.m_Destruction = Obj("Destruction", eggTemplate.transform); Add<ParticleSystem>(e.m_Destruction);
			e.m_MovementDistance = 4; e.m_MovementTime = 3;
		});
		var chicken = Boss<cGiantChickenBehaviour>("GiantChicken", 4, End.STOP, 0, new[] { 0.5f, 1.2f, 0.5f, 0.78f },
			Phases(BossObject("ChickenIntro", kEnter), BossObject("GiantChicken", "Finished"), BossObject("ChickenDeath", "Dying:2>Finished Finished")), (b, go) =>
			{
				// Registered active as "Prefabs/Bosses/GiantEgg". The egg launcher fires
				// CIRCLE_SHOT eggs.
				b.m_GiantEggTemplate = Template("Bosses/GiantEgg", eggTemplate); b.m_Weapon = Gun(go.transform, "EggLauncher", W.CIRCLE_SHOT, Pr.EGG);
				b.m_WeaponType = W.CIRCLE_SHOT; b.m_StartEggsPhase = Ph.PHASE_2; b.m_StopEggsPhase = Ph.PHASE_3; b.m_GiantEggDelayTime = 1; b.m_GiantEggLayTime = 1.5f;
			});
		// Four mini chick paths all start at (0.5, 0.7) and leave below the screen, spawned at the
		// rates 0, 2–3, 1.5–2 and 1–1.5.
		Battle<cGiantChickenBossBattle>(cBossBattle.eBossBattles.GIANT_CHICKEN, chicken, Rates(0, 0, 2, 3, 1.5f, 2, 1, 1.5f), new[]
		{
			Helper<cBossChildBehaviour>("Minichick_Left", minichick, new[] { 0.5f, 0.7f, 0.2f, 0.4f, 0.1f, -0.1f }),
			Helper<cBossChildBehaviour>("Minichick_Down", minichick, new[] { 0.5f, 0.7f, 0.5f, 0.3f, 0.5f, -0.1f }),
			Helper<cBossChildBehaviour>("Minichick_Right", minichick, new[] { 0.5f, 0.7f, 0.8f, 0.4f, 0.9f, -0.1f }),
			Helper<cBossChildBehaviour>("Minichick_Zigzag", minichick, new[] { 0.5f, 0.7f, 0.2f, 0.5f, 0.8f, 0.3f, 0.5f, -0.1f }),
		});

		// Barista: shouts at four mini baristas who shoot and rush, throws lattes, a tips jar and a coffee laser
		var barista = BossObject("Barista", kEnter, "", go => Add<cBarista>(go, b => { b.m_Sign = Model(go.transform, "Sign"); b.m_SpeechBubble = Model(go.transform, "SpeechBubble"); }));
		// One object, with its sign and speech bubble, fills all five phase slots.
		var baristaBoss = Boss<cBaristaBehaviour>("Barista", 4, End.STOP, 0, new[] { 0.5f, 1.2f, 0.5f, 0.8f }, Phases(barista, barista, barista), (b, go) =>
		{
			// The latte gun sits at x -0.6 and the tips jar gun at 0.6, beside a centred coffee
			// laser.
			b.m_LatteWeapon = Gun(go.transform, "LatteWeapon", W.DIRECTIONAL_SHOT, Pr.SMALL_LATTE, -0.6f); b.m_JarWeapon = Gun(go.transform, "JarWeapon", W.DIRECTIONAL_SHOT, Pr.TIPS_JAR, 0.6f);
			b.m_LaserWeapon = LaserWeapon(go.transform, "CoffeeLaser", 0, 0);
			b.m_PhaseOneShoutInterval = 4; b.m_PhaseOneShoutTime = 1.5f; b.m_PhaseOneShotDelay = 0.5f; b.m_PhaseTwoShoutInterval = 3; b.m_PhaseTwoShoutTime = 1.5f; b.m_PhaseTwoShotDelay = 0.5f;
			b.m_PhaseThreeShootTime = 2; b.m_PhaseThreeShotDelay = 0.4f;
		});
		var miniBarista = Enemy("MiniBarista", 1, Pr.ENEMY_SHOT);
		// Mini baristas at x 0.15, 0.35, 0.65 and 0.85. Those left of 0.5 enter from x -0.1 and
		// the others from 1.1. For example, 0.65 starts at (1.1, 0.7), moves to (0.65, 0.7), then
		// steps down to 0.35 and stops, firing only from EXITING.
		Battle<cBaristaBossBattle>(cBossBattle.eBossBattles.BARISTA, baristaBoss, Rates(1, 1, 1, 1, 1, 1, 1, 1), new[] { 0.15f, 0.35f, 0.65f, 0.85f }.Select((x, i) =>
			Helper<cMiniBaristaBehaviour>("MiniBarista" + i, miniBarista, new[] { x < 0.5f ? -0.1f : 1.1f, 0.7f, x, 0.7f, x, 0.55f, x, 0.45f, x, 0.35f }, b => { b.m_EndAction = End.STOP; b.m_StartFiringPhase = Ph.EXITING; })).ToArray(),
			b => { b.m_MiniBaristasSpawnDelay = 1; b.m_MiniBaristasAngryDelay = 1; b.m_MiniBaristasShootOnShout = 2; b.m_MiniBaristaRushInterval = 3; b.m_WalkOffDelay = 2; b.m_AutoExit = false; });	// walks off after m_WalkOffDelay

		// Bike Messenger: rides between points throwing pizza, flies off when beaten
		var bike = BossObject("BikeMessenger", kEnter + " Dying Flying:1>Dead Dead", "EXITING>Dying FLYING_OFF>Flying", go => Add<cBikeMessenger>(go, m =>
		{
			// The bike and pizza models, plus two debris models, sit under the boss object.
			m.m_Bike = Model(go.transform, "Bike"); m.m_Pizza = Model(go.transform, "Pizza");
			m.m_CircleWeapon = Gun(go.transform, "CircleWeapon", W.CIRCLE_SHOT, Pr.ENEMY_SHOT).GetComponent<cProjectileWeapon>();
			m.m_DirectionalWeapon = Gun(go.transform, "DirectionalWeapon", W.DIRECTIONAL_SHOT, Pr.PIZZA_SLICE).GetComponent<cProjectileWeapon>();
			m.m_HomingWeapon = Gun(go.transform, "HomingWeapon", W.HOMING_SHOT, Pr.ENEMY_SHOT).GetComponent<cProjectileWeapon>();
			m.m_PizzaWeapon = Gun(go.transform, "PizzaWeapon", W.DIRECTIONAL_SHOT, Pr.GIANT_PIZZA).GetComponent<cProjectileWeapon>();
			m.m_Debris = new[] { Model(go.transform, "Debris1"), Model(go.transform, "Debris2") };
		}));
		// the first stretch (from off screen) is long: the battle's entrance is over before the first point is reached
		var bikeBoss = Boss<cBikeMessengerBehaviour>("BikeMessenger", 12, End.LOOP, 1, new[] { -0.4f, 1.0f, 0.5f, 0.8f, 0.2f, 0.7f, 0.8f, 0.7f }, Phases(bike, bike, bike), (b, go) =>
		{
			// Three stop times and speed multipliers, with the speed rising to 1.6, and four shot
			// delays.
			b.m_PhaseStopTimes = new[] { 1.5f, 1.2f, 1f }; b.m_PhaseSpeedMultipliers = new[] { 1f, 1.3f, 1.6f }; b.m_PhaseShotDelays = new[] { 0.8f, 0.6f, 0.5f, 0.5f };
		});
		// Pigeons come only in the last two rate slots, at 4–6 and 3–5. The battle waits 1.2
		// between points.
		Battle<cBikeMessengerBossBattle>(cBossBattle.eBossBattles.BIKE_MESSENGER, bikeBoss, Rates(0, 0, 0, 0, 4, 6, 3, 5),
			new[] { Helper<cBossChildBehaviour>("Bike_Pigeon", pigeon, new[] { 0.5f, 0.8f, 0.5f, 0.4f, 0.5f, -0.1f }) }, b => b.m_TimeBetweenPoints = 1.2f);

		// Roller Derby: skates across throwing glitter bombs and a mirror ball on a chain, calls in the roller girls
		var rollerCtrl = Ctrl(kEnter + " ThrowBall:0.5>Finished Dying:1.5>Dead Dead", "THROW_BALL>ThrowBall EXITING>Dying");
		// First throws if no state is named ThrowBall; the string above contains one. The event
		// names a ThrowBall function on the animator's object, where cRollerDerbyEvents is added.
		rollerCtrl.States.First(s => s.Name == "ThrowBall").Events.Add(new AnimationEvent { functionName = "ThrowBall" });
		var roller = BossObject("RollerDerby", "Finished", "", go =>
		{
			// This replaces the one-state controller that BossObject set up from "Finished".
			go.GetComponent<Animator>().runtimeAnimatorController = rollerCtrl;
			Add<cRollerDerbyEvents>(go);
			// The hand sits at x 0.8, and the mirror ball model is built under it.
			var hand = Obj("Hand", go.transform, 0.8f, 0.5f, 0);
			Add<cRollerDerby>(go, r =>
			{
				r.m_Girl = Model(go.transform, "Girl"); r.m_MirrorBall = Model(hand.transform, "MirrorBall");
				r.m_MirrorBallWeapon = Gun(go.transform, "MirrorBallWeapon", W.DIRECTIONAL_SHOT, Pr.MIRROR_BALL).GetComponent<cProjectileWeapon>();
				r.m_BombWeapon = Gun(go.transform, "BombWeapon", W.HOMING_SHOT, Pr.GLITTER_BOMB).GetComponent<cProjectileWeapon>();
			});
		});
		// skates in, then back and forth between points 2 and 3 (cRollerDerbyBehaviour stops halfway between them by index)
		var rollerBoss = Boss<cRollerDerbyBehaviour>("RollerDerby", 8, End.BOUNCE, 3, new[] { 0.5f, 1.2f, 0.5f, 0.8f, 0.15f, 0.75f, 0.85f, 0.75f }, Phases(roller, roller, roller), (b, go) =>
		{
			// Four bomb delays from 2 down to 1.2, and three stop times of 1.5 each.
			b.m_BombDelay = new[] { 2f, 1.5f, 1.2f, 1.2f }; b.m_StopTimes = new[] { 1.5f, 1.5f, 1.5f }; b.m_MiddleResumeDelay = 1;
		});
		var rollerGirl = Enemy("RollerGirl", 1, Pr.ENEMY_SHOT);
		// Roller girls come only in the fourth rate slot, at 0.8. m_ChildrenInSet is 4, with two
		// path templates.
		Battle<cRollerDerbyBossBattle>(cBossBattle.eBossBattles.ROLLER_DERBY, rollerBoss, Rates(0, 0, 0, 0, 0, 0, 0.8f, 0.8f), new[]
		{
			Helper<cBossChildBehaviour>("RollerGirl_A", rollerGirl, new[] { -0.1f, 0.6f, 0.5f, 0.55f, 1.1f, 0.6f }),
			Helper<cBossChildBehaviour>("RollerGirl_B", rollerGirl, new[] { 1.1f, 0.5f, 0.5f, 0.45f, -0.1f, 0.5f }),
		}, b => b.m_ChildrenInSet = 4);
	}

	// ---- pickups: the weapon crate and the bomb
	static void Pickups()
	{
		var crate = Obj("WeaponPickup");
		Model(crate.transform, "Crate");
		Body(crate, "Untagged", 0, 1, false);
		Add<cWeaponPickup>(crate, p =>
		{
			// The crate is set to a probability of 0.8 and the bomb to 0.2. Both appear over the
			// same time range of 5 to 7.
			p.m_Type = cPickupManager.ePickups.WEAPON; p.m_ObjectRotation = 2; p.m_Probability = 0.8f; p.m_PositionRange = new Vector2(0.45f, 0.8f); p.m_TimeRange = new Vector2(5, 7);
			// SINGLE_SPIT is listed twice among the twelve entries.
			p.m_Weapons = new[] { W.SINGLE_SPIT, W.SINGLE_SPIT, W.FREEZE_RAY, W.LIGHTNING_BOLT, W.SINGLE_MISSILE, W.HOMING_MISSILE, W.PINBALL_ROCKET, W.SPIT_CLONES, W.MISSILE_CLONES, W.LIGHTNING_CLONES, W.BUBBLEGUM_SHIELD, W.COIN_MAGNET };
		});
		Resources.Add("Pickups/WeaponPickup", crate);

		var bomb = Obj("BombPickup");
		// The bomb's own body is size 1.5. The explosion model gets a second body of its own,
		// scaled by m_ExplosionScale from 1 up to 4 and back to 0.
		Body(bomb, "Untagged", 0, 1.5f);
		var blast = Model(bomb.transform, "Explosion");
		Body(blast, "Untagged", 0, 1.5f, false);		// grows with the explosion: what it reaches is told to the pickup (through its body)
		Add<cBombPickup>(bomb, p =>
		{
			p.m_Type = cPickupManager.ePickups.BOMB; p.m_ObjectRotation = 2; p.m_Probability = 0.2f; p.m_Box = Model(bomb.transform, "Box"); p.m_Explosion = blast;
			p.m_ExplosionScale = Curve(0, 1, 0.3f, 4, 0.6f, 0); p.m_PositionRange = new Vector2(0.5f, 0.85f); p.m_TimeRange = new Vector2(5, 7);
		});
		Resources.Add("Pickups/BombPickup", bomb);
	}

	// ---- UI pieces that pages instantiate
	static void UIPieces()
	{
		// A 60 by 60 rect. Its Coin image is the part that cUI_3D_Object scales, while the root
		// follows the position curves.
		ms_UICoin = Rect("UICoin", null, 0, 0, 60, 60);
		var coinImage = Img(ms_UICoin.transform, "Coin", 0, 0, 60, 60);
		Add<cUI_3D_Object>(ms_UICoin, o =>
		{
			o.m_fAnimationTime = 0.6f; o.m_PositionCurve = Curve(0, 0, 1, 1); o.m_ZPositionCurve = Curve(0, 0, 0.5f, -50, 1, 0); o.m_ScaleCurve = Curve(0, 1, 1, 0.6f);
			o.m_DeviationStrength = Curve(0, 0, 0.5f, 30, 1, 0); o.m_DeviationPhaseRange = new Vector2(0, 360); o.m_DeviationFrequencyRange = new Vector2(0.5f, 1.5f); o.m_ObjectToScale = coinImage.transform;
		});
		// Kept in ms_UICoin and also registered as "Prefabs/UI/UICoin".
		Template("UI/UICoin", ms_UICoin);

		// A 900 by 90 row with a banner and three texts at x -380, -100 and 250 for position, name
		// and score.
		ms_LeaderboardEntry = Rect("LeaderboardEntry", null, 0, 0, 900, 90);
		Add<cLeaderboardEntry>(ms_LeaderboardEntry, e =>
		{
			e.m_Banner = Img(ms_LeaderboardEntry.transform, "Banner", 0, 0, 900, 90); e.m_PositionText = Text(ms_LeaderboardEntry.transform, "Position", "", -380);
			e.m_NameText = Text(ms_LeaderboardEntry.transform, "Name", "", -100); e.m_ScoreText = Text(ms_LeaderboardEntry.transform, "Score", "", 250);
		});
		Template("UI/LeaderboardEntry", ms_LeaderboardEntry);
		// Both separators are 900 wide rects with a "Separator" sprite image: 20 high for the
		// leaderboard and 10 for achievements.
		ms_LeaderboardSeparator = Rect("LeaderboardSeparator", null, 0, 0, 900, 20);
		Add<Image>(ms_LeaderboardSeparator, i => i.sprite = Sprite("Separator"));
		Template("UI/LeaderboardSeparator", ms_LeaderboardSeparator);

		// AchievementItem returns a component, so its gameObject is registered as
		// "Prefabs/UI/AchievementItem" and also kept in ms_AchievementItem.
		ms_AchievementItem = Template("UI/AchievementItem", AchievementItem(null, 0, 0).gameObject);
		ms_AchievementSeparator = Rect("AchievementSeparator", null, 0, 0, 900, 10);
		Add<Image>(ms_AchievementSeparator, i => i.sprite = Sprite("Separator"));
		Template("UI/AchievementSeparator", ms_AchievementSeparator);
	}
}
