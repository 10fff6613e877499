/*
 * Shows the incoming-boss screen with the current boss's localized title, then hides it after
 * m_ScreenHoldTime seconds of scaled time. Update counts this down from the value set on each
 * initialised OnEnable.
 */
using UnityEngine;
using TMPro;

public class cBossIntroScreen: cScreenInitialiser 
{
    void Awake () 
    {
    }

    private float m_Timer;
	public TextMeshProUGUI m_BossText;
	public float m_ScreenHoldTime = 3.0f;
    public override void OnEnable()
    {
        if (m_bInitialised)
        {
            m_Timer = m_ScreenHoldTime;
			m_BossText.SetText(UpdateBossText());
        }
        base.OnEnable();
    }

    void Update()
    {
        if (m_Timer > 0)
        {
            m_Timer -= Time.deltaTime;
            if (m_Timer <= 0)
            {
                // Setting the timer to zero stops later frames from hiding the page again.
                m_Timer = 0;
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.INCOMING_BOSS_SCREEN, false);
            }
        }
    }

	public string UpdateBossText()
	{
		// Unity's object truth test fails for a missing or destroyed manager or boss battle. In
		// that case, and for any boss not in the switch, the method returns the fixed fallback
		// text.
		if(cMasterManager.GetInstance().m_EnemyManager && cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle())
		{
			switch (cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle().m_BossBattle) 
			{
				case cBossBattle.eBossBattles.GIANT_CHICKEN:
					return I2.Loc.ScriptLocalization.UI_Bosses.Chicken_Title;
				case cBossBattle.eBossBattles.HIPSTER_HEAD:
					return I2.Loc.ScriptLocalization.UI_Bosses.Hipster_Title;
				case cBossBattle.eBossBattles.ROLLER_DERBY:
					return I2.Loc.ScriptLocalization.UI_Bosses.RollerDerby_Title;
				case cBossBattle.eBossBattles.BARISTA:
					return I2.Loc.ScriptLocalization.UI_Bosses.Barista_Title;
				case cBossBattle.eBossBattles.BIKE_MESSENGER:
					return I2.Loc.ScriptLocalization.UI_Bosses.Bike_Title;
			}
		}
		return "Missing Translation";
	}
}
