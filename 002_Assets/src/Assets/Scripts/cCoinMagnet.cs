using UnityEngine;

/// <summary>
/// The coin magnet power up on the llama: while it is on, the llama's magnet radius and strength go to these, so
/// coins fly to the llama from further away
/// </summary>
public class cCoinMagnet : MonoBehaviour
{
	public float m_EffectRadius;
	public float m_EffectStrength;
	[HideInInspector]
	public float m_EffectTime;			// Time left (0: for good)

	void Update()
	{
		if (m_EffectTime > 0.0f)
		{
			m_EffectTime -= Time.deltaTime;
			if (m_EffectTime <= 0.0f)
			{
				Expire();
			}
		}
	}

	/// <summary>
	/// On for fEffectTime seconds (0: its usual time)
	/// </summary>
	public void Engage(float fEffectTime)
	{
		m_EffectTime = cMasterManager.GetInstance().m_WeaponManager.GetActiveTime(cWeaponManager.eWeapons.COIN_MAGNET, fEffectTime);
		gameObject.SetActive(true);
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.MAGNET_LOOP);
	}

	public void Expire()
	{
		m_EffectTime = 0.0f;
		cAudioManager.GetInstance().StopSound(cAudioManager.eSound.MAGNET_LOOP, true);
		gameObject.SetActive(false);
	}
}
