/*
 * Each time it is enabled, switches on every object in the enable list, then switches off every
 * one in the disable list.
 */
using System.Collections.Generic;
using UnityEngine;

public class cOnEnable : MonoBehaviour
{

	public List<GameObject>	m_EnableObjects = new List<GameObject>();
	public List<GameObject> m_DisableObjects = new List<GameObject>();

	// Use this for initialization
	void OnEnable ()
	{
		for (int i = 0; i < m_EnableObjects.Count; i++)
		{
			m_EnableObjects[i].SetActive(true);
		}

		for (int i = 0; i < m_DisableObjects.Count; i++)
		{
			m_DisableObjects[i].SetActive(false);
		}
	}
}
