/*
 * Pools instances of one prefab under a parent. A copy counts as free while it is inactive in the
 * hierarchy, so callers claim one by activating it and release it by deactivating it. The derived
 * enemy pool searches its active copies for the nearest live target.
 */
using System.Collections.Generic;
using UnityEngine;

public class cResourceObjectPool
{
	protected GameObject	m_Prefab;
	protected List<GameObject>	m_Pool = new List<GameObject>();

	public cResourceObjectPool()
	{
	}

	public cResourceObjectPool(Transform parent, GameObject Prefab, int Copies)
	{
		m_Prefab = Prefab;

		for (int i = 0; i < Copies; i++)
		{
			GameObject PooledObject = GameObject.Instantiate(Prefab);
			// Toggling each copy on and off means it has been active once before it is parked
			// inactive.
			PooledObject.SetActive(true);
			PooledObject.SetActive(false);
			PooledObject.transform.SetParent(parent, false);
			m_Pool.Add(PooledObject);
		}
	}

	public GameObject GetFree()
	{
		for (int i = 0; i < m_Pool.Count; i++)
		{
			if (!m_Pool[i].activeInHierarchy)
			{
				return m_Pool[i];
			}
		}

		// No free copies
		return null;
	}

	/// <summary>
	/// Returns the first active copy at or after nStartIndex and stores its index there; the caller
	/// has to add one before the next call, or the same copy comes back.
	/// </summary>
	public GameObject GetNextUsed(ref int nStartIndex)
	{
		for (int i = nStartIndex; i < m_Pool.Count; i++)
		{
			if (m_Pool[i].activeInHierarchy)
			{
				nStartIndex = i;
				return m_Pool[i];
			}
		}
		
		// No more active
		return null;
	}

	public bool AreAnyActive()
	{
		for (int i = 0; i < m_Pool.Count; i++)
		{
			if (m_Pool[i].activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	public GameObject GetPrefab()
	{
		return m_Prefab;
	}

	public T[] GetComponents<T>()
	{
		// Null when the prefab lacks T; otherwise one entry per copy.
		T[] returnArray = null;

		if(m_Prefab.GetComponent<T>() != null)
		{
			returnArray = new T[m_Pool.Count];
			for (int i = 0; i < m_Pool.Count; i++)
			{
				returnArray[i] = m_Pool[i].GetComponent<T>();
			}
		}

		return returnArray;
	}

	public void Restart()
	{
		for (int i = 0; i < m_Pool.Count; i++)
		{
			m_Pool[i].SetActive(false);
		}
	}

	public bool Contains(GameObject gameObject)
	{
		if (m_Prefab == gameObject)
		{
			return true;
		}

		for (int i = 0; i < m_Pool.Count; i++)
		{
			if (m_Pool[i] == gameObject)
			{
				return true;
			}
		}
		return false;
	}
}

public class cEnemyResourceObjectPool : cResourceObjectPool
{
	public cEnemyResourceObjectPool(Transform parent, GameObject Prefab, int Copies):
		base(parent, Prefab, Copies)
	{

	}

	/// <summary>
	/// sqrDist is both the limit and the result, so seeding it with a large value and calling
	/// across several pools keeps the overall nearest in closestObj.
	/// </summary>
	public void GetClosestEnemy(Vector3 referencePoint, bool aheadOnly, ref GameObject closestObj, ref float sqrDist)
	{
		for (int i = 0; i < m_Pool.Count; i++)
		{
			GameObject enemyObj = m_Pool[i];
			if(enemyObj.activeInHierarchy == true)
			{
				Vector3 vectorToPoint = enemyObj.transform.position - referencePoint;
				float enemySqrDist = vectorToPoint.sqrMagnitude;
				if(enemySqrDist < sqrDist)
				{
					// Ahead means in front on z with |x| at most twice z; an offset of (4,0,2)
					// passes, while (5,0,2) fails.
					if( (aheadOnly == false) ||
						(vectorToPoint.z > 0.0f && Mathf.Abs(vectorToPoint.x)*0.5f <= vectorToPoint.z))
					{
						cObjectDeath objectDeath = enemyObj.GetComponent(typeof(cObjectDeath)) as cObjectDeath;
						if(objectDeath == null || objectDeath.GetState() == cObjectDeath.eState.STATE_ALIVE || objectDeath.GetState() == cObjectDeath.eState.STATE_HIT)
						{
							// For the aimer - only attract if onscreen
							if(aheadOnly == true)
							{
								Vector2 screenPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(enemyObj.transform.position);
								
								if (screenPosition.x < 0 || screenPosition.x > Screen.width || screenPosition.y < 0 || screenPosition.y > Screen.height)
								{
									continue;
								}
							}

							closestObj = enemyObj;
							sqrDist = enemySqrDist;
						}
					}
				}
			}
		}
	}
}
