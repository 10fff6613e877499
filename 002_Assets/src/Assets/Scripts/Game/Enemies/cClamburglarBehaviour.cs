/*
 * Runs a temporary enemy. While the game is in PLAYING it repeatedly makes the player's character
 * controller spawn coins, pulls every coin toward itself as a coin magnet, and keeps a weapon
 * pickup it touches. When killed it drops all the coins and the weapon it holds. Spawn resets the
 * timers, path index and loot, and raises health by the number of times one was defeated this run.
 * The path starts at point 0, then hops randomly between the other points until the life timer
 * runs out and it exits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cClamburglarBehaviour : cSetEnemyBehaviour, ICoinMagnet
{
	public override void Update()
	{
		base.Update();
		// Every timer pauses while dead, exiting or outside PLAYING, so the lifetime counts only
		// active play.
		if (this.IsDead() || this.m_bExiting || cMasterManager.GetInstance().m_GameManager.GetState() != cGameManager.eState.PLAYING)
		{
			return;
		}
		if (this.m_fStealTimer > 0f)
		{
			this.m_fStealTimer -= Time.deltaTime;
			// When the steal timer expires it grabs coins and restarts. The next fidget lands
			// 30–70% into the new wait, so it falls between grabs. For example, a delay of 10 puts
			// the fidget 3–7 seconds later.
			if (this.m_fStealTimer <= 0f)
			{
				base.m_Death.GetAnimator().SetTrigger("Grab");
				cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.SpawnCoins(this.m_StealPlayerCurrencyAmount);
				this.m_fStealTimer = this.m_StealPlayerCurrencyDelay;
				this.m_fFidgetTimer = UnityEngine.Random.Range(this.m_fStealTimer * 0.3f, this.m_fStealTimer * 0.7f);
			}
		}
		if (this.m_fFidgetTimer > 0f)
		{
			this.m_fFidgetTimer -= Time.deltaTime;
			if (this.m_fFidgetTimer <= 0f)
			{
				string[] fidgetTriggers = new string[]
				{
					"Laugh",
					"Shrug",
					"Sneak"
				};
				// The int overload of Random.Range excludes its max, giving 0–2. Only index 0,
				// Laugh, also plays a sound.
				int fidgetIndex = UnityEngine.Random.Range(0, fidgetTriggers.Length);
				if (fidgetIndex == 0)
				{
					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BURGLAR_LAUGH, null, true, -1, 1f);
				}
				base.m_Death.GetAnimator().SetTrigger(fidgetTriggers[fidgetIndex]);
			}
		}
		this.m_fLifeTimer -= Time.deltaTime;
		// Update returns early once m_bExiting is set, so this reaches Exit once.
		if (this.m_fLifeTimer <= 0f)
		{
			this.Exit();
		}
	}

	public override bool Spawn(cEnemyBehaviourSpawner Spawner)
	{
		if (base.Spawn(Spawner))
		{
			this.m_ItemPopup = base.m_Enemy.GetComponent<cClamburglarItemPopup>();
			this.m_ItemPopup.HidePopup();
			// Leg 0 runs from point 0 to point 1. IncrementPoint then picks only from indices 1
			// and up, so point 0 is never revisited.
			this.m_NextPointIndex = 1;
			this.m_fStealTimer = this.m_StealPlayerCurrencyDelay;
			this.m_fFidgetTimer = UnityEngine.Random.Range(this.m_fStealTimer * 0.3f, this.m_fStealTimer * 0.7f);
			this.m_fLifeTimer = this.m_Lifetime;
			int timesDefeated = cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsInt(cSaveDataComponent_Player.eStats.CLAMBURGLAR_DEFEATED, cSaveDataComponent_Player.eStatType.RUN_STAT);
			// The extra health grows linearly with defeats: 5 extra per spawn after 2 defeats adds
			// 10.
			this.m_Health += cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarExtraHealthPerSpawn * timesDefeated;
			// Loot starts at the base reward plus SINGLE_SPIT. Since SINGLE_SPIT is not NONE, a
			// kill drops a weapon even if nothing was collected.
			this.m_CoinsCollected = this.m_CoinReward;
			this.m_PickupCollected = cWeaponManager.eWeapons.SINGLE_SPIT;
			// A weapon pickup is spawned only when no pickup is already active.
			if (!cMasterManager.GetInstance().m_PickupManager.IsPickupActive())
			{
				cMasterManager.GetInstance().m_PickupManager.SpawnParticularPickup(cPickupManager.ePickups.WEAPON);
			}
			cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_BURGLAR);
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BURGLAR_BOUNCE, null, true, -1, 1f);
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.CLAMBURGLAR_APPEARED, 1);
			return true;
		}
		return false;
	}

	public override bool Kill()
	{
		if (base.Kill())
		{
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BURGLAR_DEFEATED, null, true, -1, 1f);
			cCurrencyObject.Spaff(base.transform.position, this.m_CoinsCollected, this.m_CoinSpaffDelay, this.m_CoinMoveDelay, true);
			if (this.m_PickupCollected != cWeaponManager.eWeapons.NONE)
			{
				// The weapon is delayed by coins × spaff delay, so it follows the coin stream. For
				// example, 12 coins at 0.05 gives 0.6 seconds.
				cMasterManager.GetInstance().m_PickupManager.SpaffWeaponPickup(base.transform.position, this.m_PickupCollected, (float)this.m_CoinsCollected * this.m_CoinSpaffDelay);
			}
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.CLAMBURGLAR_DEFEATED, 1);
			return true;
		}
		return false;
	}

	public override void Finish()
	{
		base.Finish();
		cMasterManager.GetInstance().m_EnemyManager.OnClamburglarFinished(this);
	}

	protected override void IncrementPoint()
	{
		this.m_PointIndex = this.m_NextPointIndex;
		List<int> candidateIndices = new List<int>();
		// Candidates are every index from 1 up except the new current one. This needs at least
		// three points, or the list stays empty.
		for (int i = 1; i < this.m_Points.Count; i++)
		{
			if (i != this.m_PointIndex)
			{
				candidateIndices.Add(i);
			}
		}
		this.m_NextPointIndex = candidateIndices[UnityEngine.Random.Range(0, candidateIndices.Count)];
		this.SetupNextPoint();
		this.OnNextPoint(this.m_PointIndex);
	}

	protected override void SetupNextPoint()
	{
		// Leg 0 uses the base setup. Later legs are built here from the random current/next pair.
		if (this.m_PointIndex == 0)
		{
			base.SetupNextPoint();
			return;
		}
		this.m_CurrentPoint = this.m_Points[this.m_PointIndex];
		this.m_NextPoint = this.m_Points[this.m_NextPointIndex];
		this.m_PointToPointDeviation = this.m_CurrentPoint.m_Deviation;
		Vector3 offset = this.m_NextPoint.GetPosition() - this.m_CurrentPoint.GetPosition();
		float fraction = offset.magnitude / this.m_fTotalDistance;
		// Travel time scales with leg length over the total path distance. A leg of 4 out of 20
		// with a travel time of 10 takes 2 seconds.
		this.m_fTravelTime = fraction * this.m_TravelTime;
		this.m_fDelayTime = this.m_CurrentPoint.m_DelayAtEnd;
		this.m_CurrentPoint.Restart();
		this.m_NextPoint.Restart();
		this.m_From = this.m_CurrentPoint.GetPosition();
		this.m_To = this.m_NextPoint.GetPosition();
		this.m_fTotalTime = this.m_fTravelTime + this.m_fDelayTime;
	}

	public override bool ShouldMoveWhenDead()
	{
		return false;
	}

	public override float GetExitSpeed()
	{
		// A maximal speed makes the exit move effectively instant.
		return float.MaxValue;
	}

	public float GetMagnetRadius()
	{
		// An unlimited radius means every coin is drawn to it, whatever the distance.
		return float.MaxValue;
	}

	public float GetMagnetStrength()
	{
		return this.m_MagnetEffectStrength;
	}

	public Vector3 GetMagnetPosition()
	{
		return base.transform.position;
	}

	public bool IsPlayer()
	{
		return false;
	}

	public void CollectCoin(cCurrencyObject currencyObject)
	{
		if (this.IsDead() || this.IsExiting())
		{
			return;
		}
		// Each coin adds one, capped at the currency manager's m_Copies.
		this.m_CoinsCollected = Mathf.Min(this.m_CoinsCollected + 1, cMasterManager.GetInstance().m_CurrencyManager.m_Copies);
		currencyObject.gameObject.SetActive(false);
		this.m_ItemPopup.ShowPopup(cClamburglarItemPopup.eItemPopup.POPUP_CURRENCY);
	}

	public void CollectPickup(cWeaponPickup pickup)
	{
		if (this.IsDead())
		{
			return;
		}
		// A later pickup replaces an earlier one, so only the last is dropped. Primary weapons
		// show the two-star popup.
		this.m_PickupCollected = pickup.GetWeaponType();
		pickup.gameObject.SetActive(false);
		this.m_ItemPopup.ShowPopup(pickup.IsPrimaryWeapon() ? cClamburglarItemPopup.eItemPopup.POPUP_STAR_2 : cClamburglarItemPopup.eItemPopup.POPUP_STAR_1);
	}

	public float m_MagnetEffectStrength;

	/// <summary>
	/// Seconds of active play before Exit is called.
	/// </summary>
	public float m_Lifetime;

	public float m_StealPlayerCurrencyDelay;

	public int m_StealPlayerCurrencyAmount;

	public float m_CoinSpaffDelay;

	/// <summary>
	/// Passed to Spaff as the coin move delay on death.
	/// </summary>
	public float m_CoinMoveDelay = 1f;

	public int m_CoinReward;

	private float m_fStealTimer;

	private float m_fFidgetTimer;

	private int m_NextPointIndex;

	private float m_fLifeTimer;

	private int m_CoinsCollected;

	private cWeaponManager.eWeapons m_PickupCollected;

	private cClamburglarItemPopup m_ItemPopup;
}
