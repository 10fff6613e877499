using UnityEngine;

/// <summary>
/// The llama bomb HUD button (shown by cHUDController, pressed as cButton HUD_BOMB): each time it shows it charges
/// up for m_ChargeTime real seconds, after which the bomb is ready to fire
/// </summary>
public class cBombButton : MonoBehaviour
{
	public float m_ChargeTime = 0.5f;

	private float m_fChargeTimer;

	void Awake()
	{
		cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_BombButton = this;
	}

	void OnEnable()
	{
		m_fChargeTimer = m_ChargeTime;
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LASER_BUILDING);
	}

	void Update()
	{
		// real time: the game is in slow motion or paused while the button shows
		if (m_fChargeTimer > 0.0f)
		{
			m_fChargeTimer -= Time.unscaledDeltaTime;
			if (m_fChargeTimer <= 0.0f)
			{
				CancelSounds();
			}
		}
	}

	public bool IsBombReady()
	{
		return gameObject.activeInHierarchy && m_fChargeTimer <= 0.0f;
	}

	public void CancelSounds()
	{
		cAudioManager.GetInstance().StopSound(cAudioManager.eSound.LASER_BUILDING);
	}
}
