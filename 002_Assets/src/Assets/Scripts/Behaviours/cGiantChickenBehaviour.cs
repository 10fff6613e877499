/*
 * Runs a boss that lays a giant egg and fires a weapon across configured battle phases. Awake
 * creates the egg as a child, and Spawn sets the weapon type. OnPhaseChange starts or stops
 * firing, arms the phase-3 egg sequence or tears things down on EXITING. Update then drives that
 * sequence: it waits a delay, lays the egg, and polls until the egg reports laid. Only then is
 * invincibility lifted and the battle's spawning started.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGiantChickenBehaviour : cBossBehaviour
{
  public GameObject m_GiantEggTemplate;
  public GameObject m_Weapon;
  public cWeaponManager.eWeapons m_WeaponType;
  public cBossBattle.ePhases m_StartEggsPhase;
  public cBossBattle.ePhases m_StopEggsPhase;
  public float m_GiantEggDelayTime;
  public float m_GiantEggLayTime;

  GameObject m_GiantEgg;
  cGiantEgg m_GiantEggScript;
  cWeapon m_WeaponScript;
  /// <summary>
  /// Counts up from zero toward m_GiantEggDelayTime; -1 means Lay has been called and Update is now
  /// polling IsLaid.
  /// </summary>
  float m_fEggTimer;
  bool m_bGiantEggLaid;

  public override void Awake()
  {
    base.Awake();
    m_GiantEgg = Instantiate(m_GiantEggTemplate);
    m_GiantEgg.SetActive(true);
    m_GiantEgg.transform.SetParent(transform, false);
    m_WeaponScript = m_Weapon.GetComponentInChildren<cWeapon>();
    m_GiantEggScript = m_GiantEgg.GetComponentInChildren<cGiantEgg>();
  }

  public override void Update()
  {
    base.Update();
    switch (m_Battle.GetPhase())
    {
      case cBossBattle.ePhases.PHASE_3:
        if (!m_bGiantEggLaid)
        {
          if (m_fEggTimer >= 0)
          {
            m_fEggTimer += Time.deltaTime;
            if (m_fEggTimer >= m_GiantEggDelayTime)
            {
              m_GiantEggScript.Lay(m_GiantEggLayTime);
              // Switching to -1 sends later frames into the polling branch, so Lay is called only
              // once per phase 3.
              m_fEggTimer = -1;
            }

          }
          else
          {
            m_bGiantEggLaid = m_GiantEggScript.IsLaid();
            if (m_bGiantEggLaid)
            {
              // This lifts the invincibility that PHASE_3 set in OnPhaseChange.
              m_bInvincible = false;
              m_Battle.StartSpawning();
            }
          }
        }
        break;

      case cBossBattle.ePhases.EXITING:
        if (AreAnimationsDone("Finished"))
        {
          Finish();
        }
        break;
    }
  }

  public override bool Spawn(cEnemyBehaviourSpawner Spawner)
  {
    base.Spawn(Spawner);
    m_WeaponScript.SetType(m_WeaponType);
    return true;
  }

  public override void OnPhaseChange(cBossBattle.ePhases Phase)
  {
    base.OnPhaseChange(Phase);
    if (Phase == m_StartEggsPhase)
    {
      m_WeaponScript.Fire(0);
    }
    // If the start and stop phases are equal, both checks run in order, so Fire is immediately
    // followed by CeaseFire.
    if (Phase == m_StopEggsPhase)
    {
      m_WeaponScript.CeaseFire();
    }
    switch (Phase)
    {
      case cBossBattle.ePhases.PHASE_1:
        break;

      case cBossBattle.ePhases.PHASE_2:
        break;

      case cBossBattle.ePhases.PHASE_3:
        m_fEggTimer = 0;
        m_bInvincible = true;
        m_bGiantEggLaid = false;
        break;

      case cBossBattle.ePhases.EXITING:
        m_GiantEggScript.Destroy();
        m_WeaponScript.CeaseFire();
        break;
    }
  }

  public override void Exit()
  {
    // Base Exit is skipped when the battle is already EXITING, but firing is still stopped.
    if (m_Battle.GetPhase() != cBossBattle.ePhases.EXITING)
    {
      base.Exit();
    }
    m_WeaponScript.CeaseFire();
  }

  public cGiantEgg GetGiantEgg()
  {
    return m_GiantEggScript;
  }

  public override System.Collections.Generic.List<GameObject> GetBossObjectTemplates()
  {
    List<GameObject> BossObjectTemplates = base.GetBossObjectTemplates();
    // Appends the egg template to the list the base returns.
    BossObjectTemplates.Add(m_GiantEggTemplate);
    return BossObjectTemplates;
  }

}
