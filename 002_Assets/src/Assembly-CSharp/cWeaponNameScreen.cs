/*
 * Shows the name of the last collected weapon for m_ScreenHoldTime seconds, then hides its own
 * page. Once initialised, OnEnable restarts the countdown and fills in the text, and Update counts
 * it down, calling HidePage a single time when it reaches zero.
 */
using TMPro;
using UnityEngine;

public class cWeaponNameScreen : cScreenInitialiser 
{
    public TextMeshProUGUI m_WeaponText;

    private float m_Timer = 0;
    public float m_ScreenHoldTime = 3;

    void Awake()
    {

    }

    public override void OnEnable()
    {
        if (m_bInitialised == true)
        {
            m_Timer = m_ScreenHoldTime;
            UpdateTexts();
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
                // Clamping to zero keeps Update from hiding the page again on later frames.
                m_Timer = 0;
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.WEAPON_NAME_SCREEN);
            }
        }
    }

    private void UpdateTexts()
    {
        cWeaponManager.eWeapons lastCollectedWeapon = cMasterManager.GetInstance().m_WeaponManager.GetLastWeaponCollected();
        string weaponName = cMasterManager.GetInstance().m_WeaponManager.GetWeaponName(lastCollectedWeapon);

        m_WeaponText.SetText(weaponName);
    }
}
