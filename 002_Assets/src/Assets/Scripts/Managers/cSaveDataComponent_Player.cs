using System.Collections.Generic;
using System.Linq;
using ElneRex.SaveData;
using UnityEngine;

// The player's save: coins, best and accumulated score, the stats of this run, of the last run and of all runs,
// settings, characters, tutorials, weapons (timers, free ones, used ones), llama deaths and the llama pod.
public class cSaveDataComponent_Player : cSaveDataComponent<cSaveDataComponent_Player, cSaveDataComponent_Player.cSaveDataPlayer>
{
	public const string SAVE_ID = nameof(cSaveDataComponent_Player);

	public enum eStats
	{
		COINS_COLLECTED,
		COINS_SPENT,
		USED_CONTINUE,
		POWERUP_COLLECTED,
		POWERUP_MISSED,
		LLAMABOMB_FIRED,
		LLAMAPOD_COLLECTED,
		BOSSES_DEFEATED,
		BOSS_DEFEATED_BARISTA,
		BOSS_DEFEATED_BIKE,
		BOSS_DEFEATED_CHICKEN,
		BOSS_DEFEATED_HIPSTER,
		BOSS_DEFEATED_ROLLER,
		CLAMBURGLAR_APPEARED,
		CLAMBURGLAR_DEFEATED,
		KILLS_SHIELDED,
		KILLS_LIGHTNING,
		KILLS_MILKSHAKE_MISSILES,
		KILLS_CUPCAKE_MISSILES,
		KILLS_CLUSTER_ROCKETS,
		KILLS_LLAMABOMB,
		BEARS_KILLED,
		MINI_CHICKS_DEFEATED,
		FROZEN_ENEMIES,
	}

	public enum eStatType
	{
		RUN_STAT,			// this run, until CommitRunStatsToSaveData
		SAVE_STAT,			// all committed runs
		PREVIOUS_RUN_STAT,	// the run last committed
	}

	public enum ePlayerSettings
	{
		PLAYER_HAS_DISABLED_MUSIC,
		PLAYER_HAS_DISABLED_SFX,
		PLAYER_HAS_ENABLED_REPLAYKIT,
		PLAYER_IS_RANDOM,
		PLAYER_HAS_NEW_CHARACTER_TO_SEE,
		PLAYER_HAS_NEW_WEAPON_TO_SEE,
		PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE,
	}

	// Coins already in the save but not yet counted up on screen (gift and llama pod coins flying to the counter)
	private int m_nDeferredCurrency;

	public int GetCurrency(bool bIncludeDeferred = false)
	{
		return GetSaveData().GetCurrency() - (bIncludeDeferred ? 0 : m_nDeferredCurrency);
	}

	public void AddCurrency(int nAmount, bool bSave = true)
	{
		GetSaveData().AddCurrency(nAmount);
		if (bSave)
		{
			cSaveDataManager.GetInstance().SaveGame();
		}
	}

	public void SetDeferredCurrency(int nAmount)
	{
		m_nDeferredCurrency = nAmount;
	}

	// Counts nAmount of the deferred coins in on screen
	public void AddDeferredCurrency(int nAmount)
	{
		m_nDeferredCurrency = Mathf.Max(m_nDeferredCurrency - nAmount, 0);
	}

	public int GetBestScore()
	{
		return GetSaveData().GetBestScore();
	}

	// The best score is kept multiplied by the rank's score multiplier, as the leaderboard shows it
	public bool TrySetBestScore(int nScore, float fScoreMultiplier)
	{
		int nMultipliedScore = Mathf.RoundToInt(nScore * fScoreMultiplier);
		if (nMultipliedScore <= GetSaveData().m_nBestScore)
		{
			return false;
		}
		GetSaveData().m_nBestScore = nMultipliedScore;
		return true;
	}

	public class cSaveDataPlayer : cSaveData
	{
		public int m_nCurrency;
		public int m_nBestScore;
		public long m_lAccumulatedScore;
		public int m_nLlamaPodProgress;
		public int m_nLlamaPodPendingScore;
		public int m_nCurrentCharacter;
		public int m_nLostGachaCount;
		public Dictionary<eStats, int> m_RunStats = new Dictionary<eStats, int>();
		public Dictionary<eStats, int> m_SaveStats = new Dictionary<eStats, int>();
		public Dictionary<eStats, int> m_PreviousRunStats = new Dictionary<eStats, int>();
		public Dictionary<ePlayerSettings, bool> m_Settings = new Dictionary<ePlayerSettings, bool>();
		public HashSet<int> m_UnlockedCharacters = new HashSet<int> { (int)cCharacterType.eCharacters.LLAMA };
		public HashSet<int> m_UnlockedEnvironments = new HashSet<int>();
		public Dictionary<int, int> m_CharacterDeaths = new Dictionary<int, int>();
		public HashSet<int> m_CompletedTutorials = new HashSet<int>();
		public Dictionary<int, long> m_WeaponTimers = new Dictionary<int, long>();
		public Dictionary<int, int> m_FreeWeapons = new Dictionary<int, int>();
		public HashSet<int> m_UsedWeaponStats = new HashSet<int>();

		public int GetCurrency()
		{
			return m_nCurrency;
		}

		public void AddCurrency(int nAmount)
		{
			m_nCurrency += nAmount;
		}

		public int GetBestScore()
		{
			return m_nBestScore;
		}

		public long GetAccumulatedScore()
		{
			return m_lAccumulatedScore;
		}

		// The run just ended counts towards the ranks and fills the llama pod
		public void UpdateAccumulatedScore()
		{
			int nScore = cMasterManager.GetInstance().m_GameManager.GetScore();
			m_lAccumulatedScore += nScore;
			m_nLlamaPodPendingScore += nScore;
		}

