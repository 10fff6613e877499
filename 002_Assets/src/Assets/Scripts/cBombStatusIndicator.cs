using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD gauge of the llama bomb: empties when the bomb is fired, fills over the cooldown and shows full when charged
/// </summary>
public class cBombStatusIndicator : MonoBehaviour
{
	public Image m_Fill;

	private float m_fFillTime;
	private float m_fTimer;

	void Awake()
	{
		cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_BombStatusIndicator = this;
	}

	void Update()
	{
		if (m_fFillTime > 0.0f)
		{
			m_fTimer += Time.deltaTime;
			m_Fill.fillAmount = Mathf.Min(m_fTimer / m_fFillTime, 1.0f);
		}
	}

	public void Reset()
	{
		m_fFillTime = 0.0f;
		m_Fill.fillAmount = 0.0f;
	}

	public void PlayFillAnim()
	{
		m_fFillTime = cMasterManager.GetInstance().m_TweakablesManager.m_LlamaBombCoolDownTime;
		m_fTimer = 0.0f;
	}

	public void PlayFullAnim()
	{
		m_fFillTime = 0.0f;
		m_Fill.fillAmount = 1.0f;
	}
}
