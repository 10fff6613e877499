/*
 * Spawns and tracks enemies, enemy sets, boss battles and the Clamburglar, drawing every instance
 * from object pools built in Awake from Resources folders. Update runs a spawn timer and either
 * queues the next set while active enemies stay below the difficulty cap, or, once enough score
 * has built up, waits for the field to empty and starts the next boss battle in a shuffled order.
 * Score arrives through OnScoreChange and drives both the boss battle and the Clamburglar
 * counters. Sets, boss battles and the Clamburglar report back through the On… callbacks, which
 * refill m_NextSet, reset timers and counters, and reset pools. Restart must run before play so
 * the boss order, the Clamburglar interval and the timer are initialised.
 */
using UnityEngine;
using System.Collections.Generic;

public class cEnemyManager : MonoBehaviour
{
    /// <summary>
    /// Pooled copies made for each enemy prefab and for each set behaviour prefab; set prefabs use
    /// m_SetCopies, while boss and Clamburglar prefabs always get exactly one copy.
    /// </summary>
    public int   m_EnemyCopies;
    public int   m_SetCopies;

    public string m_BehavioursFolder;
    public string m_SetsFolder;
    public string m_BossBattlesFolder;
    public string m_BossBehavioursFolder;
    public string m_ClamburglarBehavioursFolder;

    public float m_InitialSpawnDelay;
    public float m_PostBossSpawnDelay;

    /// <summary>
    /// Templates for the first set of a game; OnGameStart picks one of them at random, and
    /// GetRandomSet is used only when this list is empty.
    /// </summary>
    public List<GameObject> m_StartSets = new List<GameObject>();

    public bool m_EnableClamburglar = true;

    private List<cEnemyResourceObjectPool> m_EnemyPools     = new List<cEnemyResourceObjectPool>();
    private List<cEnemyResourceObjectPool> m_BehaviourPools = new List<cEnemyResourceObjectPool>();
    private List<cEnemyResourceObjectPool> m_SetPools       = new List<cEnemyResourceObjectPool>();
    private List<cEnemyResourceObjectPool> m_BossBattlePools = new List<cEnemyResourceObjectPool>();
    private List<cEnemyResourceObjectPool> m_BossBehaviourPools = new List<cEnemyResourceObjectPool>();
    private List<cEnemyResourceObjectPool> m_ClamburglarBehaviourPools = new List<cEnemyResourceObjectPool>();

    /// <summary>
    /// Sets that have spawned and not yet reported finishing; GetActiveEnemies sums their active
    /// behaviours to enforce the difficulty cap.
    /// </summary>
    private List<cEnemySet> m_CurrentSets = new List<cEnemySet>();

    /// <summary>
    /// Sets that GetRandomSet-style choices must avoid, each aged by one on every set spawn and
    /// dropped once IsDone reports true.
    /// </summary>
    private List<cEnemySetExclusion> m_SetExclusions = new List<cEnemySetExclusion>();

    /// <summary>
    /// Set queued to spawn next; null means nothing is queued, and Update then spawns nothing until
    /// OnSetSpawned or a boss path fills it.
    /// </summary>
    private cEnemySet       m_NextSet;
    private cBossBattle     m_BossBattle;

    private int             m_ScoreSinceBossBattle;
    /// <summary>
    /// Permutation of boss battle enum values filled by RandomiseBosses; m_NextBossBattleIndex
    /// walks it and wraps at COUNT.
    /// </summary>
    private int[]           m_BossBattleOrder = new int[(int)cBossBattle.eBossBattles.COUNT];
    private int             m_NextBossBattleIndex;

    private cClamburglarBehaviour m_Clamburglar;
    private int             m_ScoreSinceClamburglar;
    /// <summary>
    /// Score needed since the last Clamburglar before another may spawn, before scaling by
    /// m_TweakScoreMul.
    /// </summary>
    private float           m_ClamburglarScoreInterval;

    /// <summary>
    /// Counts down only while positive, and Update spawns only once it is at or below zero, so
    /// Restart's -1 lets spawning begin at once.
    /// </summary>
    private float           m_fSpawnTimer;

    /// <summary>
    /// Multiplier applied to the boss and Clamburglar score intervals, read from the tweakables in
    /// Awake.
    /// </summary>
    private int             m_TweakScoreMul = 1;