		public int GetLlamaPodProgress()
		{
			return m_nLlamaPodProgress;
		}

		// Moves the score of the runs since the last call into the llama pod, returning it
		public int ConsumeLlamaPodPendingScore()
		{
			int nPending = m_nLlamaPodPendingScore;
			m_nLlamaPodProgress += nPending;
			m_nLlamaPodPendingScore = 0;
			return nPending;
		}

		public void ResetLlamaPodProgress()
		{
			m_nLlamaPodProgress = 0;
		}

		public void IncreaseRunStat(eStats eStat, int nAmount = 1)
		{
			m_RunStats[eStat] = m_RunStats.GetValueOrDefault(eStat) + nAmount;
		}

		public int GetStatAsInt(eStats eStat, eStatType eType)
		{
			Dictionary<eStats, int> stats = eType == eStatType.RUN_STAT ? m_RunStats : eType == eStatType.SAVE_STAT ? m_SaveStats : m_PreviousRunStats;
			return stats.GetValueOrDefault(eStat);
		}

		// All runs, this one included
		public int GetStatAsIntCombined(eStats eStat)
		{
			return m_SaveStats.GetValueOrDefault(eStat) + m_RunStats.GetValueOrDefault(eStat);
		}

		// Ends the run: its stats join the saved ones and become the previous run's
		public void CommitRunStatsToSaveData()
		{
			foreach (KeyValuePair<eStats, int> stat in m_RunStats)
			{
				m_SaveStats[stat.Key] = m_SaveStats.GetValueOrDefault(stat.Key) + stat.Value;
			}
			m_PreviousRunStats = m_RunStats;
			m_RunStats = new Dictionary<eStats, int>();
		}

		public override bool GetPlayerSetting(ePlayerSettings eSetting)
		{
			return m_Settings.GetValueOrDefault(eSetting);
		}

		public void SetPlayerSetting(ePlayerSettings eSetting, bool bValue)
		{
			m_Settings[eSetting] = bValue;
		}

		public int GetCurrentCharacter()
		{
			return m_nCurrentCharacter;
		}

		public void SetCurrentCharacter(int nCharacter)
		{
			m_nCurrentCharacter = nCharacter;
		}

		public bool IsCharacterUnlocked(int nCharacter)
		{
			return m_UnlockedCharacters.Contains(nCharacter);
		}

		public void SetCharacterUnlockedAndSeen(int nCharacter)
		{
			m_UnlockedCharacters.Add(nCharacter);
		}

		public void SetAllCharactersUnlockedAndSeen()
		{
			for (int i = 0; i < (int)cCharacterType.eCharacters.LLAMA_RANDOM; ++i)
			{
				m_UnlockedCharacters.Add(i);
			}
		}

		public int GetUnlockedCharacterCount()
		{
			return m_UnlockedCharacters.Count;
		}

		public int GetLostGachaCount()
		{
			return m_nLostGachaCount;
		}

		public void SetLostGachaCount(int nCount)
		{
			m_nLostGachaCount = nCount;
		}

		public void SetEnvironmentUnlocked(int nEnvironment, bool bUnlocked)
		{
			if (bUnlocked)
			{
				m_UnlockedEnvironments.Add(nEnvironment);
			}
			else
			{
				m_UnlockedEnvironments.Remove(nEnvironment);
			}
		}

		public void KilledACharacter(int nCharacter)
		{
			m_CharacterDeaths[nCharacter] = m_CharacterDeaths.GetValueOrDefault(nCharacter) + 1;
		}

		public override int GetTotaLlamaDeaths()
		{
			return m_CharacterDeaths.Values.Sum();
		}

		// The share of the llamas (the random one left out) that have died at least once
		public float GetPercentageAllCharactersKilled()
		{
			return (float)m_CharacterDeaths.Count / (cMasterManager.GetInstance().m_CharacterManager.GetNumCharacters() - 1);
		}

		public bool GetHasCompletedTutorial(int nTutorial)
		{
			return m_CompletedTutorials.Contains(nTutorial);
		}

		public void SetHasCompletedTutorial(int nTutorial, bool bCompleted)
		{
			if (bCompleted)
			{
				m_CompletedTutorials.Add(nTutorial);
			}
			else
			{
				m_CompletedTutorials.Remove(nTutorial);
			}
		}

		// When the purchased weapon's time ends, in seconds since cWeaponManager.m_TimersEpoch (0: none)
		public long GetWeaponTimer(int nWeapon)
		{
			return m_WeaponTimers.GetValueOrDefault(nWeapon);
		}

		public void SetWeaponTimer(int nWeapon, long lTimeEnd)
		{
			m_WeaponTimers[nWeapon] = lTimeEnd;
		}

		public int GetFreeWeapons(int nWeapon)
		{
			return m_FreeWeapons.GetValueOrDefault(nWeapon);
		}

		public void AddFreeWeapon(int nWeapon, int nCount)
		{
			m_FreeWeapons[nWeapon] = GetFreeWeapons(nWeapon) + nCount;
		}

		public void TakeFreeWeapon(int nWeapon)
		{
			AddFreeWeapon(nWeapon, -1);
		}

		// nStat: a cWeaponManager.ePlayerWeaponStats
		public void WeaponUsed(int nStat)
		{
			m_UsedWeaponStats.Add(nStat);
		}

		public float UsedAllWeaponsPercentage()
		{
			return (float)m_UsedWeaponStats.Count / System.Enum.GetValues(typeof(cWeaponManager.ePlayerWeaponStats)).Length;
		}
	}
}
