using UnityEngine;

[System.Serializable]
public class cEnemySetExclusion
{
    /// <summary>
    /// The enemy set to exclude
    /// </summary>
    public GameObject m_Set;

    /// <summary>
    /// The default number of turns to exclude the set for
    /// </summary>
    public int m_ExcludeFor = 1;

    /// <summary>
    /// The current number of turns the set has been excluded for
    /// </summary>
    public int m_ExcludedFor = 0;



    public cEnemySetExclusion()
    {

    }

    public cEnemySetExclusion(cEnemySetExclusion copy)
    {
        m_Set = copy.m_Set;
        m_ExcludeFor = copy.m_ExcludeFor;
    }



    public bool IsDone()
    {
        return m_ExcludedFor >= m_ExcludeFor;
    }
}
