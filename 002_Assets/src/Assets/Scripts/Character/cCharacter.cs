using UnityEngine;

/// <summary>
/// A character model (the llama or an enemy): its animations, trails, attach point and life
/// </summary>
public class cCharacter : MonoBehaviour
{
	/// <summary>
	/// Where effects (ice cubes, lightning flashes) attach, if not the behaviour itself
	/// </summary>
	public GameObject m_AttachPoint;

	private Animator m_Animator;
	private cObjectDeath m_Death;
	private TrailRenderer[] m_Trails;
	private bool m_bDead;

	void Awake()
	{
		m_Animator = GetComponentInChildren<Animator>();
		m_Death = GetComponent<cObjectDeath>();
		m_Trails = GetComponentsInChildren<TrailRenderer>(true);
	}

	public void TriggerAnim(string Trigger)
	{
		m_Animator.SetTrigger(Trigger);
	}

	public void ActivateTrails(bool bActive)
	{
		for (int i = 0; i < m_Trails.Length; i++)
		{
			m_Trails[i].enabled = bActive;
		}
	}

	/// <summary>
	/// Plays the death, which ends with the character deactivated
	/// </summary>
	public void Kill()
	{
		m_bDead = true;
		if (m_Death != null)
		{
			m_Death.Kill();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Back to life, full size and without trails (they come on when the game starts)
	/// </summary>
	public void Restart()
	{
		m_bDead = false;
		transform.localScale = Vector3.one;
		ActivateTrails(false);
	}

	public bool IsDead()
	{
		return m_bDead;
	}
}
