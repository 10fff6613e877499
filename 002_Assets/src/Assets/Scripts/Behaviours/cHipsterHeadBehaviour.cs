/*
 * Runs the hipster head boss's attacks. A fire timer counts up to the phase's interval, then
 * either a laser attack or the moustache projectile starts, with the timer held at -1 until
 * LateUpdate sees the attack end. From m_StartMoustachePhase the two alternate, and from
 * m_StartMouthLaserPhase the mouth laser replaces the eye lasers. OnPhaseChange rebinds to the new
 * head object and drives the beard weapons. After the Dead animations, a dead head replaces the
 * boss until a delay triggers ExitSpawned.
 */
using UnityEngine;

public class cHipsterHeadBehaviour : cBossBehaviour, IWeaponListener
{
  public GameObject m_DeadHeadTemplate;
  public GameObject m_LeftBeardWeapon;
  public GameObject m_RightBeardWeapon;
  public cBossBattle.ePhases m_StartMoustachePhase;
  public cBossBattle.ePhases m_StartMouthLaserPhase;
  public float m_DeadHeadDelay;

  /// <summary>
  /// Hidden copy of m_DeadHeadTemplate, parented to this behaviour and shown after death.
  /// </summary>
  GameObject m_DeadHead;
  cHipsterHead m_HipsterHead;
  /// <summary>
  /// Moustache in flight; LateUpdate waits for it to deactivate before the next attack.
  /// </summary>
  cProjectile m_MoustacheProjectile;
  cWeapon m_LeftBeardWeaponScript;
  cWeapon m_RightBeardWeaponScript;

  /// <summary>
  /// Counts up between attacks and is -1 while an attack runs; after death it times the dead head
  /// delay.
  /// </summary>
  float m_fFireTimer;
  bool m_bFireLaser = true;
  /// <summary>
  /// Records whether the current laser is the eyes or the mouth, so SetLasers sends the matching
  /// off triggers.
  /// </summary>
  bool m_bFiringEyeLasers;
  bool m_bFiringMoustache;
  public float[] m_FireIntervals = new float[3];

  public override void Awake()
  {
    base.Awake();

    if (m_DeadHeadTemplate != null)
    {
      m_DeadHead = Instantiate(m_DeadHeadTemplate);
      // Activating once before hiding lets its components run their activation code even if the
      // template is saved inactive; the false argument keeps its local transform values under this
      // object.
      m_DeadHead.SetActive(true);
      m_DeadHead.SetActive(false);
      m_DeadHead.transform.SetParent(transform, false);
    }

    m_LeftBeardWeaponScript = m_LeftBeardWeapon.GetComponentInChildren<cWeapon>();
    m_RightBeardWeaponScript = m_RightBeardWeapon.GetComponentInChildren<cWeapon>();

    // The beard weapons are wired once; the head's moustache weapon is rebound on each phase
    // change.
    m_LeftBeardWeaponScript.SetListener(this);
    m_RightBeardWeaponScript.SetListener(this);
  }

