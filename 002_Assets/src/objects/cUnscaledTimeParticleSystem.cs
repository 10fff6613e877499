/*
 * Steps every child particle system by real, unscaled frame time, skipping frames while the time
 * scale is zero.
 */
using UnityEngine;

public class cUnscaledTimeParticleSystem : MonoBehaviour
{
	private ParticleSystem[]	m_ParticleSystems;

	void Awake()
	{
		m_ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	// FOR OLD UNITY PARTICLE SYSTEMS ONLY - NON-SIMULATED
	void Update()
	{
		if (m_ParticleSystems != null && Time.timeScale > 0.0f)
		{
			for (int i = 0; i < m_ParticleSystems.Length; i++)
			{
				// Restart false continues from the current state; true includes each system's
				// children.
				m_ParticleSystems[i].Simulate(Time.unscaledDeltaTime, true, false);
			}
		}
	}
}
