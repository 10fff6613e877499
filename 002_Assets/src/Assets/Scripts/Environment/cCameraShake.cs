using UnityEngine;

// Shakes the camera it sits on; a weaker shake does not cut a stronger one short.
public class cCameraShake : MonoBehaviour
{
	public enum eType
	{
		ENEMY_DEATH,
		BOMB,
		BOSS_DEATH,
		PLAYER_DEATH,
	}

	public float[] m_Strength = { 0.05f, 0.4f, 0.5f, 0.3f };	// Largest offset, per eType
	public float[] m_Duration = { 0.15f, 0.6f, 1.0f, 0.5f };	// Seconds, per eType

	Vector3 m_RestPosition;
	float m_fStrength;
	float m_fDuration;
	float m_fTimer;

	void Awake()
	{
		m_RestPosition = transform.localPosition;
	}

	public void Shake(eType type)
	{
		if (m_fTimer > 0f && m_Strength[(int)type] < m_fStrength * m_fTimer / m_fDuration)
			return;
		m_fStrength = m_Strength[(int)type];
		m_fDuration = m_fTimer = m_Duration[(int)type];
	}

	// Real time: deaths come with slow motion
	void LateUpdate()
	{
		if (m_fTimer <= 0f)
			return;
		m_fTimer = Mathf.Max(0f, m_fTimer - Time.unscaledDeltaTime);
		transform.localPosition = m_RestPosition + Random.insideUnitSphere * (m_fStrength * m_fTimer / m_fDuration);
	}
}
