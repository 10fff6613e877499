using System.Linq;
using ElneRex.SaveData;
using UnityEngine;

// The local leaderboard: the ten best scores with their names, best first, and the name the player last entered
public class cSaveDataComponent_HighScores : cSaveDataComponent<cSaveDataComponent_HighScores, cSaveDataComponent_HighScores.cSaveDataHighScores>
{
	public const int NUM_HIGH_SCORES = 10;

	public class cSaveDataHighScores
	{
		public int[] m_Scores = new int[NUM_HIGH_SCORES];
		public string[] m_Names = Enumerable.Repeat("---", NUM_HIGH_SCORES).ToArray();
		public string m_sLastNameEntered = "AAA";
	}

	public int GetHighScore(int nIndex)
	{
		return GetSaveData().m_Scores[nIndex];
	}

	public string GetHighScoreName(int nIndex)
	{
		return GetSaveData().m_Names[nIndex];
	}

	public string GetLastNameEntered()
	{
		return GetSaveData().m_sLastNameEntered;
	}

	// Puts the score in above the first lower one, under the player's last name or, for a rival's score
	// (cScoringManager.CheckForScoreBeaten), a name from cScoringManager.m_VelroRoNames. Returns its place,
	// NUM_HIGH_SCORES when it does not get in.
	public int TrySetHighScore(int nScore, bool bPlayer)
	{
		cSaveDataHighScores data = GetSaveData();
		int nIndex = 0;
		while (nIndex < NUM_HIGH_SCORES && nScore <= data.m_Scores[nIndex])
		{
			nIndex++;
		}
		if (nIndex < NUM_HIGH_SCORES)
		{
			System.Array.Copy(data.m_Scores, nIndex, data.m_Scores, nIndex + 1, NUM_HIGH_SCORES - 1 - nIndex);
			System.Array.Copy(data.m_Names, nIndex, data.m_Names, nIndex + 1, NUM_HIGH_SCORES - 1 - nIndex);
			string[] rivalNames = cMasterManager.GetInstance().m_ScoringManager.m_VelroRoNames;
			data.m_Scores[nIndex] = nScore;
			data.m_Names[nIndex] = bPlayer ? data.m_sLastNameEntered : rivalNames[Random.Range(0, rivalNames.Length)];
		}
		return nIndex;
	}

	public void SetLastNameEntered(int nIndex, string sName)
	{
		GetSaveData().m_Names[nIndex] = sName;
		GetSaveData().m_sLastNameEntered = sName;
	}
}
