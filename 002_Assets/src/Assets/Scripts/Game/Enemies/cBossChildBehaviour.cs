/*
 * Boss-battle enemy that, when spawned, fires or ceases its weapon according to the battle's
 * current phase.
 */
using UnityEngine;

public class cBossChildBehaviour : cSetEnemyBehaviour
{
	protected cBossBattle m_Battle;
	
	public cBossBattle.ePhases m_StartFiringPhase;
	public cBossBattle.ePhases m_StopFiringPhase;
	
	public bool m_ShouldMoveWhenDead = true;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	override public bool Spawn( cEnemyBehaviourSpawner Spawner )
	{
		base.Spawn(Spawner);
		
		m_Battle = Spawner as cBossBattle;
		
		if( m_Weapon != null )
		{
			// Half-open window in enum order: fires when the phase is at least the start phase and
			// below the stop phase, so equal start and stop never fire.
			if( m_Battle.GetPhase() >= m_StartFiringPhase && m_Battle.GetPhase() < m_StopFiringPhase )
			{
				m_Weapon.Fire( 1.0f );
			}
			else
			{
				m_Weapon.CeaseFire();
			}
		}
		
		return true;
	}
	
	virtual public void OnPhaseChange( cBossBattle.ePhases Phase )
	{
		switch( Phase )
		{
		case cBossBattle.ePhases.EXITING:
			break;
		}
	}
	
	override public bool ShouldMoveWhenDead()
	{
		return m_ShouldMoveWhenDead;
	}
	
	public override bool IsBossBehaviour()
	{
		return true;
	}
};
