/*
 * Keeps one cUI_3D_ObjectSetup per type; each setup's stack holds that type's free objects.
 * Registering a setup fills its stack with six instances. GetObject pops one, or creates a new
 * instance when the stack is empty, and ReturnObject pushes an object back by its m_Type.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUI_3D_ObjectsPool : MonoBehaviour 
{
	Dictionary<cUI_3D_Object.eType, cUI_3D_ObjectSetup>	m_Pools = new Dictionary<cUI_3D_Object.eType, cUI_3D_ObjectSetup>();
	

	void Awake()
	{
		cMasterManager.GetInstance().m_GameManager.m_UI_3D_ObjectsPool = this;
	}

	cUI_3D_Object CreateInstance(cUI_3D_Object.eType type)
	{
		cUI_3D_Object poolableObject = Instantiate(m_Pools[type].m_TemplateObject).GetComponent<cUI_3D_Object>();
        // The type is set before Initialise so that ReturnObject later finds the right stack.
        poolableObject.m_Type = type;
		poolableObject.transform.SetParent(m_Pools[type].m_InitialParent, false);
		poolableObject.Initialise(m_Pools[type]);
		return poolableObject;
	}
	
	public cUI_3D_Object GetObject (cUI_3D_Object.eType type)
	{
		cUI_3D_ObjectSetup 	data = m_Pools[type];
		cUI_3D_Object		pooledObject = null;

		if (data.m_AvailableObjects.Count > 0)
		{
			pooledObject = data.m_AvailableObjects.Pop();	
		}
		else
		{
			pooledObject = CreateInstance(type);
		}
		return pooledObject;
	}

	public void ReturnObject (cUI_3D_Object pooledObject)
	{
		m_Pools[pooledObject.m_Type].m_AvailableObjects.Push(pooledObject);
	}

	public void RegisterObjectSetup(cUI_3D_ObjectSetup data)
	{
		cUI_3D_Object.eType type = data.m_Type;

		// Dictionary.Add throws on a second setup for the same type, and GetObject and
		// ReturnObject throw for a type that was never registered.
		m_Pools.Add(type, data);

		int iCreateCount = 6;
		for (int i = 0; i < iCreateCount; i ++)
		{
			m_Pools[type].m_AvailableObjects.Push(CreateInstance(type));
		}

	}
}