  public override void Update()
  {
    base.Update();

    if (m_Battle.GetPhase() > cBossBattle.ePhases.NONE && m_Battle.GetPhase() < cBossBattle.ePhases.EXITING)
    {
           
      if (m_fFireTimer >= 0 && m_HipsterHead != null)
      {
        m_fFireTimer += Time.deltaTime;
        if (m_fFireTimer >= m_FireIntervals[(int)m_Battle.GetPhase() - 1])
        {
          m_fFireTimer = -1;


          // Before the moustache phase, every attack is a laser.
          if (m_Battle.GetPhase() < m_StartMoustachePhase)
          {
            m_bFireLaser = true;
          }


          if (m_bFireLaser)
          {
            if (m_Battle.GetPhase() >= m_StartMouthLaserPhase)
            {
              m_bFiringEyeLasers = false;

              m_HipsterHead.m_MouthWeapon.Fire(0);
              m_HipsterHead.m_LeftEyeWeapon.CeaseFire();
              m_HipsterHead.m_RightEyeWeapon.CeaseFire();
            }
            else
            {
              m_bFiringEyeLasers = true;

              m_HipsterHead.m_LeftEyeWeapon.Fire(0);
              m_HipsterHead.m_RightEyeWeapon.Fire(0);
              m_HipsterHead.m_MouthWeapon.CeaseFire();
            }

            SetLasers(true);
          }
          else
          {
            m_HipsterHead.m_MoustacheWeapon.Fire(0);
            m_bFiringMoustache = true;
          }
        }
      }
    }
    else
    {
      // Swaps in the dead head once the Dead animations end; the head reference is dropped so
      // LateUpdate stops touching the hidden boss.
      if (!m_DeadHead.activeInHierarchy && AreAnimationsDone("Dead"))
      {
        m_DeadHead.SetActive(true);
        m_CurrentBossObject.SetActive(false);
        m_HipsterHead = null;
      }

      // m_fFireTimer, zeroed on EXITING, now times m_DeadHeadDelay before ExitSpawned is called.
      if (m_DeadHead.activeInHierarchy && !m_bExiting)
      {
        m_fFireTimer += Time.deltaTime;
        if (m_fFireTimer >= m_DeadHeadDelay)
        {
          m_Battle.ExitSpawned(0);
        }
      }
    }

  }

  void LateUpdate()
  {
    if (m_HipsterHead != null)
    {
      if (m_fFireTimer < 0)
      {
        if (m_bFireLaser)
        {
          // A laser attack ends when all three lasers report not firing. The timer restarts at 0
          // and, from the moustache phase on, the next attack is the moustache.
          if (!m_HipsterHead.m_LeftEyeWeapon.IsFiring() &&
            !m_HipsterHead.m_RightEyeWeapon.IsFiring() &&
            !m_HipsterHead.m_MouthWeapon.IsFiring())
          {
            m_fFireTimer = 0;
            SetLasers(false);

            if (m_Battle.GetPhase() >= m_StartMoustachePhase)
            {
              m_bFireLaser = false;
            }
          }
        }
        else if (m_MoustacheProjectile != null && !m_MoustacheProjectile.gameObject.activeInHierarchy)
        {
          // A moustache attack ends once its projectile is inactive. Setting the timer to the full
          // interval makes Update start the next laser on the very next frame; with an interval of
          // 3, the timer reaches 3 plus deltaTime.
          m_bFiringMoustache = false;
          m_MoustacheProjectile = null;
          m_fFireTimer = m_FireIntervals[(int)m_Battle.GetPhase() - 1];
          m_bFireLaser = true;
        }
      }


      // The moustache object is hidden while its projectile is out and once the battle reaches
      // EXITING.
      if (m_bFiringMoustache == false && m_Battle.GetPhase() < cBossBattle.ePhases.EXITING)
      {
        m_HipsterHead.m_Moustache.SetActive(true);
      }
      else
      {
        m_HipsterHead.m_Moustache.SetActive(false);
      }
    }

  }

  public override bool Spawn(cEnemyBehaviourSpawner Spawner)
  {
    base.Spawn(Spawner);
    m_fFireTimer = 0;
    m_bFireLaser = true;
    m_bFiringEyeLasers = false;
    m_bFiringMoustache = false;
    
    return true;
  }

