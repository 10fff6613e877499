/*
 * Drives the bike messenger boss: on each arrival at a point it fires its weapons, then while
 * m_fTimer is negative Update counts m_fStopTimer up to the phase's stop time and calls Resume.
 * OnPhaseChange wires the weapons once through SetupBiker and adjusts them per phase, and
 * OnNextPoint sets the leg's timing, arms a delayed shot and faces the bike. OnWeaponFire ceases
 * each weapon once it has produced its projectile and hides the carried pizza, which LateUpdate
 * shows again after the thrown one deactivates. After the last phase, Update plays the fly-off and
 * then advances the battle.
 */
using UnityEngine;

public class cBikeMessengerBehaviour : cBossBehaviour, IWeaponListener
{

  /// <summary>
  /// Fetched from the current boss object by SetupBiker; Spawn clears it so the next phase change
  /// fetches it again.
  /// </summary>
  cBikeMessenger m_BikeMessenger;
  /// <summary>
  /// Giant pizza in flight, recorded by OnWeaponFire and released by LateUpdate or Finish.
  /// </summary>
  cProjectile m_PizzaProjectile;
  /// <summary>
  /// Counts up during a stop in phases 1 to 3 and counts down after the Dying animations on exit;
  /// it starts at -1 after Spawn.
  /// </summary>
  float m_fStopTimer;
  /// <summary>
  /// Delay before the phase's delayed weapon fires; a negative value means no shot is pending.
  /// </summary>
  float m_fShotTimer;

  /// <summary>
  /// Per-phase tables, each indexed by the phase's integer value minus one.
  /// </summary>
  public float[] m_PhaseStopTimes = new float[3];
  public float[] m_PhaseSpeedMultipliers = new float[3];
  public float[] m_PhaseShotDelays = new float[3];

