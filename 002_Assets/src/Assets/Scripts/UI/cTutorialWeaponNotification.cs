/*
 * On each enable, shows the notification only while the player's new-weapon flag is set.
 */
using UnityEngine;

public class cTutorialWeaponNotification : MonoBehaviour 
{
	public GameObject m_Notification;

	void OnEnable()
	{
		m_Notification.SetActive(cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_WEAPON_TO_SEE));
	}
}