  public override void OnPhaseChange(cBossBattle.ePhases Phase)
  {
    // Unbinds from the old head first, then after base.OnPhaseChange binds to whatever head
    // m_CurrentBossObject now holds.
    if (m_HipsterHead != null)
    {
      m_HipsterHead.m_MoustacheWeapon.SetListener(null);
      m_HipsterHead = null;
    }

    if (m_DeadHead != null)
    {
      m_DeadHead.SetActive(false);
    }

    base.OnPhaseChange(Phase);

    if (m_CurrentBossObject != null)
    {
      m_HipsterHead = m_CurrentBossObject.GetComponent<cHipsterHead>();

      if (m_HipsterHead != null)
      {
        m_HipsterHead.m_MoustacheWeapon.SetListener(this);
      }
    }

    switch (Phase)
    {
      case cBossBattle.ePhases.PHASE_1:

        m_bFireLaser = true;
        m_fFireTimer = 0;
        m_LeftBeardWeaponScript.Fire(0);
        m_RightBeardWeaponScript.Fire(0.5f);
        break;

      case cBossBattle.ePhases.PHASE_2:
        break;

      case cBossBattle.ePhases.PHASE_3:
       
        m_LeftBeardWeaponScript.MultiplySpawnRate(0.5f);
        m_RightBeardWeaponScript.MultiplySpawnRate(0.5f);
        break;

      case cBossBattle.ePhases.EXITING:
        m_fFireTimer = 0;
        StopFiring();
        break;

    }

  }

  public override void Exit()
  {
    base.Exit();
    StopFiring();
  }


  public void OnWeaponFire(cProjectile projectile)
  {
    if (projectile.m_Projectile == cWeaponManager.eProjectiles.HIPSTER_HEAD_MOUSTACHE)
    {
      // Kept for LateUpdate, which detects the end of the attack when this projectile deactivates;
      // the sound plays only in the PLAYING state.
      m_MoustacheProjectile = projectile;
      m_HipsterHead.m_MoustacheWeapon.CeaseFire();

      if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
      {
        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_IN, null, true);
      }
      
    }
    else
    {
      cChangeDirectionProjectile Projectile = projectile as cChangeDirectionProjectile;

      // In phase 1 the turn angle snaps to -90 or 90, keeping the sign of m_ChangeAngles.x: -30
      // becomes -90, while 0 or 45 becomes 90.
      if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_1)
      {
        if (Projectile.m_ChangeAngles.x < 0)
        {
          Projectile.SetChangeAngle(-90);
        }
        else
        {
          Projectile.SetChangeAngle(90);
        }
      }
    }      
  }

  public void OnWeaponExpire(cWeapon weapon)
  {
    // Do nothing
  }

  public void OnWeaponIndicatorTime()
  {
    // Do nothing
  }

  void SetLasers(bool bOn)
  {
    // Sends animation and effects triggers to every animator for the eye or mouth pair chosen by
    // m_bFiringEyeLasers, which must not change between on and off.
    if (m_Animators != null && m_Animators.Length > 0)
    {
      for (int i = 0; i < m_Animators.Length; ++i)
      {
        if (bOn)
        {
          if (m_bFiringEyeLasers)
          {
            m_Animators[i].SetTrigger("LASER_EYES_ON");
            m_Animators[i].SetTrigger("LASER_EYES_ON_EFFECTS");
          }
          else
          {
            m_Animators[i].SetTrigger("LASER_MOUTH_ON");
            m_Animators[i].SetTrigger("LASER_MOUTH_ON_EFFECTS");
          }
        }
        else
        {
          if (m_bFiringEyeLasers)
          {
            m_Animators[i].SetTrigger("LASER_EYES_OFF");
            m_Animators[i].SetTrigger("LASER_EYES_OFF_EFFECTS");
          }
          else
          {
            m_Animators[i].SetTrigger("LASER_MOUTH_OFF");
            m_Animators[i].SetTrigger("LASER_MOUTH_OFF_EFFECTS");
          }
        }
      }
    }
  }

  void StopFiring()
  {
    if (m_MoustacheProjectile != null)
    {
      m_MoustacheProjectile.Kill();
      m_MoustacheProjectile = null;
    }

    m_LeftBeardWeaponScript.CeaseFire();
    m_RightBeardWeaponScript.CeaseFire();

    // The lasers are skipped once the head reference has been dropped.
    if (m_HipsterHead != null)
    {
      m_HipsterHead.m_LeftEyeWeapon.CeaseFire();
      m_HipsterHead.m_RightEyeWeapon.CeaseFire();
      m_HipsterHead.m_MouthWeapon.CeaseFire();
    }
  }
}
