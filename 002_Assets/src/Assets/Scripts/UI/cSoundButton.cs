/*
 * Shows the on or off icon according to the player's disabled-music setting. Awake runs the same
 * refresh, so the icons match the save data from the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSoundButton : MonoBehaviour
{
    public Image m_SoundOn;
    public Image m_SoundOff;

    void Awake()
    {
        OnButtonPress();
    }

    public void OnButtonPress()
    {
        bool bDisableSounds = cMasterManager.GetInstance().m_PlayerSave.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_MUSIC);

        m_SoundOn.gameObject.SetActive(!bDisableSounds);
        m_SoundOff.gameObject.SetActive(bDisableSounds);
    }
}
