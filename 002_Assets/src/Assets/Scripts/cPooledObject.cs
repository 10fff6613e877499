/*
 * Returns its game object to the shared pool manager once a countdown ends: enabling resets the
 * timer to the lifetime, each Update subtracts frame time, and a disable before the timer runs out
 * returns the object early.
 */
using UnityEngine;

public class cPooledObject : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------------------
	
	// inspector
	public cPoolManager.eType m_Type;
	public float m_Lifetime = 0.75f;

	//--------------------------------------------------------------------------------------------------------------
	// private var.
	private float m_fTimer;
	private cPoolManager m_PoolManager;

	
	//--------------------------------------------------------------------------------------------------------------
	// Use ta this ^^^
	void Awake()
	{
		// register 
		m_PoolManager = cMasterManager.GetInstance().m_PoolManager;
	}
	
	//--------------------------------------------------------------------------------------------------------------
	// Use ta this ^^^
	void OnEnable()
	{
		// reset timer
		m_fTimer = m_Lifetime;
	}

	//--------------------------------------------------------------------------------------------------------------
	// Unity ^^^
	void OnDisable()
	{
		// return to pool
		if(m_fTimer > 0)
		{
			// Zeroing before the call stops this check from passing again until the next OnEnable.
			m_fTimer = 0.0f;
			m_PoolManager.ReturnToPool(m_Type, gameObject, true);
		}
	}


	//--------------------------------------------------------------------------------------------------------------
	// Unity ^^^
	public void SetLifetime(float fLifetime)
	{
		// This is only read at the next OnEnable, so the running countdown keeps its value.
		m_Lifetime = fLifetime;
	}
	
	//--------------------------------------------------------------------------------------------------------------
	// Unity ^^^
	void Update()
	{
		// decrement timer
		m_fTimer -= Time.deltaTime;
		// The timer then stays non-positive, so a later OnDisable skips a second return.
		if(m_fTimer <= 0)
		{
			// return to pool - disabling
			m_PoolManager.ReturnToPool(m_Type, gameObject, false);
		} //^^^
	} //^^^
} //^^^eof
