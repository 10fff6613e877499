/*
 * Holds per-level difficulty settings and tracks the current level, a 1-based index into
 * m_DifficultyInfos that starts at 1, rises by one per IncrementDifficulty up to the list size,
 * and resets on Restart. Each cDifficultyInfo carries a bit mask of the levels permitted at that
 * level. The manager answers enemy caps, boss health and level-permission queries from the entry
 * for the current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class cDifficultyInfo
{
	public int m_Difficulty;
	public int m_MaxActiveEnemies;
	public int m_BossHealth;

	public int m_DifficultyFlags;

	public cDifficultyInfo(int Difficulty)
	{
		m_Difficulty = Difficulty;
		// Sets only the bit for this level: Difficulty 3 gives 1 << 2 = 4. A mask of -1 is treated
		// below as all levels allowed.
		m_DifficultyFlags = 1 << (m_Difficulty - 1);
	}

	public bool CanUseDifficulty(int Difficulty)
	{
		if (Difficulty <= m_Difficulty)
		{
			// All Flags
			if (m_DifficultyFlags == -1)
			{
				return true;
			}
			// Level N maps to bit N-1, so with flags 5 (binary 101) levels 1 and 3 pass and level
			// 2 fails.
			return ((m_DifficultyFlags & (1 << (Difficulty-1))) != 0);
		}
		return false;
	}
}

public class cDifficultyManager : MonoBehaviour
{
	public int m_BossScoreInterval;

	public int m_ClamburglarDontSpawnBossScore;
	public int m_ClamburglarExitBossScore;

	public Vector2 m_FirstClamburglarScoreInterval;
	public Vector2 m_ClamburglarScoreInterval;
	public float m_ClamburglarDontSpawnBossPercentage = 0.25f;
	public int m_ClamburglarExtraHealthPerSpawn = 5;

	public List<cDifficultyInfo> m_DifficultyInfos = new List<cDifficultyInfo>();
	private int m_Difficulty = 1;
	private int m_TweakScoreMul = 1;

	//------------------------------------------------------
	// Awake
	//------------------------------------------------------
	void Awake()
	{
		cMasterManager.GetInstance().m_DifficultyManager = this;
		m_TweakScoreMul = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;

		transform.position = Vector3.zero;
	}

	//------------------------------------------------------
	// Restart
	//------------------------------------------------------
	public void Restart()
	{
		m_Difficulty = 1;
	}

	//------------------------------------------------------
	// GetDifficulty
	//------------------------------------------------------
	public int GetDifficulty()
	{
		return m_Difficulty;
	}

	//------------------------------------------------------
	// IncrementDifficulty
	//------------------------------------------------------
	public void IncrementDifficulty()
	{
		// The clamp stops at the list size: with 4 entries and level 4 already reached, nothing
		// changes and the music update is skipped.
		int Clamped = Mathf.Min(m_Difficulty+1, m_DifficultyInfos.Count);
		if (Clamped > m_Difficulty)
		{
			m_Difficulty = Clamped;
			cMasterManager.GetInstance().m_GameManager.UpdateInGameMusic(true);
		}
	}

	//------------------------------------------------------
	// CanUseDifficulty
	//------------------------------------------------------
	public bool CanUseDifficulty(int Difficulty)
	{
		if (Difficulty <= m_Difficulty)
		{
			// Permission comes from the current level's entry, not from the entry of the level
			// being asked about.
			return m_DifficultyInfos[m_Difficulty-1].CanUseDifficulty(Difficulty);
		}

		// Invalid difficulty we've not unlocked yet or invalid difficulty passed in
		return false;
	}

	//------------------------------------------------------
	// GetMaxActiveEnemies
	//------------------------------------------------------
	public int GetMaxActiveEnemies()
	{
		return m_DifficultyInfos[m_Difficulty-1].m_MaxActiveEnemies;
	}

	//------------------------------------------------------
	// GetBossHealth
	//------------------------------------------------------
	public int GetBossHealth()
	{
		return m_DifficultyInfos[m_Difficulty-1].m_BossHealth;
	}
}
