/*
 * Holds stacks of inactive, pre-made effect instances, one stack per eType value, so effects are
 * reused rather than created and destroyed. Awake registers the manager and fills each pool from
 * its inspector template. GetFromPool pops an instance and creates one more when the stack is
 * empty; ReturnToPool pushes an instance back. Pooled objects stay children of this manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class cPoolManager : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------------------
	public enum eType : int
	{
		PFX_NOT_SET = -1,

		PFX_UI_COIN = 0,
		
		/// <summary>
		/// PFX_UI_COUNT equals 10, so the entries after it run from 11 (PFX_IMPACT) to 18 and COUNT
		/// is 19. Indices 1 to 10 never get a pool, so GetFromPool returns null for them.
		/// PFX_NOT_SET indexes -1 and throws.
		/// </summary>
		PFX_UI_COUNT = PFX_UI_COIN + 10,

		PFX_IMPACT,
		PFX_IMPACT_ROCKET,
		GLITTER_BOMB_MARKER,
		PFX_IMPACT_GLITTERBALL,
		PFX_IMPACT_LIGHTNING,
		PFX_IMPACT_FREEZE,
		PFX_WEAPON_PICKUP,
		PFX_LIGHTNING_IMPACT,

		COUNT,
	} //--- end of eType ---

	//--------------------------------------------------------------------------------------------------------------
	// inspector
	public GameObject m_TemplatePFX_UICoin;
	public GameObject m_TemplatePFX_Impact;
	public GameObject m_TemplatePFX_ImpactRocket;
	public GameObject m_TemplateGlitterBombMarker;
	public GameObject m_TemplatePFX_ImpactGlitterBall;
	public GameObject m_TemplatePFX_ImpactLightning;
	public GameObject m_TemplatePFX_ImpactFreeze;
	public GameObject m_TemplatePFX_WeaponPickup;
	public GameObject m_TemplatePFX_LightningImpact;

	//--------------------------------------------------------------------------------------------------------------
	private GameObject[] m_PoolStackTemplates;
	private Stack<GameObject>[] m_PoolStacks;


	//--------------------------------------------------------------------------------------------------------------
	// Unity ^^^
	void Awake() 
	{
		// self registration
		cMasterManager.GetInstance().m_PoolManager = this;

		// construct
		m_PoolStackTemplates = new GameObject[(int)eType.COUNT];
		m_PoolStacks = new Stack<GameObject>[(int)eType.COUNT];

		// create pools
		CreatePool(eType.PFX_UI_COIN, m_TemplatePFX_UICoin, 10);
		CreatePool(eType.PFX_IMPACT, m_TemplatePFX_Impact, 30);
		CreatePool(eType.PFX_IMPACT_ROCKET, m_TemplatePFX_ImpactRocket, 20);
		CreatePool(eType.GLITTER_BOMB_MARKER, m_TemplateGlitterBombMarker, 2);
		CreatePool(eType.PFX_IMPACT_GLITTERBALL, m_TemplatePFX_ImpactGlitterBall, 5);
		CreatePool(eType.PFX_IMPACT_LIGHTNING, m_TemplatePFX_ImpactLightning, 5);
		CreatePool(eType.PFX_IMPACT_FREEZE, m_TemplatePFX_ImpactFreeze, 5);
		CreatePool(eType.PFX_WEAPON_PICKUP, m_TemplatePFX_WeaponPickup, 1);
		CreatePool(eType.PFX_LIGHTNING_IMPACT, m_TemplatePFX_LightningImpact, 5);
	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	// System functions ^^^
	private void CreatePool(eType type, GameObject template, int amount = 1)
	{
		// check
		int index = (int)type;
		if(m_PoolStacks[index] == null)
		{
			m_PoolStacks[index] = new Stack<GameObject>();
		} //^^^

		// remember template and add to stack
		m_PoolStackTemplates[index] = template;
		// This only tops the pool up. Asking for 30 when 12 are already pooled adds 18; a pool
		// already at or above amount adds nothing, because the loop does not run.
		AddToPool(type, amount - m_PoolStacks[index].Count);
	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	// Helper ^^^
	public void AddToPool(eType type, int amount = 1)
	{
		Stack<GameObject> stack = m_PoolStacks[(int)type];
		GameObject template = m_PoolStackTemplates[(int)type];
		if(stack != null && template != null)
		{
			for(int i = 0; i < amount; ++i)
			{
				GameObject instance = Instantiate(template);
				{
					instance.transform.parent = this.transform;
					instance.SetActive(false);		// an active pooled object pushes itself as it is disabled
					// The check stops an instance from being pushed twice if deactivating it
					// already returned it to the stack.
					if(!stack.Contains(instance))
						stack.Push(instance);
				} 
			} //--- end for

		} //^^^ successful

	} //^^^

	//--------------------------------------------------------------------------------------------------------------
	// Helper ^^^
	public void ReturnToPool<T>(eType type, T poolObject, bool disabling)
	{
		Stack<GameObject> stack = m_PoolStacks[(int)type];
		if(stack != null)
		{
			GameObject obj = poolObject as GameObject;
			stack.Push(obj);
			
			// A caller that is already being disabled passes true, so the object is neither
			// deactivated again nor moved. Otherwise it is hidden and reparented here, keeping its
			// local position values because worldPositionStays is false.
			if(!disabling)
			{
				obj.SetActive(false);
				obj.transform.SetParent(this.transform, false);
			}
		} //^^^ successful
	} //^^^
	
	//--------------------------------------------------------------------------------------------------------------
	public T GetFromPool<T>(eType type) where T : class
	{
		T rtn = null;
		
		Stack<GameObject> stack = m_PoolStacks[(int)type];
		if(stack != null)
		{
			if(stack.Count == 0)
			{
				AddToPool(type);
			}
			// The popped object is still inactive and parented here, so the caller must activate
			// it. The as cast yields null when the object is not a T.
			rtn = (stack.Pop() as T);
		} //^^^ successful
		
		return rtn;
	} //^^^ 
} //^^^eof
