/*
 * On each enable, shows the notification only while the player's new-character flag is set.
 */
using UnityEngine;

public class cTutorialCharacterNotification : MonoBehaviour 
{
	public GameObject m_Notification;

	void OnEnable()
	{
		m_Notification.SetActive(cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_CHARACTER_TO_SEE));
	}
}
