/*
 * Base for pickups that travel between two world points over a set time. Spawn converts two screen
 * points to world positions and resets the timer. Update advances the timer and clamps it to the
 * travel time, so subclasses can treat timer divided by travel time as progress from 0 to 1. Each
 * frame, LateUpdate then switches the object off and counts a missed powerup once it leaves the
 * environment bounds.
 */
using UnityEngine;

public class cPickup : MonoBehaviour
{
	public cPickupManager.ePickups m_Type;
	
	// Visible properties
	public float m_ObjectRotation;
	
	// Probabilities
	[Range(0.0f, 1.0f)]
	public float m_Probability;
	[HideInInspector]
	public float m_AdjustedProbability;
	
	protected float m_fTimer;
	protected float m_fTravelTime;
	
	protected Vector3 m_From;
	protected Vector3 m_To;
	
	public virtual void Update()
	{
		m_fTimer += Time.deltaTime;
		
		if(m_fTimer > m_fTravelTime)
		{
			m_fTimer = m_fTravelTime;
		}
	}
	
	public virtual void LateUpdate()
	{
		// The bounds form a rectangle on the ground plane. The manager's m_From and m_To hold the
		// x limits in their x and the z limits in their y. Leaving on any side counts as exactly
		// one miss.
		if(transform.position.x >= cMasterManager.GetInstance().m_EnvironmentManager.m_To.x)
		{
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.POWERUP_MISSED, 1);
			this.gameObject.SetActive(false);
		}
		else if(transform.position.x <= cMasterManager.GetInstance().m_EnvironmentManager.m_From.x)
		{
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.POWERUP_MISSED, 1);
			this.gameObject.SetActive(false);
		}
		else if(transform.position.z >= cMasterManager.GetInstance().m_EnvironmentManager.m_To.y)
		{
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.POWERUP_MISSED, 1);
			this.gameObject.SetActive(false);
		}
		else if(transform.position.z <= cMasterManager.GetInstance().m_EnvironmentManager.m_From.y)
		{
			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.POWERUP_MISSED, 1);
			this.gameObject.SetActive(false);
		}
	}
	
	protected void Spawn(Vector2 ScreenFrom, Vector2 ScreenTo, float fTime)
	{
		m_From = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(ScreenFrom);
		m_To = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(ScreenTo);
		
		m_fTravelTime = fTime;
		
		m_fTimer = 0.0f;
		gameObject.SetActive(true);
		gameObject.transform.localPosition = m_From;
		gameObject.transform.localEulerAngles = Vector3.zero;
	}
	
	public virtual void Spaff(Vector3 Position, cWeaponManager.eWeapons Weapon, float fDelay)
	{
	}
	
	public virtual void Spawn()
	{	
	}
	
	public virtual void Apply(GameObject Target)
	{	
	}
}