    private void Awake()
    {
        // Registers with the master manager first so other managers can reach this one during
        // their own setup.
        cMasterManager.GetInstance().m_EnemyManager = this;
        m_TweakScoreMul = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;

        transform.position = Vector3.zero;

        // The enemy folder comes from the character manager, while every other folder is a field
        // on this component.
        GameObject[] Enemies = Resources.LoadAll<GameObject>(cMasterManager.GetInstance().m_CharacterManager.m_EnemiesFolder);
        GameObject[] Behaviours = Resources.LoadAll<GameObject>(m_BehavioursFolder);
        GameObject[] Sets = Resources.LoadAll<GameObject>(m_SetsFolder);

        GameObject[] BossBehaviours = Resources.LoadAll<GameObject>(m_BossBehavioursFolder);
        GameObject[] BossBattles = Resources.LoadAll<GameObject>(m_BossBattlesFolder);
        GameObject[] ClamburglarBehaviours = Resources.LoadAll<GameObject>(m_ClamburglarBehavioursFolder);

        for (int i = 0; i < Enemies.Length; i++)
        {
            m_EnemyPools.Add(new cEnemyResourceObjectPool(transform, Enemies[i], m_EnemyCopies));
        }

        for (int i = 0; i < Behaviours.Length; i++)
        {
            m_BehaviourPools.Add(new cEnemyResourceObjectPool(transform, Behaviours[i], m_EnemyCopies));
        }

        for (int i = 0; i < Sets.Length; i++)
        {
            m_SetPools.Add(new cEnemyResourceObjectPool(transform, Sets[i], m_SetCopies));
        }

        for (int i = 0; i < BossBehaviours.Length; i++)
        {
            m_BossBehaviourPools.Add(new cEnemyResourceObjectPool(transform, BossBehaviours[i], 1));
        }

        for (int i = 0; i < BossBattles.Length; i++)
        {
            m_BossBattlePools.Add(new cEnemyResourceObjectPool(transform, BossBattles[i], 1));
        }

        for (int i = 0; i < ClamburglarBehaviours.Length; i++)
        {
            m_ClamburglarBehaviourPools.Add(new cEnemyResourceObjectPool(transform, ClamburglarBehaviours[i], 1));
        }
    }

    private void OnDisable()
    {
        transform.position = Vector3.zero;
    }

    private void Update()
    {
        if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING && Time.timeScale > 0)
        {
            if(cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
            {
                return;
            }

            if (cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.IsCelebrating())
            {
                return;
            }

            if (m_fSpawnTimer > 0)
            {
                m_fSpawnTimer -= Time.deltaTime;
            }

            // Nothing new is spawned while a boss battle is running; OnBossBattleFinished clears
            // m_BossBattle and sets a post-boss delay.
            if (m_fSpawnTimer <= 0 && m_BossBattle == null)
            {
                if (ShouldSpawnBossBattle())
                {
                    // The boss waits until every set enemy is gone and no Clamburglar is out, so
                    // the boss may be delayed well past the score threshold.
                    if (GetActiveEnemies() == 0 && m_Clamburglar == null)
                    {
                        for (int i = 0; i < m_CurrentSets.Count; i++)
                        {
                            m_CurrentSets[i].Stop();
                        }
                        m_CurrentSets.Clear();

                        // Only enemy, behaviour and set pools are reset here; the boss and
                        // Clamburglar pools are left alone so the boss battle can still be
                        // fetched.
                        ResetEnemies();

                        m_BossBattle = GetNextBossBattle();
                        if(m_BossBattle != null)
                        {
                            m_NextSet = null;
                            // Exclusions are cleared because set variety restarts after the boss,
                            // and m_NextSet is dropped since OnBossBattleFinished picks a fresh
                            // one.
                            m_SetExclusions.Clear();

                            m_BossBattle.Spawn();

                            // Advances through the shuffled order with wraparound; with COUNT 3
                            // the index goes 0, 1, 2, 0.
                            m_NextBossBattleIndex = (m_NextBossBattleIndex + 1) % (int)cBossBattle.eBossBattles.COUNT;
                        } else
                        {
                            // No boss battle could be fetched, so play falls back to normal sets
                            // and the boss score is zeroed to stop this branch firing every frame.
                            if(m_NextSet == null)
                            {
                                m_NextSet = GetRandomSet();
                            }

                            m_fSpawnTimer = m_NextSet.m_NextSetDelay;

                            m_ScoreSinceBossBattle = 0;
                        }
                    }
                }
                else if (m_NextSet != null && GetActiveEnemies() < cMasterManager.GetInstance().m_DifficultyManager.GetMaxActiveEnemies())
                {
                    m_CurrentSets.Add(m_NextSet);

                    m_NextSet.Spawn();
                    Debug.Log("Spawning Set " + m_NextSet.name);
                    // Cleared after spawning; OnSetSpawned refills m_NextSet and the timer when it
                    // is called.
                    m_NextSet = null;
                }
            }
        }        
    }

