using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////
/// cTrailObject
//
/// Class for managing the initial explosion on an object where multiple objects in the chain 
/// are taking advantage of pooling. Also makes sure that all copies have the correct time and
/// only fire once.
////////////////////////////////////////////////////////////////////////////////////////////
public class cTrailObject : MonoBehaviour
{
	private TrailRenderer[]			m_Trails;
	private List<float>				m_fTrailTimes = new List<float>();
	private bool					m_bActive = true;
	private bool					m_bJustActivated;

	void Awake()
	{
		m_Trails = GetComponentsInChildren<TrailRenderer>();

		if (m_Trails != null)
		{
			for (int i = 0; i < m_Trails.Length; i++)
			{
				m_fTrailTimes.Add(m_Trails[i].time);
			}
		}
	}

	void Update()
	{
		if (m_bJustActivated)
		{
			ResetTrail(false);
			m_bJustActivated = false;
		}
	}

	// Makes sure that all trails are turned on the first time that that the object is activated
	void OnEnable()
	{
		ResetTrail(true);
		m_bJustActivated = true;
	}

	private void ResetTrail(bool bInitialFire)
	{
		// One trail only fires once...
		for (int i = 0; i < m_Trails.Length; i++)
		{
			if (bInitialFire) 
			{
				// Turn those trails off for now!
				m_Trails[i].time = -1;
			}
			else
			{
				// Reset to the original time incase another object is about to use it
				m_Trails[i].time = m_fTrailTimes[i];
			}
		}
	}

	public void SetActive(bool bActive)
	{
		if (m_Trails != null)
		{
			for (int i = 0; i < m_Trails.Length; i++)
			{
				m_Trails[i].enabled = bActive;
			}
		}
	}
}
