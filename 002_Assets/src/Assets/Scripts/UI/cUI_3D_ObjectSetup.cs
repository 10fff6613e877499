/*
 * Holds the settings and the stack of free objects for one pooled type. Start registers it with
 * the pool found on the game manager and then disables this component, which only stores data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUI_3D_ObjectSetup : MonoBehaviour 
{
	public cUI_3D_Object.eType m_Type;

	public Transform			m_InitialParent;
	public GameObject			m_TemplateObject;

	public RectTransform 		m_TargetRectTransform;
	public RectTransform		m_SourceRectTransform;
	public BezierSpline 		m_Spline;

	public Stack<cUI_3D_Object> m_AvailableObjects = new Stack<cUI_3D_Object>();

	void Start () 
	{
		cMasterManager.GetInstance().m_GameManager.m_UI_3D_ObjectsPool.RegisterObjectSetup(this);
		this.enabled = false;
	}
}
