/*
 * Varies the giant chicken's child spawns by phase. NextPhase caches the spawn delay and stops
 * spawning at phase 3. SpawnBehaviour picks the template, and GetChildSpawnPosition places phase 3
 * children at the giant egg, flattened to y = 0.
 */
using UnityEngine;

public class cGiantChickenBossBattle : cBossBattle
{
  float m_fSpawnRate;

  protected override Vector3 GetChildSpawnPosition()
  {
    if (m_Phase == ePhases.PHASE_3)
    {
      cGiantChickenBehaviour chickenBehaviour = (cGiantChickenBehaviour)m_BossBehaviour;
      Vector3 Position = chickenBehaviour.GetGiantEgg().transform.position;
      Position.y = 0;
      return Position;
    }

    return base.GetChildSpawnPosition();
  }

  public override void NextPhase()
  {
    base.NextPhase();

    if (m_Phase == ePhases.PHASE_3)
    {
      StopSpawning();
    }

    // Cached so phase 2 can restore the delay after zeroing it.
    m_fSpawnRate = m_fEnemySpawnDelay;
  }

  public override cEnemyBehaviour SpawnBehaviour()
  {
    // Random.Range with ints excludes the upper bound, so by default the last two templates are
    // skipped; with four templates only 0 or 1 is picked.
    int Index = UnityEngine.Random.Range(0, m_ChildBehaviourTemplates.Count - 2);
    if (m_Phase == ePhases.PHASE_2)
    {
      // Phase 2 alternates. A positive delay is zeroed and template 1 spawns; on the next call the
      // zero delay is restored from m_fSpawnRate and template 2 spawns.
      if (m_fEnemySpawnDelay > 0)
      {
        m_fEnemySpawnDelay = 0;
        Index = 1;
      }
      else
      {
        m_fEnemySpawnDelay = m_fSpawnRate;
        Index = 2;
      }
    }
    else if (m_Phase == ePhases.PHASE_3)
    {
      Index = UnityEngine.Random.Range(0, m_ChildBehaviourTemplates.Count);
    }

    cEnemyBehaviour Behaviour = cMasterManager.GetInstance().m_EnemyManager.GetBehaviour<cEnemyBehaviour>(m_ChildBehaviourTemplates[Index]);
    if (Behaviour != null)
    {
      Behaviour.Spawn(this, GetChildSpawnPosition());
    }
    m_fTimer = 0;

    return Behaviour;
  }

}
