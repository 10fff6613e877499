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
	}

	public void StopIndicator()
	{
	}

	void Update () 
	{
	}
}
