/*
 * On each enable after initialisation, and only while the game manager exists and is not loading,
 * it shows the current rank's icon and name and plays the rank-up llama voice line.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cRankUpScreen : cScreenInitialiser
{
	public Image m_RankIcon;
	public TextMeshProUGUI m_RankName;

	public override void OnEnable()
	{
		if (m_bInitialised && cMasterManager.GetInstance().m_GameManager && cMasterManager.GetInstance().m_GameManager.GetState() != cGameManager.eState.LOADING)
		{
			m_RankIcon.sprite = cMasterManager.GetInstance().m_ScoringManager.GetRankSprite();
			m_RankName.text = cMasterManager.GetInstance().m_ScoringManager.GetRankName();
			cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.RANK_UP, 0.5f);
		}
		base.OnEnable();
	}
}
