/*
 * Drives the boss itself: one object per battle phase, phase damage accounting, and animator and
 * particle checks used by cBossBattle. Awake builds the per-phase objects, reusing one instance
 * where templates repeat, and Spawn links to the battle and splits its health into three shares.
 * Hits from player projectiles, bombs and AOE feed Damage, which during the combat phases calls
 * the battle's NextPhase once a share is used up. The battle then calls OnPhaseChange, which
 * resets the phase damage and either swaps in that phase's object or, when the object is shared,
 * fires phase triggers on its animators.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cBossBehaviour : cEnemyBehaviour
{
	/// <summary>
	/// Indexed by ePhases from ENTERING to EXITING; OnPhaseChange uses the phase value directly as
	/// the index into the matching m_BossObjects entry.
	/// </summary>
	public GameObject[] m_BossObjectTemplates = new GameObject[(int)cBossBattle.ePhases.COUNT];
	protected List<GameObject> m_BossObjects = new List<GameObject>();
	
	protected cBossBattle m_Battle;
	protected GameObject m_CurrentBossObject;
	protected cObjectDeath m_Death;
	protected Animator[] m_Animators;
	protected ParticleSystem[] m_ParticleSystems;

	protected int m_HealthPerPhase;
	protected int m_DamageInPhase;
	
	protected bool m_bInvincible = false;
	protected bool m_bPlayedDamagedVO = false;
	protected bool m_bBombDamageApplied = false;
	
	public override void Awake()
	{
		base.Awake();
		
		for( int i = 0; i < m_BossObjectTemplates.Length; i++ )
		{
			// Slots that share a template get the same instance, which lets OnPhaseChange play
			// transition triggers instead of swapping objects.
			GameObject bossObject = GetExistingBossObject( m_BossObjectTemplates[i], i );
			
			if( bossObject == null )
			{
				bossObject = GameObject.Instantiate( m_BossObjectTemplates[i] );
				bossObject.SetActive( true );
				bossObject.SetActive( false );
				// Passing false keeps the instance's local position, rotation and scale relative
				// to this object.
				bossObject.transform.SetParent(transform,false);
			}
			
			m_BossObjects.Add( bossObject );
		}
	}
	
	private GameObject GetExistingBossObject( GameObject Template, int Index )
	{
		// Only slots already built are searched, so the first earlier slot with the same template
		// supplies the instance.
		for( int i = 0; i < m_BossObjects.Count; i++ )
		{
			if( m_BossObjectTemplates[i] == Template )
			{
				return m_BossObjects[i];
			}
		}
		
		return null;
	}
	
	override public void OnTriggerEnter( Collider other )
	{
		base.OnTriggerEnter( other );
		
		// A projectile without a cProjectile component deals 1 damage; an AOE without a
		// cAOECollider deals none.
		if( other.gameObject.CompareTag( "PlayerProjectile" ) || other.gameObject.CompareTag( "PlayerPopsicle" ) )
		{
			cProjectile projectile = other.gameObject.GetComponent<cProjectile>();
			
			if( projectile != null )
			{
				Damage( projectile.m_Damage );
			}
			else
			{
				Damage( 1 );
			}
		}
		else if( other.gameObject.CompareTag( "PlayerBomb" ) )
		{
			Damage( cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_LlamageddonBossDamage );
			// This flag lets cBossBattle.OnBombEnd skip its fallback bomb damage.
			m_bBombDamageApplied = true;
		}
		else if( other.gameObject.CompareTag( "PlayerAOE" ) )
		{
			cAOECollider aoeCollider = other.gameObject.GetComponent<cAOECollider>();
			
			if( aoeCollider != null )
			{
				Damage( aoeCollider.m_Damage );
			}
		}
	}
	
	override public void Update()
	{
		base.Update();
		
	}
	
	override public bool Spawn( cEnemyBehaviourSpawner Spawner )
	{
		base.Spawn(Spawner);
		
		m_Battle = Spawner as cBossBattle;
		// Integer division: battle health 100 gives 33 per phase, so the three phases need 99
		// damage in total.
		m_HealthPerPhase = m_Battle.GetHealth() / 3;
		
		// Cleared so the first OnPhaseChange treats the ENTERING object as new and activates it.
		m_CurrentBossObject = null;
		
		m_bInvincible = false;
		m_bPlayedDamagedVO = false;
		m_bBombDamageApplied = false;
		
		for( int i = 0; i < m_BossObjects.Count; i++ )
		{
			m_BossObjects[i].SetActive( false );
		}
		
		return true;
	}
	
	override public bool Damage( int Damage )
	{
		if( base.Damage( Damage ) )
		{
			// Damage only counts toward phases while the boss is not invincible, the game is
			// playing and the battle is in PHASE_1 to PHASE_3. The death effect still registers a
			// hit otherwise.
			if( !m_bInvincible && cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING )
			{
				switch( m_Battle.GetPhase() )
				{
				case cBossBattle.ePhases.PHASE_1:
				case cBossBattle.ePhases.PHASE_2:
				case cBossBattle.ePhases.PHASE_3: 
					m_Damage += Damage;
					m_DamageInPhase += Damage;
					
					// Overflow is not carried over: with 33 per phase, 30 taken and a hit of 5,
					// the phase advances and OnPhaseChange resets the count to 0, dropping the
					// extra 2.
					if( m_DamageInPhase >= m_HealthPerPhase )
					{
						m_Battle.NextPhase();
						m_bPlayedDamagedVO = false;
					}
					else
					{
						// Play a VO line once half of the phase's health is gone.
						if (!m_bPlayedDamagedVO && m_DamageInPhase >= m_HealthPerPhase / 2)
						{
							m_bPlayedDamagedVO = true;
							cMasterManager.GetInstance().m_VOManager.PlayBossVO( cVOManager.eBossVOType.DAMAGED );
						}
					}
					
					break;
				}
			}
			
			if( m_Death != null )
			{
				m_Death.Hit();
			}
			
			return true;
		}
		
		return false;
	}
	
	override public void Finish()
	{
		base.Finish();
		// Advancing after finishing moves the battle on, which from EXITING reaches its final
		// COUNT step.
		m_Battle.NextPhase();
	}

	override public bool IsDead()
	{
		return base.IsDead();
	}
	
	override public bool ShouldMoveWhenDead()
	{
		return false;
	}
	
	public override bool IsBossBehaviour()
	{
		return true;
	}
	
	virtual public void OnPhaseChange( cBossBattle.ePhases Phase )
	{
		m_DamageInPhase = 0;

		// NONE (-1) hides the current object; COUNT never arrives here because the battle resets
		// to NONE first.
		if( Phase >= 0 )
		{
			// A different object means a real swap: the new object is shown at unit scale, its
			// components are cached, and PHASE is set without triggers.
			if( m_CurrentBossObject != m_BossObjects[(int)Phase] )
			{
				if( m_CurrentBossObject != null )
				{
					m_CurrentBossObject.SetActive( false );
				}
				
				m_CurrentBossObject = m_BossObjects[(int)Phase];
				m_CurrentBossObject.SetActive(true);
				m_CurrentBossObject.transform.localScale = Vector3.one;

				m_Death = m_CurrentBossObject.GetComponent<cObjectDeath>();
				m_Animators = m_CurrentBossObject.GetComponentsInChildren<Animator>();
				m_ParticleSystems = m_CurrentBossObject.GetComponentsInChildren<ParticleSystem>();
				
				SetAnimatorPhase( Phase, false );
			}
			else
			{
				// Same object as the last phase: set PHASE and fire the phase's triggers so the
				// shared object animates the transition.
				SetAnimatorPhase( Phase, true );	
			}
		}
		else
		{
			if( m_CurrentBossObject != null )
			{
				m_CurrentBossObject.SetActive( false );
			}
		}
	}
	
	public bool IsInvincible()
	{
		return m_bInvincible;
	}
	
	public void SetInvincible( bool bInvincible )
	{
		m_bInvincible = bInvincible;
	}
	
	virtual protected void SetAnimatorPhase( cBossBattle.ePhases phase, bool bTrigger )
	{
		if( m_Animators != null )
		{
			if( m_Animators.Length > 0 )
			{
				for( int i = 0; i < m_Animators.Length; i++ )
				{
					m_Animators[i].SetInteger( "PHASE", (int)phase );
					
					if( bTrigger )
					{
						// Trigger names come from the enum name, for example PHASE_2 and
						// PHASE_2_EFFECTS.
						string trigger = phase.ToString();
						m_Animators[i].SetTrigger( trigger );
						m_Animators[i].SetTrigger( trigger + "_EFFECTS" );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Checks layer 0 of each animator; with no animators cached it reports done.
	/// </summary>
	public bool AreAnimationsDone( string state = "Finished" )
	{
		if( m_Animators != null )
		{
			if( m_Animators.Length > 0 )
			{
				bool bAnimationsDone = true;
				
				for( int i = 0; i < m_Animators.Length; i++ )
				{
					if( !m_Animators[i].GetCurrentAnimatorStateInfo(0).IsName( state ) )
					{
						bAnimationsDone = false;
					}
				}
				
				return bAnimationsDone;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// True when no cached particle system is still alive, or when none are cached.
	/// </summary>
	public bool AreParticleSystemsDone()
	{
		if( m_ParticleSystems != null )
		{
			if( m_ParticleSystems.Length > 0 )
			{
				bool bParticleSystemsDone = true;
				
				for( int i = 0; i < m_ParticleSystems.Length; i++ )
				{
					if( m_ParticleSystems[i].IsAlive() )
					{
						bParticleSystemsDone = false;
					}
				}
				
				return bParticleSystemsDone;
			}
		}
		
		return true;
	}
	
	virtual public List<GameObject> GetBossObjectTemplates()
	{
		// Returns a new list, so callers can change it without touching the template array.
		List<GameObject> result = new List<GameObject>();
		
		for( int i = 0; i < m_BossObjectTemplates.Length; i++ )
		{
			result.Add( m_BossObjectTemplates[i] );
		}
		
		return result;
	}
	
	protected void SetTrigger( string trigger )
	{
		if( m_Animators != null )
		{
			if( m_Animators.Length > 0 )
			{
				for( int i = 0; i < m_Animators.Length; i++ )
				{
					m_Animators[i].SetTrigger( trigger );
				}
			}
		}
	}
	
	public bool IsBombDamageApplied()
	{
		return m_bBombDamageApplied;
	}
	
	public void ResetBombDamage()
	{
		m_bBombDamageApplied = false;
	}
};