    /// <summary>
    /// Spawns a chosen set right away, ignoring the timer, the enemy cap and the boss state;
    /// nothing happens when the pool has no free copy.
    /// </summary>
    public void SpawnParticularSet(GameObject SetTemplate)
    {
        cEnemySet Set = GetSet(SetTemplate);
        if(Set)
        {
            m_CurrentSets.Add(Set);
            Set.Spawn();
        }
    }

    /// <summary>
    /// Stops running sets before the pools are reset, then clears all tracking state for a new run.
    /// </summary>
    public void Restart()
    {
        for (int i = 0; i < m_CurrentSets.Count; i++)
        {
            m_CurrentSets[i].Stop();
        }

        ResetEverything();

        m_CurrentSets.Clear();
        m_SetExclusions.Clear();

        m_NextSet = null;
        m_BossBattle = null;
        m_Clamburglar = null;

        m_ScoreSinceBossBattle = 0;
        m_ScoreSinceClamburglar = 0;

        // The integer Random.Range overload excludes its upper bound, so the +1 makes the y value
        // reachable; an x of 100 and a y of 200 give a value from 100 to 200.
        m_ClamburglarScoreInterval = Random.Range((int)cMasterManager.GetInstance().m_DifficultyManager.m_FirstClamburglarScoreInterval.x, (int)cMasterManager.GetInstance().m_DifficultyManager.m_FirstClamburglarScoreInterval.y + 1);

        RandomiseBosses();
        m_NextBossBattleIndex = 0;

        // Negative so the first Update can spawn without waiting.
        m_fSpawnTimer = -1;       
    }

    /// <summary>
    /// Resets all six pool groups, including boss and Clamburglar pools, unlike ResetEnemies.
    /// </summary>
    private void ResetEverything()
    {
        for (int i = 0; i < m_EnemyPools.Count; i++)
        {
            m_EnemyPools[i].Restart();
        }

        for (int i = 0; i < m_BehaviourPools.Count; i++)
        {
            m_BehaviourPools[i].Restart();
        }

        for (int i = 0; i < m_SetPools.Count; i++)
        {
            m_SetPools[i].Restart();
        }

        for (int i = 0; i < m_BossBattlePools.Count; i++)
        {
            m_BossBattlePools[i].Restart();
        }

        for (int i = 0; i < m_BossBehaviourPools.Count; i++)
        {
            m_BossBehaviourPools[i].Restart();
        }

        for (int i = 0; i < m_ClamburglarBehaviourPools.Count; i++)
        {
            m_ClamburglarBehaviourPools[i].Restart();
        }
    }

    private void ResetEnemies()
    {
        for (int i = 0; i < m_EnemyPools.Count; i++)
        {
            m_EnemyPools[i].Restart();
        }

        for (int i = 0; i < m_BehaviourPools.Count; i++)
        {
            m_BehaviourPools[i].Restart();
        }

        for (int i = 0; i < m_SetPools.Count; i++)
        {
            m_SetPools[i].Restart();
        }
    }

    /// <summary>
    /// Returns the free object from the first pool whose prefab matches, even if that is null;
    /// later pools with the same prefab are not tried.
    /// </summary>
    public GameObject GetEnemy(GameObject EnemyTemplate)
    {
        for (int i = 0; i < m_EnemyPools.Count; i++)
        {
            if (m_EnemyPools[i].GetPrefab() == EnemyTemplate)
            {
                return m_EnemyPools[i].GetFree();
            }
        }
        return null;
    }

