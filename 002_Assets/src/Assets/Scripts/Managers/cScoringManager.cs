/*
 * Tracks the player's rank from accumulated score and answers rank, profanity and language
 * queries. UpdateRank only moves the rank index forward through m_PlayerRanks, whose boundaries
 * are scaled by the score multiplier, and the getters read that index, with -1 meaning no rank. On
 * resume outside the title screen, CheckForScoreBeaten adds generated higher scores to the high
 * score table.
 */
using System;
using System.Collections.Generic;
using ElneRex;
using UnityEngine;

public class cScoringManager : MonoBehaviour {

	[HideInInspector]
	public cLeaderboardScreen m_LeaderboardScreen;

	int m_CurrentRank = -1;
	public cPlayerRank[] m_PlayerRanks;

	public string[] m_VelroRoNames;
	public bool m_BlockVideoContinueBasedOnLanguage = true;

	public List<string> m_NaughtyWords;
	public List<string> m_VideoContinueLanguages;

	void Awake()
	{
		// Assign instance to master manager
		cMasterManager.GetInstance().m_ScoringManager = this;

		UpdateRank();
	}

	void OnApplicationPause(bool paused)
	{
		if(!paused && cMasterManager.GetInstance().m_GameManager.GetState() != cGameManager.eState.TITLE_SCREEN)
		{
			CheckForScoreBeaten();
		}
	}

	public void CheckForScoreBeaten()
	{
		// Runs only while the Ref0 marker exists; deleting it at the end limits each marker to one
		// pass.
		if(PlayerPrefs.HasKey("Notif_SBT_Ref0"))
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			int iNow = (int)(DateTime.UtcNow - epoch).TotalSeconds;

			int currentHighScore = cSaveDataComponent_Player.GetInstance().GetSaveData().GetBestScore();

			int scoresAdded = 0;

			int multiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;

			for(int i = 0; i < cLocalNotificationScoreBeaten.ms_Instance.m_NotificationIntervalDays.Length; ++i)
			{
				// A missing key defaults to one second ahead, so that interval never fires.
				int velueToCompare = PlayerPrefs.GetInt("Notif_SBT_Ref"+i.ToString(),iNow+1);
				
				// Each due interval adds one score, but only while the best score is at least the
				// value GetHighScore(9) returns.
				if (iNow >= velueToCompare && currentHighScore >= cSaveDataComponent_HighScores.GetInstance().GetHighScore(9))
				{
					int newMinScore = (int)(cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByPercentage.x * (float)currentHighScore * 0.01f);
					int newMaxScore = (int)(cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByPercentage.y * (float)currentHighScore * 0.01f);
					
					// e.g. a best of 1000 with percentages 10 and 20 gives 100 to 200; a clamp of
					// 50 to 150 at multiplier 1 narrows it to 100 to 150.
					newMinScore = Mathf.Clamp(newMinScore, (int)cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByClamp.x * multiplier, (int)cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByClamp.y * multiplier);
					newMaxScore = Mathf.Clamp(newMaxScore, (int)cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByClamp.x * multiplier, (int)cLocalNotificationScoreBeaten.ms_Instance.m_BeatScoreByClamp.y * multiplier);
					
					int newScore = UnityEngine.Random.Range(newMinScore, newMaxScore);

					//Round our score based on multiplier
					int rounder = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;
					// Rounds up to a multiple of the multiplier: 123 at multiplier 5 has remainder
					// 3 and becomes 125.
					int remainder = newScore%rounder;
					if(remainder != 0)
					{
						newScore += rounder - remainder;
					}

					cSaveDataComponent_HighScores.GetInstance().TrySetHighScore(currentHighScore + newScore, false);

					scoresAdded++;
				}
			}

			//Update our leaderboard with current scores
			if(m_LeaderboardScreen != null && scoresAdded > 0)
			{
				// Nothing in this class sets m_LeaderboardScreen, so this is skipped while it is
				// null.
				m_LeaderboardScreen.RefreshAsScoresHaveChanged(scoresAdded);
			}

			//Clear notifcation
			PlayerPrefs.DeleteKey("Notif_SBT_Ref0");
		}
	}

	public bool UpdateRank()
	{
		long lAccScore = cSaveDataComponent_Player.GetInstance().GetSaveData().GetAccumulatedScore();

		int	scoreMultiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;

		// Boundaries must ascend, since the loop stops at the first unreached one; e.g. 100, 500,
		// 2000 at multiplier 10 with 6000 accumulated moves the rank from -1 to 1.
		bool bRankUp = false;

		// Loop through ranks (starting at the next rank upwards)
		while(m_CurrentRank < m_PlayerRanks.Length-1 && lAccScore >= (m_PlayerRanks[m_CurrentRank+1].m_ScoreBoundary*scoreMultiplier))
		{
			// Increase rank
			m_CurrentRank++;
			bRankUp = true;
		}

		// True if any rank was gained; the rank is never lowered.
		return bRankUp;
	}

	public float GetScoreMultiplier()
	{
		if(m_CurrentRank < 0)
		{
			return 1.0f;
		}
		return m_PlayerRanks[m_CurrentRank].m_ScoreMultiplier;
	}

	public Sprite GetRankSprite()
	{
		if(m_CurrentRank < 0)
		{
			return null;
		}
		return m_PlayerRanks[m_CurrentRank].m_RankSprite;
	}

	public int GetCurrentRank()
	{
		return m_CurrentRank;
	}

	public string GetRankName()
	{
		if(m_CurrentRank < 0)
		{
			return string.Empty;
		}
		// Return localized string
		string str = "UI/Ranks/Rank" + (m_CurrentRank+1).ToString();
		// Keys are one-based, so rank index 0 looks up Rank1.
		return I2.Loc.ScriptLocalization.Get(str);
	}

	public bool RunProfanityCheck(string strToTest)
	{
		// Only an exact, case-sensitive whole-string match fails; true means allowed.
		if(m_NaughtyWords.IndexOf(strToTest) >= 0)
		{
			//We found a naughty word!
			return false;
		}
		
		return true;
	}

	public bool AllowVideoContinueForLanguage()
	{
		if(m_BlockVideoContinueBasedOnLanguage)
		{
			if(m_VideoContinueLanguages.IndexOf(RalsaTro.GetInstance().GetCurrentLocale()) < 0)
			{
				//No video continue for this language
				return false;
			}
		}
		
		return true;
	}

	//Passing in a rank, will tell you how much progress you've made on the road to that rank
	public float GetRankProgress(int rank)
	{
		// Out-of-range ranks, including -1, report no progress.
		if(rank<0 || rank >= m_PlayerRanks.Length)
		{
			return 0.0f;
		}

		// Get accumulated score
		float fAccScore = cSaveDataComponent_Player.GetInstance().GetSaveData().GetAccumulatedScore();

		int	scoreMultiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;

		// Calculate progress towards the rank
		float fProgress = fAccScore / (m_PlayerRanks[rank].m_ScoreBoundary*scoreMultiplier);

		// Clamp between 0.0f to 1.0f
		fProgress = Mathf.Min(fProgress, 1.0f);
		// e.g. 2500 accumulated against boundary 500 at multiplier 10 gives 0.5.
		fProgress = Mathf.Max(fProgress, 0.0f);	

		return fProgress;
	}
}

[System.Serializable]
public class cPlayerRank
{
	public Sprite				m_RankSprite;					// Rank sprite
	public float				m_ScoreMultiplier;
	public long					m_ScoreBoundary;				// Score boundary required to advance to next rank
}
