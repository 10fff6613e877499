/*
 * Spawns the roller derby boss's children in ordered sets instead of at random, one template per
 * call in turn.
 */
using UnityEngine;

public class cRollerDerbyBossBattle : cBossBattle
{
	public int m_ChildrenInSet;

	private int m_SpawnIndex;
	private int m_Spawns;
	
	override public void Spawn()
	{
		base.Spawn();
		m_SpawnIndex = 0;
		m_Spawns = 0;
	}
	
	override public cEnemyBehaviour SpawnBehaviour()
	{
		cEnemyBehaviour Behaviour = cMasterManager.GetInstance().m_EnemyManager.GetBehaviour<cEnemyBehaviour>( m_ChildBehaviourTemplates[m_SpawnIndex] );
		
		if( Behaviour != null )
		{
			Behaviour.Spawn(this);
		}
		
		m_Spawns++;
		m_Spawns %= m_ChildrenInSet;

		m_fTimer = 0.0f;
		// After m_ChildrenInSet spawns the timer stops until a phase change restarts it. With a
		// set of 3 and 2 templates, templates 0, 1, 0 spawn, then spawning pauses.
		if( m_Spawns == 0 )
		{
			m_SpawnIndex = 0;
			m_fTimer = -1.0f;
		}
		else
		{
			m_SpawnIndex++;
			m_SpawnIndex %= m_ChildBehaviourTemplates.Count;
		}

		
		
		return Behaviour;
	}
}
