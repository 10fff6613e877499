/*
 * Keeps the title screen's pointing finger hidden while the weapon-store or change-character
 * tutorial is active, and shown otherwise. On each enable after the first, it shows the new-weapon
 * notification according to the player's saved setting.
 */
using Extra;
using UnityEngine;

public class cTitleScreen : cScreenInitialiser 
{
    public GameObject m_Finger;
    public GameObject m_WeaponNotification;

    public override void OnEnable()
    {
        Wrapper.DumpGameObject(this);
		if (m_bInitialised == true)
		{
            bool hasNewWeapon = cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_WEAPON_TO_SEE);
            m_WeaponNotification.SetActive(hasNewWeapon);
        }
        base.OnEnable();
    }

    void Update()
    {
        if (cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_WEAPON_STORE) == true ||
            cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_CHANGE_CHARACTER) == true)
        {
            // Checking activeSelf first avoids calling SetActive every frame when the finger is
            // already in the right state.
            if (m_Finger.activeSelf == true)
            {
                m_Finger.SetActive(false);
            }
        }
        else
        {
            if (m_Finger.activeSelf == false)
            {
                m_Finger.SetActive(true);
            }
        }
    }
}
