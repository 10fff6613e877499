/*
 * Runs the barista boss fight through a group of mini baristas. Spawn resets the counters, Update
 * runs timed steps in the ENTERING and EXITING phases, and NextPhase reacts to phase changes; they
 * share m_fBattleTimer, where -1 means no step is pending. In ENTERING the minis all spawn after a
 * delay and later turn angry, and in EXITING the spawned enemies are sent off after another delay.
 * FireMiniBaristas and MoveMiniBaristas make random minis shoot or send one pair running.
 */
using UnityEngine;
using System.Collections.Generic;

public class cBaristaBossBattle : cBossBattle
{
    public float m_MiniBaristasSpawnDelay;
    public float m_MiniBaristasAngryDelay;
    public int m_MiniBaristasShootOnShout;
    public float m_MiniBaristaRushInterval;
    public float m_WalkOffDelay;

    /// <summary>
    /// Set in Spawn; null if the boss behaviour is not a cBaristaBehaviour.
    /// </summary>
    cBaristaBehaviour m_BaristaBehaviour;

    private int m_EnemySpawnIndex;
    /// <summary>
    /// Alternates between 0 and 1 to pick the pair MoveMiniBaristas sends.
    /// </summary>
    private int m_EnemyRush;

    private float m_fBattleTimer;

    private bool m_bCanShout;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Update()
    {
        base.Update();

        switch(m_Phase)
        {
            case ePhases.ENTERING:
                {
                    if(m_fBattleTimer >= 0.0f)
                    {
                        m_fBattleTimer += Time.deltaTime;

                        // E.g. spawn delay 2 and angry delay 3: minis spawn at 2 s, the timer
                        // restarts, and ANGRY fires at 5 s; if no spawn succeeds the count stays 0
                        // and spawning retries.
                        if(m_BehaviourInstances.Count == 0)
                        {
                            if(m_fBattleTimer >= m_MiniBaristasSpawnDelay)
                            {
                                StartSpawning();
                                m_fBattleTimer = 0.0f;
                            }
                        }
                        else if(m_fBattleTimer >= m_MiniBaristasAngryDelay)
                        {
                            TriggerMiniBaristasAnimation("ANGRY");
                            // -1 parks the timer so ANGRY fires once.
                            m_fBattleTimer = -1.0f;
                        }
                    }
                } break;

            case ePhases.EXITING:
                {
                    if (m_fBattleTimer >= 0.0f)
                    {
                        m_fBattleTimer += Time.deltaTime;

                        // NextPhase reset the timer to 0 on entering EXITING, so the exit happens
                        // once after m_WalkOffDelay.
                        if (m_fBattleTimer >= m_WalkOffDelay)
                        {
                            ExitSpawned();
                            m_fBattleTimer = -1.0f;
                        }
                    }
                } break;

        }
    }

    public override void Spawn()
    {
        base.Spawn();

        m_BaristaBehaviour = m_BossBehaviour as cBaristaBehaviour;

        m_fTimer = -1.0f;
        m_fBattleTimer = 0.0f;
        m_EnemySpawnIndex = 0;
        m_EnemyRush = 0;
    }

    public override void StartSpawning()
    {
        // Spawn the entire array
        for (int i = 0; i < m_ChildBehaviourTemplates.Count; ++i)
        {
            cEnemyBehaviour newBehaviour = SpawnBehaviour();

            if (newBehaviour != null)
            {
                m_BehaviourInstances.Add(newBehaviour);
            }
        }
    }

    public override cEnemyBehaviour SpawnBehaviour()
    {
        // Past the last template each call returns null without side effects.
        if (m_EnemySpawnIndex < m_ChildBehaviourTemplates.Count)
        {
            cEnemyBehaviour newInstance = cMasterManager.GetInstance().m_EnemyManager.GetBehaviour<cEnemyBehaviour>(m_ChildBehaviourTemplates[m_EnemySpawnIndex]);

            if (newInstance != null)
            {
                newInstance.Spawn(this);

                m_EnemySpawnIndex++;

                if (m_EnemySpawnIndex == m_ChildBehaviourTemplates.Count)
                {
                    m_fTimer = -1.0f;
                }
                else
                {
                    m_fTimer = 0.0f;
                }
            }

            return newInstance;
        }

        return null;
    }

    public override void NextPhase()
    {
        base.NextPhase();

        // Entering PHASE_1 angers every mini and allows shouting; entering EXITING restarts the
        // battle timer.
        if (m_Phase == ePhases.PHASE_1)
        {
            TriggerMiniBaristasAnimation("ANGRY");
            SetCanShout(true);
        }
        else if(m_Phase == ePhases.EXITING)
        {
            m_fBattleTimer = 0.0f;
        }
    }

    protected override void SetChildSpawnRate(float fSpawnRate)
    {
        base.SetChildSpawnRate(fSpawnRate);
        m_fTimer = -1.0f;
    }

    public bool CanShout()
    {
        return m_bCanShout;
    }

    public void SetCanShout(bool bCanShout)
    {
        m_bCanShout = bCanShout;
        // Clears the boss's invincibility for either value; needs m_BaristaBehaviour from Spawn.
        m_BaristaBehaviour.SetInvincible(false);
    }

    public void FireMiniBaristas()
    {
        List<int> eligibleBaristas = new List<int>();

        for(int i = 0; i < m_BehaviourInstances.Count; ++i)    
        {
            eligibleBaristas.Add(i);
        }

        // Fires up to m_MiniBaristasShootOnShout distinct minis; e.g. with 4 minis and a value of
        // 6, each fires once and the loop ends when the pool empties.
        for(int i = 0; i < m_MiniBaristasShootOnShout; ++i)
        {
            int index = eligibleBaristas[Random.Range(0, eligibleBaristas.Count)];
            cMiniBaristaBehaviour miniBarista = m_BehaviourInstances[index].GetComponent<cMiniBaristaBehaviour>();
            eligibleBaristas.Remove(index);

            if (miniBarista)
            {
                miniBarista.Fire();
            }

            if (eligibleBaristas.Count == 0)
            {
                break;
            }
        }
    }

    public void MoveMiniBaristas()
    {
        // Needs at least four instances: calls alternate between minis 0 and 2 and minis 1 and 3.
        cMiniBaristaBehaviour barista1 = m_BehaviourInstances[m_EnemyRush] as cMiniBaristaBehaviour;
        cMiniBaristaBehaviour barista2 = m_BehaviourInstances[m_EnemyRush + 2] as cMiniBaristaBehaviour;

        barista1.Resume();
        barista1.TriggerAnimation("RUN");

        barista2.Resume();
        barista2.TriggerAnimation("RUN");

        m_EnemyRush++;
        m_EnemyRush %= 2;
    }

    public void TriggerMiniBaristasAnimation(string trigger)
    {
        for (int i = 0; i < m_BehaviourInstances.Count; ++i)
        {
            cMiniBaristaBehaviour barista = m_BehaviourInstances[i].GetComponent<cMiniBaristaBehaviour>();
            if(barista != null)
            {
                barista.TriggerAnimation(trigger);
            }
        }
    }
}
