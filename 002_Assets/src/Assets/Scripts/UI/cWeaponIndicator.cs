/*
 * Registers itself with the character controller. While flashing, it toggles the star on and off
 * every m_FlashDuration seconds of scaled time, starting visible. StopIndicator ends the flashing
 * with the star hidden.
 */
using UnityEngine;

public class cWeaponIndicator : MonoBehaviour 
{
	public GameObject m_Star;
	
	float m_FlashTimer;
	float m_FlashDuration = 0.1f;

	bool m_bFlashingActive;

	void Awake()
	{
		cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_WeaponIndicator = this;
	}

	public void StartFlashing()
	{
		m_bFlashingActive = true;
		m_FlashTimer = m_FlashDuration;
		m_Star.SetActive(true);
	}

	public void StopIndicator()
	{
		m_bFlashingActive = false;
		m_Star.SetActive(false);
	}

	void Update () 
	{
		if(m_bFlashingActive)
		{
			m_FlashTimer -= Time.deltaTime;
			if(m_FlashTimer <= 0f)
			{
				m_Star.SetActive(!m_Star.activeSelf);
				m_FlashTimer = m_FlashDuration;
			}
		}
	}
}
