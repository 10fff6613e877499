/*
 * Loads every currency prefab from a Resources folder into its own object pool at Awake, then
 * sorts the pools by each prefab's cCurrencyObject currency value so that a pool's list index
 * equals the eCurrencies value used to fetch from it. GetCurrencyObject takes a free instance from
 * the matching pool, and Restart passes a restart on to every pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cCurrencyManager : MonoBehaviour
{
	public enum eCurrencies
	{
		NONE = -1,
		COIN,
	};

	public string m_CurrencyFolder;
	public int m_Copies;

	private List<cResourceObjectPool> m_CurrencyPools = new List<cResourceObjectPool>();

	//------------------------------------------------------
	// Awake
	//------------------------------------------------------
	void Awake()
	{
		cMasterManager.GetInstance().m_CurrencyManager = this;
		transform.position = Vector3.zero;

		// Load Currency Objects
		var Currency = Resources.LoadAll<GameObject>(m_CurrencyFolder);
		for (var i = 0; i < Currency.Length; ++i)
		{
			m_CurrencyPools.Add(new cResourceObjectPool(transform, Currency[i], m_Copies));
		}

		// Sort the currency objects
		m_CurrencyPools.Sort(delegate(cResourceObjectPool x, cResourceObjectPool y)
		{
			// Index equals enum value only when each currency has exactly one prefab; with a
			// single coin prefab, COIN (0) lands at index 0.
			return x.GetPrefab().GetComponent<cCurrencyObject>().m_Currency.CompareTo(y.GetPrefab().GetComponent<cCurrencyObject>().m_Currency);
		});
	}

	//------------------------------------------------------
	// GetCurrencyObject
	//------------------------------------------------------
	public cCurrencyObject GetCurrencyObject(eCurrencies Currency)
	{
		// NONE is filtered out here because casting it would give index -1.
		if (Currency != eCurrencies.NONE)
		{
			var Go = m_CurrencyPools[(int)Currency].GetFree();
			if (Go != null)
			{
				return Go.GetComponent<cCurrencyObject>();
			}
		}
		return null;
	}

	//------------------------------------------------------
	// Restart
	//------------------------------------------------------
	public void Restart()
	{
		// Let all the pools know we've restarted
		for (var i = 0; i < m_CurrencyPools.Count; ++i)
		{
			m_CurrencyPools[i].Restart();
		}
	}
}
