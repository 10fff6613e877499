using UnityEngine;

/// <summary>
/// The ice cube round a frozen enemy (pooled by cWeaponManager): shown while the enemy is frozen, it melts away when
/// thawing and goes back to the pool
/// </summary>
public class cIcecubeFreeze : MonoBehaviour
{
	public float m_ThawTime = 0.5f;

	private float m_fThawTimer = -1.0f;

	void Update()
	{
		if (m_fThawTimer >= 0.0f)
		{
			m_fThawTimer -= Time.deltaTime;
			transform.localScale = Vector3.one * Mathf.Max(m_fThawTimer / m_ThawTime, 0.0f);
			if (m_fThawTimer < 0.0f)
			{
				Finish();
			}
		}
	}

	public void StartFreeze()
	{
		m_fThawTimer = -1.0f;
		gameObject.SetActive(true);
	}

	public void Thaw()
	{
		m_fThawTimer = m_ThawTime;
	}

	public void Finish()
	{
		m_fThawTimer = -1.0f;
		transform.SetParent(cMasterManager.GetInstance().m_WeaponManager.transform, false);
		gameObject.SetActive(false);
	}
}