  public override void Update()
  {
    base.Update();
    if (m_Battle.GetPhase() >= cBossBattle.ePhases.PHASE_1 && m_Battle.GetPhase() <= cBossBattle.ePhases.PHASE_3)
    {
      // A negative m_fTimer marks a stop at a point, since OnNextPoint sets it to -1. With a stop
      // time of 1.5, Resume runs about 1.5 s after arrival.
      if (m_fTimer < 0)
      {
        m_fStopTimer += Time.deltaTime;
        if (m_fStopTimer >= m_PhaseStopTimes[(int)m_Battle.GetPhase() - 1])
        {
          Resume();
        }
      }

      if (m_fShotTimer > 0)
      {
        m_fShotTimer -= Time.deltaTime;
        // Setting -1 on expiry keeps the shot from repeating and lets LateUpdate see that it has
        // gone off. Phase 3 throws the giant pizza; earlier phases fire the directional weapon.
        if (m_fShotTimer <= 0)
        {
          m_fShotTimer = -1;
          if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_3)
          {
            m_BikeMessenger.m_PizzaWeapon.Fire(0);
          }
          else
          {
            m_BikeMessenger.m_DirectionalWeapon.Fire(0);
          }
        }
      }
    }
    else if (m_Battle.GetPhase() <= cBossBattle.ePhases.EXITING)
    {
      // Once Dying has finished, the 2 s set by OnPhaseChange(EXITING) counts down before
      // FLYING_OFF is triggered; float.MaxValue then keeps the trigger from being set again.
      if (AreAnimationsDone("Dying"))
      {

        m_fStopTimer -= Time.deltaTime;
        if (m_fStopTimer <= 0)
        {
          SetTrigger("FLYING_OFF");
          m_fStopTimer = float.MaxValue;
        }
      }
      else if (AreAnimationsDone("Dead"))
      {
        m_Battle.NextPhase();
      }
    }
  }

  void LateUpdate()
  {
    // Restores the carried pizza once the thrown giant pizza has deactivated and no shot is
    // pending, only beyond PHASE_2, where the giant pizza is thrown.
    if (m_fShotTimer < 0 && m_PizzaProjectile != null && m_PizzaProjectile.gameObject.activeInHierarchy == false && m_Battle.GetPhase() > cBossBattle.ePhases.PHASE_2)
    {
      m_PizzaProjectile = null;
      if (m_BikeMessenger.m_Pizza != null)
      {
        m_BikeMessenger.m_Pizza.SetActive(true);
      }
    }
  }

  public override bool Spawn(cEnemyBehaviourSpawner Spawner)
  {
    base.Spawn(Spawner);
    // Clearing the biker makes SetupBiker rewire the weapons for this spawn.
    m_BikeMessenger = null;
    m_fSpeedMultiplier = 1;
    m_fStopTimer = -1;
    m_fShotTimer = -1;
    return true;
  }

  public override void OnPhaseChange(cBossBattle.ePhases Phase)
  {
    base.OnPhaseChange(Phase);
    // Must run before the switch, which uses m_BikeMessenger; it reads m_CurrentBossObject after
    // base.OnPhaseChange.
    SetupBiker();

    switch (Phase)
    {
      case cBossBattle.ePhases.PHASE_1:
        m_fSpeedMultiplier = 1;
        m_fTimer = 0;
        break;

      case cBossBattle.ePhases.PHASE_2:
        break;

      case cBossBattle.ePhases.PHASE_3:
        m_BikeMessenger.m_Pizza.SetActive(true);
        m_BikeMessenger.m_DirectionalWeapon.CeaseFire();
        break;

      case cBossBattle.ePhases.EXITING:
        m_BikeMessenger.ShowDebris(true);
        m_fSpeedMultiplier = 1;
        // Together with m_fStopTimer = 2, this gives Update a two-second wait after the Dying
        // animations before the fly-off.
        m_fTimer = -1;
        m_fStopTimer = 2;
        break;

    }

  }

  protected override void OnNextPoint(int Index)
  {
    // Each leg lasts the battle's m_TimeBetweenPoints; the stop begun here ends through Resume
    // once m_fStopTimer reaches the phase's stop time.
    m_fTravelTime = ((cBikeMessengerBossBattle)m_Battle).m_TimeBetweenPoints;
    m_fTotalTime = m_fTravelTime;
    m_fTimer = -1;
    m_fStopTimer = 0;
    m_fSpeedMultiplier = 1f;
    if (m_Battle.GetPhase() == cBossBattle.ePhases.NONE)
    {
      m_fStopTimer = m_PhaseStopTimes[1];
    }
    else
    {
      if (m_Battle.GetPhase() < cBossBattle.ePhases.EXITING)
      {
        m_fSpeedMultiplier = m_PhaseSpeedMultipliers[(int)m_Battle.GetPhase() - 1];
      }

      m_BikeMessenger.m_CircleWeapon.Fire(0);

      // From phase 2 on, arrival also plays the throw animation and arms the delayed shot; phase 3
      // adds a homing volley.
      if (m_Battle.GetPhase() > cBossBattle.ePhases.PHASE_1)
      {
        Throw();
        m_fShotTimer = m_PhaseShotDelays[(int)m_Battle.GetPhase() - 1];
        if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_3)
        {
          m_BikeMessenger.m_HomingWeapon.Fire(0);
        }
      }
    }

    // Moving right, from lower x to higher, mirrors the bike with an x scale of -1.
    if (m_From.x < m_To.x)
    {
      m_BikeMessenger.m_Bike.transform.localScale = new Vector3(-1, 1, 1);
    }
    else
    {
      m_BikeMessenger.m_Bike.transform.localScale = Vector3.one;
    }

  }

  public override void Finish()
  {
    base.Finish();
    // Stops every volley and kills a giant pizza still in flight.
    m_BikeMessenger.m_CircleWeapon.CeaseFire();
    m_BikeMessenger.m_DirectionalWeapon.CeaseFire();
    m_BikeMessenger.m_HomingWeapon.CeaseFire();

    if (m_PizzaProjectile != null)
    {
      m_PizzaProjectile.Kill();
      m_PizzaProjectile = null;
    }

  }

  public void OnWeaponFire(cProjectile projectile)
  {
    if (projectile.m_Projectile == cWeaponManager.eProjectiles.GIANT_PIZZA)
    {
      m_PizzaProjectile = projectile;
      m_BikeMessenger.m_Pizza.SetActive(false);
      m_BikeMessenger.m_PizzaWeapon.CeaseFire();
    }
    else if (projectile.m_Projectile == cWeaponManager.eProjectiles.PIZZA_SLICE)
    {
      // The sound plays only while the game is in the PLAYING state.
      m_BikeMessenger.m_DirectionalWeapon.CeaseFire();
      m_BikeMessenger.m_HomingWeapon.CeaseFire();

      if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
      {
        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_IN, null, true);
      }
    }
    else
    {
      m_BikeMessenger.m_CircleWeapon.CeaseFire();
    }
  }

  public void OnWeaponExpire(cWeapon weapon)
  {
    
  }

  public void OnWeaponIndicatorTime()
  {
    
  }

  void SetupBiker()
  {
    // Runs once per spawn. Types, listeners and the 0.7 projectile speed override for the circle
    // shot are set only on the first phase change after Spawn.
    if (m_BikeMessenger == null)
    {
      m_BikeMessenger = m_CurrentBossObject.GetComponent<cBikeMessenger>();

      m_BikeMessenger.m_CircleWeapon.SetType(cWeaponManager.eWeapons.CIRCLE_SHOT);
      m_BikeMessenger.m_CircleWeapon.SetListener(this);
      m_BikeMessenger.m_CircleWeapon.SetOverrideProjectileSpeedMultiplier(0.7f);

      m_BikeMessenger.m_DirectionalWeapon.SetType(cWeaponManager.eWeapons.DIRECTIONAL_SHOT);
      m_BikeMessenger.m_DirectionalWeapon.SetListener(this);

      m_BikeMessenger.m_HomingWeapon.SetType(cWeaponManager.eWeapons.HOMING_SHOT);
      m_BikeMessenger.m_HomingWeapon.SetListener(this);

      m_BikeMessenger.m_PizzaWeapon.SetListener(this);

      // The carried pizza and the debris start hidden until phase 3 and EXITING show them.
      m_BikeMessenger.m_Pizza.SetActive(false);
      m_BikeMessenger.ShowDebris(false);

      m_BikeMessenger.m_Bike.transform.localScale = Vector3.one;
    }

  }

  void Throw()
  {
    // Sets THROW on every animator; a null or empty array is skipped.
    if (m_Animators != null && m_Animators.Length > 0)
    {
      for (int i = 0; i < m_Animators.Length; i++)
      {
        m_Animators[i].SetTrigger("THROW");
      }
    }
  }
}
