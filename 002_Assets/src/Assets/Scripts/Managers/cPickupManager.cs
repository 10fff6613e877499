using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools every pickup prefab in the Resources folder m_PickupsFolder. During play it keeps at most
/// one random pickup out, with m_TimeBetweenPickups seconds between them.
/// </summary>
public class cPickupManager : MonoBehaviour {

	public enum ePickups
	{
		WEAPON = 0,
		BOMB,
		COUNT
	}

	// Public
	public string		m_PickupsFolder;
	public int			m_Copies;
	public float		m_TimeBetweenPickups;

	// Private
	List<cResourceObjectPool>		m_PickupPools = new List<cResourceObjectPool>();
	cPickup							m_CurrentPickup;
	cPickup							m_SpaffPickup;	// Pickup used to spaff weapon pickups
	float							m_fTimer;		
	float							m_fTotalProbability;


	// ----------------------------------------------------------------------------

	void Awake()
	{
		// Assign instance to master manager
		cMasterManager.GetInstance().m_PickupManager = this;

		// Re-initialise position to 0.0f, 0.0f, 0.0f
		transform.position = Vector3.zero;

		// Load all pickup prefabs
		GameObject[] pickups = Resources.LoadAll<GameObject>(m_PickupsFolder);
		for(int i = 0; i < pickups.Length; ++i)
		{
			m_PickupPools.Add(new cResourceObjectPool(transform, pickups[i], m_Copies));
		}

		// Sort pickups (lowest to highest)
		m_PickupPools.Sort(delegate(cResourceObjectPool x, cResourceObjectPool y) { return x.GetPrefab().GetComponent<cPickup>().m_Type.CompareTo(y.GetPrefab().GetComponent<cPickup>().m_Type); });

		// Calculate probabilities
		for(int i = 0; i < m_PickupPools.Count; ++i)
		{
			cPickup pickup = m_PickupPools[i].GetPrefab().GetComponent<cPickup>();
			if(pickup != null)
			{
				// Running total makes each m_AdjustedProbability an upper bound. Example: weights
				// 0.7 and 0.3 give bounds 0.7 and 1.0, with a total of 1.0.
				m_fTotalProbability += pickup.m_Probability;

				// Update adjusted probability
				pickup.m_AdjustedProbability = m_fTotalProbability;
			}
		}
	}

	void OnDisable()
	{
		transform.position = Vector3.zero;
	}

	void Update()
	{
		// The timer only advances in play, outside boss battles, celebrations and the basic
		// gameplay tutorial.
		if(cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING && cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle() == null &&
           !cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.IsCelebrating() && !cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
		{
            // Verify spaff pickup data
            if(m_SpaffPickup != null && !m_SpaffPickup.gameObject.activeInHierarchy)
            {
                m_SpaffPickup = null;
            }

			// Update current pickup
			if(m_CurrentPickup != null)
			{
				if(!m_CurrentPickup.gameObject.activeInHierarchy)
				{
					// Collected or expired. The next pickup then waits the full interval again.
					m_CurrentPickup = null;

					// Reset timer
					m_fTimer = 0.0f;
				}
			}
			else
			{
				// Update timer
				m_fTimer += Time.deltaTime;

				// If no pool has a free object, the timer is left past the limit and a pickup is
				// tried again every frame.
				if(m_fTimer >= m_TimeBetweenPickups)
				{
					// Get random free pickup
					m_CurrentPickup = GetRandomPickup();

					// Spawn the pickup and reset timer
					if(m_CurrentPickup != null)
					{
						m_CurrentPickup.Spawn();

						// Reset timer
						m_fTimer = 0.0f;
					}
				}
			}
		}
	}

	// ----------------------------------------------------------------------------
	
	public bool IsPickupActive()
	{
		for(int i = 0; i < m_PickupPools.Count; ++i)
		{
			if(m_PickupPools[i].AreAnyActive())
			{
				return true;
			}
		}

		return false;
	}

	public void SpawnParticularPickup(ePickups pickupType)
	{
		// Set particular pickup type (and get a free one)
		SetPickup(pickupType);

		// Spawn the pickup (unless no free one was found and the current one is still out)
		if(m_CurrentPickup != null && !m_CurrentPickup.gameObject.activeInHierarchy)
		{
			m_CurrentPickup.Spawn();
			
			// Reset timer
			m_fTimer = 0.0f;
		}
	}

	// ----------------------------------------------------------------------------
	
	public void SpaffWeaponPickup(Vector3 Position, cWeaponManager.eWeapons Weapon, float fDelay)
	{
		// Only one spaffed pickup at a time. Calls made while it is out are ignored until it is
		// deactivated or Restart runs.
		if(m_SpaffPickup == null)
		{
			// Get free pickup item (or null if there are none)
			GameObject spaffPickup = m_PickupPools[0].GetFree();
			if(spaffPickup != null)
			{
				// Get pickup component for free pickup GameObject
				m_SpaffPickup = spaffPickup.GetComponent<cPickup>();

				// Spaff the weapon upgrade pickup 
				m_SpaffPickup.Spaff(Position, Weapon, fDelay);
			}
		}
	}

	// ----------------------------------------------------------------------------

	public void SetPickup(ePickups pickupType)
	{
		// Takes the first pool of that type with a free object. If none is free, m_CurrentPickup
		// is left as it was.
		for(int i = 0; i < m_PickupPools.Count; ++i)
		{
			cPickup pickup = m_PickupPools[i].GetPrefab().GetComponent<cPickup>();
			if(pickup != null && pickup.m_Type == pickupType)
			{
				GameObject freePickup = m_PickupPools[i].GetFree();
				if(freePickup != null)
				{
					// Set current pickup
					m_CurrentPickup = freePickup.GetComponent<cPickup>();
					return;
				}
			}
		}
	}

	// ----------------------------------------------------------------------------

	public cPickup GetRandomPickup()
	{
		// Picks the first pool whose bound is at least fRand. With bounds 0.7 and 1.0, a roll of
		// 0.5 picks WEAPON. If that pool has nothing free, later pools are tried but earlier ones
		// never are. Returns null when nothing is free.
		float fRand = Random.Range(0.0f, m_fTotalProbability);

		for(int i = 0; i < m_PickupPools.Count; ++i)
		{
			cPickup pickup = m_PickupPools[i].GetPrefab().GetComponent<cPickup>();

			if(pickup != null && fRand <= pickup.m_AdjustedProbability)
			{
				GameObject freePickup = m_PickupPools[i].GetFree();
				if(freePickup != null)
				{
					return freePickup.GetComponent<cPickup>();
				}
			}
		}

		return null;
	}

	// ----------------------------------------------------------------------------

	public void Restart()
	{
		for(int i = 0; i < m_PickupPools.Count; ++i)
		{
			m_PickupPools[i].Restart();
		}

		// Both references are dropped after the pools reset so Update starts the cycle afresh.
		m_CurrentPickup = null;
		m_SpaffPickup = null;
	}

	// ----------------------------------------------------------------------------
}
