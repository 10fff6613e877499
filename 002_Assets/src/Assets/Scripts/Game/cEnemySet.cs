using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns up to m_Spawns behaviours from m_BehaviourTemplates, using only templates whose
/// difficulty is allowed. It calls OnSetSpawned when spawning stops for any reason, and
/// OnSetFinished once the last spawned enemy is gone.
/// </summary>
[System.Serializable]
public class cEnemySet : cEnemyBehaviourSpawner
{
    /// <summary>
    /// Time until the first enemy spawns
    /// </summary>
    public float m_SpawnDelay;

    /// <summary>
    /// How many of these enemies we are going to spawn
    /// </summary>
    public int m_Spawns = 1;

    /// <summary>
    /// How long to wait after the last enemy spawns until changing to the next set to spawn
    /// </summary>
    public float m_NextSetDelay = 1.0f;

    /// <summary>
    /// The list of sets that cannot spawn as a result of this set spawned
    /// </summary>
    public List<cEnemySetExclusion> m_NextSetExclusions = new List<cEnemySetExclusion>();

    public eSpawnType m_SpawnType;

    /// <summary>
    /// For RANDOM_EXCLUSIVE this holds every index used since the last Spawn. For SEQUENTIAL it
    /// holds only the last index used.
    /// </summary>
    private List<int> m_SpawnIndicies = new List<int>();

    /// <summary>
    /// How many ships have we spawned so far?
    /// </summary>
    private int m_Spawned;

    public enum eSpawnType
    {
        RANDOM_EXCLUSIVE,
        RANDOM,
        SEQUENTIAL
    }

    

