/*
 * Shows a timed popup for a newly unlocked achievement and then hides it. Start hands this
 * instance to the achievement manager, which can then call Show. Show fills the item, plays the
 * unlock sound and starts a countdown from the manager's popup length, which Update runs down on
 * scaled time.
 */
using UnityEngine;

public class cAchievementPopupScreen : cScreenInitialiser 
{
	public cAchievementItem m_Item;
	private float m_fTimer;

	void Start()
	{
		cMasterManager.GetInstance().m_AchievementManager.m_Popup = this;
	}

	public void Show(cAchievementDetails details)
    {
        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.ACHIEVEMENT_POPUP);
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.ACHIEVEMENT_UNLOCKED,null,true);
        m_Item.SetUp(details);
        m_Item.SetComplete(details);
        // A second Show while the popup is visible restarts the countdown from the full length.
        m_fTimer = cMasterManager.GetInstance().m_AchievementManager.m_PopupLength;

        // The new-achievement flag is raised only when the achievements list is not already open.
        if (!cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.ACHIEVEMENTS_SCREEN))
        {
            cSaveDataComponent_Player.GetInstance().GetSaveData()
                .SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE, true);

            if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.RESULTS_SCREEN))
            {
                cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.m_AchievementNotification.SetActive(true);
            }
        }
    }

	void Update () 
	{
		if(m_fTimer > 0)
		{
			m_fTimer-= Time.deltaTime;
			if(m_fTimer <= 0)
			{
				m_fTimer = 0;
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.ACHIEVEMENT_POPUP,false);
			}
		}
	}
}