    /// <summary>
    /// The nearest candidate and its distance are passed by ref through every pool, so each pool
    /// compares against the best found so far, starting from float.MaxValue; set and boss battle
    /// pools are not searched.
    /// </summary>
    public GameObject FindNearestEnemy(Vector3 referencePoint, bool aheadOnly)
    {
        GameObject TargetEnemy = null;
        float TargetDistance = float.MaxValue;

        for (int i = 0; i < m_EnemyPools.Count; i++)
        {
            m_EnemyPools[i].GetClosestEnemy(referencePoint, aheadOnly, ref TargetEnemy, ref TargetDistance);
        }

        for (int i = 0; i < m_BossBehaviourPools.Count; i++)
        {
            m_BossBehaviourPools[i].GetClosestEnemy(referencePoint, aheadOnly, ref TargetEnemy, ref TargetDistance);
        }

        for (int i = 0; i < m_ClamburglarBehaviourPools.Count; i++)
        {
            m_ClamburglarBehaviourPools[i].GetClosestEnemy(referencePoint, aheadOnly, ref TargetEnemy, ref TargetDistance);
        }

        return TargetEnemy;
    }

    /// <summary>
    /// Unlike GetEnemy, a matching pool with no free copy does not end the search; the loop goes on
    /// to any later pool with the same prefab.
    /// </summary>
    public T GetBehaviour<T>(GameObject BehaviourTemplate) where T : cEnemyBehaviour
    {
        for (int i = 0; i < m_BehaviourPools.Count; i++)
        {
            if (m_BehaviourPools[i].GetPrefab() == BehaviourTemplate)
            {
                GameObject go = m_BehaviourPools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<T>();
                }
            }
        }
        return null;
    }

    public cBossBehaviour GetBossBehaviour(GameObject BossBehaviourTemplate)
    {
        for (int i = 0; i < m_BossBehaviourPools.Count; i++)
        {
            if (m_BossBehaviourPools[i].GetPrefab() == BossBehaviourTemplate)
            {
                GameObject go = m_BossBehaviourPools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<cBossBehaviour>();
                }
            }
        }
        return null;
    }

    public cBossBattle GetBossBattle(GameObject BossBattleTemplate)
    {
        for (int i = 0; i < m_BossBattlePools.Count; i++)
        {
            if (m_BossBattlePools[i].GetPrefab() == BossBattleTemplate)
            {
                GameObject go = m_BossBattlePools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<cBossBattle>();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the m_BossBattle value of each prefab's cBossBattle component rather than on the
    /// prefab itself, so every boss battle prefab must carry that component.
    /// </summary>
    public cBossBattle GetBossBattle(cBossBattle.eBossBattles BossBattle)
    {
        for (int i = 0; i < m_BossBattlePools.Count; i++)
        {
            if (m_BossBattlePools[i].GetPrefab().GetComponent<cBossBattle>().m_BossBattle == BossBattle)
            {
                GameObject go = m_BossBattlePools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<cBossBattle>();
                }
            }
        }
        return null;
    }

    private cBossBattle GetNextBossBattle()
    {
        // Indexes the shuffled order, so Restart must have called RandomiseBosses first or every
        // entry is still 0.
        return GetBossBattle((cBossBattle.eBossBattles)m_BossBattleOrder[m_NextBossBattleIndex]);
    }

    /// <summary>
    /// Gives the boss battle that will come next without taking anything from a pool.
    /// </summary>
    public cBossBattle.eBossBattles GetNextBossBattleIndex()
    {
        return (cBossBattle.eBossBattles)m_BossBattleOrder[m_NextBossBattleIndex];
    }

    public cEnemySet GetSet(GameObject SetTemplate)
    {
        for (int i = 0; i < m_SetPools.Count; i++)
        {
            if (m_SetPools[i].GetPrefab() == SetTemplate)
            {
                GameObject go = m_SetPools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<cEnemySet>();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a list of candidate pools: a pool qualifies if any of its behaviour templates has a
    /// difficulty the difficulty manager allows and the pool yields a free object when checked; the
    /// inner break stops one pool being added twice.
    /// </summary>
    public cEnemySet GetRandomSet()
    {
        List<cResourceObjectPool> sets = new List<cResourceObjectPool>();
        for (int i = 0; i < m_SetPools.Count; i++)
        {
            cEnemySet Set = m_SetPools[i].GetPrefab().GetComponent<cEnemySet>();
            for (int j = 0; j < Set.m_BehaviourTemplates.Count; j++)
            {
                cSetEnemyBehaviour Behaviour = Set.m_BehaviourTemplates[j].GetComponent<cSetEnemyBehaviour>();
                if (cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(Behaviour.m_Difficulty) && m_SetPools[i].GetFree() != null)
                {
                    sets.Add(m_SetPools[i]);
                    break;
                }
            }
        }

        if (sets.Count > 0)
        {
            // Picks uniformly among the qualifying pools, so a set with many allowed behaviours is
            // no likelier than one with a single allowed behaviour.
            GameObject go = sets[Random.Range(0, sets.Count)].GetFree();
            if (go != null)
            {
                return go.GetComponent<cEnemySet>();
            }
        }
        return null;
    }

    public List<cEnemyResourceObjectPool> GetSetPools()
    {
        return m_SetPools;
    }

    /// <summary>
    /// A pool is rejected as soon as it contains any excluded set; with no exclusions every pool is
    /// usable.
    /// </summary>
    public bool CanUseSetPool(cEnemyResourceObjectPool setPool)
    {
        for(int i = 0; i < m_SetExclusions.Count; i++)
        {
            if (setPool.Contains(m_SetExclusions[i].m_Set))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Pools with a null prefab are skipped, and the first set reporting the difficulty ends the
    /// search.
    /// </summary>
    public bool HaveAnySetsGotDifficulty(int Difficulty)
    {
        for (int i = 0; i < m_SetPools.Count; i++)
        {
            GameObject template = m_SetPools[i].GetPrefab();
            if(template != null)
            {
                cEnemySet Set = template.GetComponent<cEnemySet>();
                if(Set.HasDifficulty(Difficulty))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Stores a new instance built from the argument, so aging m_ExcludedFor here changes that
    /// instance rather than the caller's object; null exclusions or ones without a set are ignored.
    /// </summary>
    public void AddSetExclusion(cEnemySetExclusion exclusion)
    {
        if (exclusion != null && exclusion.m_Set != null)
        {
            m_SetExclusions.Add(new cEnemySetExclusion(exclusion));
        }
    }

    private void IncrementSetExclusions()
    {
        // Finished exclusions are collected first and removed after the loop, because removing
        // during the indexed loop would shift later entries and skip one.
        List<cEnemySetExclusion> ExclusionsToRemove = new List<cEnemySetExclusion>();
        for (int i = 0; i < m_SetExclusions.Count; i++)
        {
            m_SetExclusions[i].m_ExcludedFor++;

            if (m_SetExclusions[i].IsDone())
            {
                ExclusionsToRemove.Add(m_SetExclusions[i]);
            }
        }

        for (int i = 0; i < ExclusionsToRemove.Count; i++)
        {
            m_SetExclusions.Remove(ExclusionsToRemove[i]);
        }
    }

    public cClamburglarBehaviour GetClamburlgar(GameObject ClamburglarTemplate)
    {   
        for (int i = 0; i < m_ClamburglarBehaviourPools.Count; i++)
        {
            if (m_ClamburglarBehaviourPools[i].GetPrefab() == ClamburglarTemplate)
            {
                GameObject go = m_ClamburglarBehaviourPools[i].GetFree();
                if (go != null)
                {
                    return go.GetComponent<cClamburglarBehaviour>();
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same filter-then-pick approach as GetRandomSet, but a prefab lacking the
    /// cClamburglarBehaviour component is skipped rather than used.
    /// </summary>
    public cClamburglarBehaviour GetRandomClamburglar()
    {
        List<cResourceObjectPool> ClamburglarPools = new List<cResourceObjectPool>();
        for (int i = 0; i < m_ClamburglarBehaviourPools.Count; i++)
        {
            cClamburglarBehaviour Clamburglar = m_ClamburglarBehaviourPools[i].GetPrefab().GetComponent<cClamburglarBehaviour>();
            if (Clamburglar != null && cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(Clamburglar.m_Difficulty) && m_ClamburglarBehaviourPools[i].GetFree() != null)
            {
                ClamburglarPools.Add(m_ClamburglarBehaviourPools[i]);
            }
        }

        if (ClamburglarPools.Count > 0)
        {
            GameObject go = ClamburglarPools[Random.Range(0, ClamburglarPools.Count)].GetFree();
            if (go != null)
            {
                return go.GetComponent<cClamburglarBehaviour>();
            }
        }
        return null;
    }

    /// <summary>
    /// While a boss battle runs this does nothing, so exclusions do not age and the timer is not
    /// reset.
    /// </summary>
    public void OnSetSpawned(cEnemySet enemySet)
    {
        if(m_BossBattle == null)
        {
            // Exclusion lifetimes are counted in set spawns, so this must happen before the next
            // set is chosen.
            IncrementSetExclusions();

            m_fSpawnTimer = enemySet.m_NextSetDelay;

            // if we didnt get a next set from last set spawning, get one now
            if (m_NextSet == null)
            {
                m_NextSet = enemySet.GetNextSet(true);
                if(m_NextSet == null)
                {
                    Debug.Log("SetExclusions Cleared!!!!!!!!!!");

                    m_SetExclusions.Clear();
                    // If every follow-up set is blocked, all exclusions are dropped and a second
                    // query with false is made.
                    m_NextSet = enemySet.GetNextSet(false);
                }
            }
        }
    }

    public void OnSetBehaviourSpawned(cEnemyBehaviour behaviour)
    {
        // Works out how many spawned enemies must exit to leave room for one more under the cap;
        // with 8 active and a cap of 8 this is 8 - 8 + 1 = 1.
        int NumToRemove = GetActiveEnemies() - cMasterManager.GetInstance().m_DifficultyManager.GetMaxActiveEnemies() + 1;

        for (int i = 0; i < m_CurrentSets.Count; i++)
        {
            if(NumToRemove > 0)
            {
                // Each set reports how many it made exit, and sets are asked in list order until
                // the count reaches zero.
                NumToRemove -= m_CurrentSets[i].ExitSpawned(NumToRemove);
            } else
            {
                break;
            }
        }
    }

    public void OnSetFinished(cEnemySet enemySet)
    {
        m_CurrentSets.Remove(enemySet);
    }

    /// <summary>
    /// The order matters: the difficulty rises before the pools reset and GetRandomSet runs, so the
    /// next set is filtered by the new difficulty and drawn from freshly reset pools.
    /// </summary>
    public void OnBossBattleFinished(cBossBattle battle)
    {
        m_BossBattle = null;

        m_ScoreSinceBossBattle = 0;
        m_fSpawnTimer = m_PostBossSpawnDelay;

        cMasterManager.GetInstance().m_DifficultyManager.IncrementDifficulty();

        ResetEverything();

        m_NextSet = GetRandomSet();
    }

    /// <summary>
    /// Callbacks from any Clamburglar other than the current one are ignored; the float
    /// Random.Range overload includes both x and y.
    /// </summary>
    public void OnClamburglarFinished(cClamburglarBehaviour clambuglar)
    {
        if (m_Clamburglar == clambuglar)
        {
            m_Clamburglar = null;
            m_ScoreSinceClamburglar = 0;
            m_ClamburglarScoreInterval = Random.Range(cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarScoreInterval.x, cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarScoreInterval.y);
        }
    }

    public void OnGameStart()
    {
        m_NextSet = null;

        if(m_NextSet == null)
        {
            if (m_StartSets.Count > 0)
            {
                List<cEnemySet> sets = new List<cEnemySet>();

                for (int i = 0; i < m_StartSets.Count; i++)
                {
                    cEnemySet enemySet = GetSet(m_StartSets[i]);
                    if(enemySet != null)
                    {
                        sets.Add(enemySet);
                    }
                }

               // Chooses uniformly among the start sets that had a free pooled copy.
               m_NextSet = sets[Random.Range(0, sets.Count)];
            }
            else
            {
                m_NextSet = GetRandomSet();
            }
        }

        if (m_Clamburglar != null)
        {
            m_Clamburglar.Spawn(null);
        }

        // The first set waits for m_InitialSpawnDelay rather than spawning at once.
        m_fSpawnTimer = m_InitialSpawnDelay;
    }

    public void OnDying()
    {
    }

    public void OnDead()
    {
        // Spawned enemies are asked to exit and the tracking list is cleared, which drops
        // GetActiveEnemies to zero; the Clamburglar score counter is kept.
        for(int i = 0; i < m_CurrentSets.Count; i++)
        {
            m_CurrentSets[i].ExitSpawned(0);
        }
        m_CurrentSets.Clear();

        if (m_Clamburglar != null)
        {
            m_Clamburglar.Exit();
            m_Clamburglar = null;
        }
    }

    public void OnContinueGame()
    {
        if (m_BossBattle != null)
        {
        }
    }

    /// <summary>
    /// Unlike OnDead, the sets stay in m_CurrentSets and keep running.
    /// </summary>
    public void KillAllSpawned()
    {
        for(int i = 0; i < m_CurrentSets.Count; i++)
        {
            m_CurrentSets[i].KillSpawned(0);
        }
    }

    public cBossBattle GetCurrentBossBattle()
    {
        return m_BossBattle;
    }

    public cClamburglarBehaviour GetCurrentClamburglar()
    {
        return m_Clamburglar;
    }

    /// <summary>
    /// Compares against the scaled interval; with an interval of 1000 and a multiplier of 2, the
    /// boss is due once 2000 score has built up.
    /// </summary>
    public bool ShouldSpawnBossBattle()
    {
        return m_ScoreSinceBossBattle >= cMasterManager.GetInstance().m_DifficultyManager.m_BossScoreInterval * m_TweakScoreMul;
    }

    public float GetPercentageToBossBattle()
    {
        return (float)m_ScoreSinceBossBattle / (float)(cMasterManager.GetInstance().m_DifficultyManager.m_BossScoreInterval * m_TweakScoreMul);
    }

    public int GetScoreToBossBattle()
    {
        return (cMasterManager.GetInstance().m_DifficultyManager.m_BossScoreInterval * m_TweakScoreMul) - m_ScoreSinceBossBattle;
    }

    /// <summary>
    /// Every condition must hold: the feature is on, no boss is active, enough score has passed,
    /// and the boss is neither too close in raw score nor in fraction; with an interval of 1000 and
    /// 700 scored, there are 300 points left and 1 - 0.7 = 0.3 remaining.
    /// </summary>
    public bool ShouldSpawnClamburglar()
    {
        if(m_EnableClamburglar && 
            m_BossBattle == null && 
            m_ScoreSinceClamburglar >= m_ClamburglarScoreInterval * m_TweakScoreMul &&
            GetScoreToBossBattle() > cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarDontSpawnBossScore &&
            1 - GetPercentageToBossBattle() > cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarDontSpawnBossPercentage)
        {
            return true;
        }
        return false;
    }

    public int GetActiveEnemies()
    {
        int Active = 0;
        for (int i = 0; i < m_CurrentSets.Count; i++)
        {
            Active += m_CurrentSets[i].GetActiveBehaviours();
        }
        return Active;
    }

    /// <summary>
    /// Boss score builds only outside boss battles, so points scored against a boss do not count
    /// toward the next one.
    /// </summary>
    public void OnScoreChange(int ScoreChange)
    {
        if (m_BossBattle == null)
        {
            m_ScoreSinceBossBattle += ScoreChange;
        }

        if (m_EnableClamburglar)
        {
            if (m_Clamburglar)
            {
                // Near an upcoming boss the active Clamburglar is told to exit; this repeats on
                // each score change until OnClamburglarFinished clears it.
                if(GetScoreToBossBattle() <= cMasterManager.GetInstance().m_DifficultyManager.m_ClamburglarExitBossScore)
                {
                    m_Clamburglar.Exit();
                }
            }
            else
            {
                // Clamburglar score builds only while none is active, so the interval is measured
                // from when the last one finished.
                m_ScoreSinceClamburglar += ScoreChange;
                if (ShouldSpawnClamburglar())
                {
                    m_Clamburglar = GetRandomClamburglar();
                    if (m_Clamburglar != null)
                    {
                        m_Clamburglar.Spawn(null);
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Reports busy while a boss battle is at or before ENTERING or at or after EXITING; between
    /// those phases, and when no battle exists, it reports false.
    /// </summary>
    public bool IsBossBusy()
    {
        if (m_BossBattle != null)
        {
            if (m_BossBattle.GetPhase() > cBossBattle.ePhases.ENTERING && m_BossBattle.GetPhase() < cBossBattle.ePhases.EXITING)
                return false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Draws without replacement, so each boss appears exactly once; with COUNT 3, drawing 2 leaves
    /// {0,1}, then drawing 0 leaves {1}, giving the order 2, 0, 1.
    /// </summary>
    private void RandomiseBosses()
    {
        List<int> bosses = new List<int>();
        for(int i = 0; i < (int)cBossBattle.eBossBattles.COUNT; i++)
        {
            bosses.Add(i);
        }

        for (int i = 0; i < (int)cBossBattle.eBossBattles.COUNT; i++)
        {
            m_BossBattleOrder[i] = bosses[Random.Range(0, bosses.Count)];
            // Remove deletes by value, which works because each index is added only once.
            bosses.Remove(m_BossBattleOrder[i]);
        }
    }
}
