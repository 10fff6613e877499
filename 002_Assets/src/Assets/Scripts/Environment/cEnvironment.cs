using UnityEngine;

// One scenery of cEnvironmentManager. It drifts sideways at the speed the llama's position sets,
// wrapping every m_fTileWidth units (the scenery repeats along x).
public class cEnvironment : MonoBehaviour
{
	public cEnvironmentManager.eEnvironmentType m_Type;
	public float m_fTileWidth = 20.0f;

	Vector3 m_StartPosition;
	float m_fSpeedX;
	float m_fOffsetX;

	void Awake()
	{
		m_StartPosition = transform.localPosition;
	}

	public void SetSpeedX(float fSpeedX)
	{
		m_fSpeedX = fSpeedX;
	}

	void Update()
	{
		m_fOffsetX = Mathf.Repeat(m_fOffsetX + m_fSpeedX * Time.deltaTime, m_fTileWidth);
		transform.localPosition = m_StartPosition + Vector3.left * m_fOffsetX;
	}
}
