/*
 * Fills one leaderboard row from the saved high scores: RefreshScore reads the entry at
 * m_ScoreIndex and styles the score text and banner as the caller asks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ElneRex;
using ElneRex.SaveData;

// One line of the leaderboard: position, name and score of the local high score at m_ScoreIndex.
public class cLeaderboardEntry : MonoBehaviour
{
	/// <summary>
	/// Indexes the saved score arrays directly, so it must be 0 to NUM_HIGH_SCORES - 1.
	/// </summary>
	[HideInInspector] public int m_ScoreIndex;
	public TextMeshProUGUI m_PositionText;
	public TextMeshProUGUI m_NameText;
	public TextMeshProUGUI m_ScoreText;
	public Image m_Banner;

	public void RefreshScore(Color textColour, Color bannerColour, int iTextSize)
	{
		cSaveDataComponent_HighScores HighScores = cSaveDataComponent_HighScores.GetInstance();
		// Shown one-based: index 0 reads "1".
		m_PositionText.text = (m_ScoreIndex + 1).ToString();
		m_NameText.text = HighScores.GetHighScoreName(m_ScoreIndex);
		m_ScoreText.text = HighScores.GetHighScore(m_ScoreIndex).ToString();
		m_ScoreText.color = textColour;
		m_ScoreText.fontSize = iTextSize;
		m_Banner.color = bannerColour;
	}
}
