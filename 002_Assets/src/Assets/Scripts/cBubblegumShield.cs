using UnityEngine;

/// <summary>
/// The bubblegum shield power up round the llama: while it is blown nothing that hits the llama kills it
/// </summary>
public class cBubblegumShield : MonoBehaviour
{
	private float m_fEffectTime;		// Time left (0: for good)

	void Update()
	{
		if (m_fEffectTime > 0.0f)
		{
			m_fEffectTime -= Time.deltaTime;
			if (m_fEffectTime <= 0.0f)
			{
				BurstBubble();
			}
		}
	}

	/// <summary>
	/// Shields the llama for fEffectTime seconds (0: its usual time)
	/// </summary>
	public void BlowBubble(float fEffectTime)
	{
		m_fEffectTime = cMasterManager.GetInstance().m_WeaponManager.GetActiveTime(cWeaponManager.eWeapons.BUBBLEGUM_SHIELD, fEffectTime);
		gameObject.SetActive(true);
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUBBLESHIELD_LOOP);
	}

	public void BurstBubble()
	{
		m_fEffectTime = 0.0f;
		cAudioManager.GetInstance().StopSound(cAudioManager.eSound.BUBBLESHIELD_LOOP);
		gameObject.SetActive(false);
	}

	public bool IsEffective()
	{
		return gameObject.activeInHierarchy;
	}
}
