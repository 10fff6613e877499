/*
 * Registers with the weapon manager on Awake. Each initialised enable shows either the purchase
 * text or the replace text, as m_NewPurchaseMessage selects.
 */
using UnityEngine;
using TMPro;

public class cReplaceWeaponPopup : cScreenInitialiser
{
	public TextMeshProUGUI m_ReplaceText;
	public TextMeshProUGUI m_PurchaseText;

	[HideInInspector]
	public bool m_NewPurchaseMessage;

	private void Awake()
	{
		cMasterManager.GetInstance().m_WeaponManager.m_ReplaceWeaponScreen = this;
	}

	public override void OnEnable()
	{
		if(m_bInitialised)
		{
			m_ReplaceText.gameObject.SetActive(!m_NewPurchaseMessage);
			m_PurchaseText.gameObject.SetActive(m_NewPurchaseMessage);
		}
		base.OnEnable();
	}
}