    /// <summary>
    /// Basic setup
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Copied once at Awake, so later edits to m_SpawnDelay do not change the base delay.
        m_fEnemySpawnDelay = m_SpawnDelay;
    }



    /// <summary>
    /// Update is called once every frame
    /// </summary>
    public override void Update()
    {   
        // only update if we are not at the maximum allowed onscreen enemies limit
        if (cMasterManager.GetInstance().m_EnemyManager.GetActiveEnemies() < cMasterManager.GetInstance().m_DifficultyManager.GetMaxActiveEnemies())
        {
            // let the base do it's jibberjabber
            base.Update();
        }
    }



    /// <summary>
    /// Spawns the object at this spawn_ner
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
        // Reset on every activation so a pooled set starts its count and index history from
        // scratch.
        m_Spawned = 0;
        m_SpawnIndicies.Clear();
    }



    /// <summary>
    /// A timer of 0 starts the countdown and -1 marks spawning as stopped. OnEnemyFinished relies
    /// on the negative value. A set with m_Spawns of 0 or less never starts.
    /// </summary>
    public override void StartSpawning()
    {
        if (m_Spawned < m_Spawns)
        {
            m_fTimer = 0;
        }
        else
        {
            m_fTimer = -1;
        }
    }



    /// <summary>
    /// Spawn a behaviour
    /// </summary>
    /// <returns> A spawned behaviour </returns>
    public override cEnemyBehaviour SpawnBehaviour()
    {
        int iIndex = 0;
        switch (m_SpawnType)
        {
            // pick a new random until we have an exclusive one
            case eSpawnType.RANDOM_EXCLUSIVE:
                // Candidates must have an allowed difficulty and must not have been used yet. With
                // 3 eligible templates and m_Spawns of 5, three enemies spawn and the set then
                // ends early here.
                List<int> oIndicies = new List<int>();
                for (int i = 0; i < m_BehaviourTemplates.Count; ++i)
                {
                    cSetEnemyBehaviour oEnemyBehaviour = m_BehaviourTemplates[i].GetComponent<cSetEnemyBehaviour>();
                    if (cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(oEnemyBehaviour.m_Difficulty))
                    {
                        if (m_SpawnIndicies.Contains(i) == false)
                        {
                            oIndicies.Add(i);
                        }
                    }
                }
                if (oIndicies.Count > 0)
                {
                    // The integer Random.Range excludes its maximum, so this picks from 0 to
                    // Count-1.
                    iIndex = oIndicies[Random.Range(0, oIndicies.Count)];

                    m_SpawnIndicies.Add(iIndex);
                }
                else
                {
                    // no behaviours left to spawn, cut us short!
                    m_fTimer = -1;
                    cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
                    return null;
                }
                break;

            // pick a random index, whatever we get, we get
            case eSpawnType.RANDOM:
                List<int> oSpawnable = new List<int>();
                for (int i = 0; i < m_BehaviourTemplates.Count; ++i)
                {
                    cSetEnemyBehaviour oEnemyBehaviour = m_BehaviourTemplates[i].GetComponent<cSetEnemyBehaviour>();
                    if (cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(oEnemyBehaviour.m_Difficulty))
                    {
                        oSpawnable.Add(i);
                    }
                }
                if (oSpawnable.Count > 0)
                {
                    iIndex = oSpawnable[Random.Range(0, oSpawnable.Count)];
                }
                else
                {
                    // no behaviours left to spawn, cut us short!
                    m_fTimer = -1;
                    cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
                    return null;
                }
                break;

            // get the next index from the previous one
            case eSpawnType.SEQUENTIAL:
                // The first spawn starts at index 0, and later ones start at the previous index +
                // 1 and wrap. With 4 templates and a previous index of 3, the next start is 0. At
                // least one template is required, because index 0 is read unconditionally.
                if (m_SpawnIndicies.Count > 0)
                {
                    iIndex = m_SpawnIndicies[0] + 1;
                    if (iIndex >= m_BehaviourTemplates.Count)
                    {
                        iIndex = 0;
                    }
                }

                cSetEnemyBehaviour oCurrentEnemyBehaviour = m_BehaviourTemplates[iIndex].GetComponent<cSetEnemyBehaviour>();
                int iStart = iIndex;
                // Steps forward past templates whose difficulty is not allowed. Arriving back at
                // iStart means no template is usable.
                while (cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(oCurrentEnemyBehaviour.m_Difficulty) == false)
                {
                    ++iIndex;
                    if (iIndex >= m_BehaviourTemplates.Count)
                    {
                        iIndex = 0;
                    }
                    oCurrentEnemyBehaviour = m_BehaviourTemplates[iIndex].GetComponent<cSetEnemyBehaviour>();

                    if (iIndex == iStart)
                    {
                        //bail out early, no enemies for this difficulty
                        m_fTimer = -1;
                        cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
                        return null;
                    }
                }

                m_SpawnIndicies.Clear();
                m_SpawnIndicies.Add(iIndex);
                break;
        }

        // spawn the behaviuor at that index
        cSetEnemyBehaviour oBehaviour = cMasterManager.GetInstance().m_EnemyManager.GetBehaviour<cEnemyBehaviour>(m_BehaviourTemplates[iIndex]) as cSetEnemyBehaviour;
        if (oBehaviour != null)
        {
            if (oBehaviour.m_Difficulty > cMasterManager.GetInstance().m_DifficultyManager.GetDifficulty())
            {
                // Only logged; the behaviour is still spawned.
                Debug.LogError("DIFFICULTY " + oBehaviour.m_Difficulty + " " + oBehaviour.gameObject.name);
            }
            if (oBehaviour.Spawn(this) == true)
            {
                cMasterManager.GetInstance().m_EnemyManager.OnSetBehaviourSpawned(oBehaviour);
                m_Spawned++;
                if (m_Spawned == m_Spawns)
                {
                    m_fTimer = -1;
                    cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
                }
                else
                {
                    m_fTimer = 0.0f;
                }
            }
            else
            {
                m_fTimer = -1;
                cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
            }
        }
        else
        {
            m_fTimer = -1;
            cMasterManager.GetInstance().m_EnemyManager.OnSetSpawned(this);
        }

        return oBehaviour;
    }



    /// <summary>
    /// An enemy behaviour has finished
    /// </summary>
    /// <param name="enemy">The enemy behaviour to finish</param>
    public override void OnEnemyFinished(cEnemyBehaviour enemy)
    {
        base.OnEnemyFinished(enemy);
        // The set deactivates and reports itself finished only when no instances are alive and
        // spawning has stopped. Otherwise the last remaining enemy to finish triggers this.
        if (m_BehaviourInstances.Count == 0 && m_fTimer < 0)
        {
            base.gameObject.SetActive(false);
            cMasterManager.GetInstance().m_EnemyManager.OnSetFinished(this);
        }
    }



    /// <summary>
    /// Gets the next set to spawn (eventually)
    /// </summary>
    /// <returns> The enemy set to spawn </returns>
    public cEnemySet GetNextSet(bool bAddExcludes)
    {
        cEnemyManager oEnemyManager = cMasterManager.GetInstance().m_EnemyManager;

        List<cEnemyResourceObjectPool> oSetPools = oEnemyManager.GetSetPools();
        List<cEnemyResourceObjectPool> oAvailableSetPools = new List<cEnemyResourceObjectPool>();

        if (bAddExcludes)
        {
            // add my excludes (wheee)
            for (int i = 0; i < m_NextSetExclusions.Count; ++i)
            {
                oEnemyManager.AddSetExclusion(m_NextSetExclusions[i]);
            }
        }

        for (int i = 0; i < oSetPools.Count; i++ )
        {
            if (oEnemyManager.CanUseSetPool(oSetPools[i]))
            {
                cEnemySet oSet = oSetPools[i].GetPrefab().GetComponent<cEnemySet>();
                // is this valid (i.e. it has a behaviuor that we can give out)
                for (int j = 0; j < oSet.m_BehaviourTemplates.Count; ++j)
                {
                    cSetEnemyBehaviour oSetBehaviour = oSet.m_BehaviourTemplates[j].GetComponent<cSetEnemyBehaviour>();
                    if ((cMasterManager.GetInstance().m_DifficultyManager.CanUseDifficulty(oSetBehaviour.m_Difficulty) == true))
                    {
                        oAvailableSetPools.Add(oSetPools[i]);
                        break;
                    }
                }
            }
        }

        if (oAvailableSetPools.Count > 0)
        {
            // get a random one to avoid repeat wtf
            GameObject oNextSet = oAvailableSetPools[Random.Range(0, oAvailableSetPools.Count)].GetFree();
            if (oNextSet != null)
            {
                return oNextSet.GetComponent<cEnemySet>();
            }
        }

        return null;
    }

    /// <summary>
    /// Exact match on m_Difficulty, unlike CanUseDifficulty. Templates without a cSetEnemyBehaviour
    /// are skipped.
    /// </summary>
    public bool HasDifficulty(int Difficulty)
    {
        for (int i = 0; i < m_BehaviourTemplates.Count; ++i)
        {
            cSetEnemyBehaviour oSetBehaviour = m_BehaviourTemplates[i].GetComponent<cSetEnemyBehaviour>();
            if (oSetBehaviour != null)
            {
                if (oSetBehaviour.m_Difficulty == Difficulty)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
