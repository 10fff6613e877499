/*
 * Runs a boss fight as a sequence of phases: entering, three combat phases, exiting, then a final
 * finishing step. Spawn picks a boss behaviour variant and sets health, then advances to ENTERING.
 * Update waits for the entrance to end, and damage counted by cBossBehaviour calls NextPhase for
 * each later step. Each phase change retunes how often child enemies spawn, plays audio and VO,
 * and is forwarded to the boss and to every spawned cBossChildBehaviour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cBossBattle : cEnemyBehaviourSpawner
{
	public enum eBossBattles
	{
		INVALID = -1,
		HIPSTER_HEAD,
		GIANT_CHICKEN,
		BARISTA,
		BIKE_MESSENGER,
		ROLLER_DERBY,
		COUNT
	};

	public enum ePhases
	{
		NONE = -1,
		ENTERING,
		PHASE_1,
		PHASE_2,
		PHASE_3,
		EXITING,
		COUNT
	};


	protected ePhases m_Phase = ePhases.NONE;
	public eBossBattles m_BossBattle;
	public int m_CompletionScore = 10;
	public bool m_AutoExit = true;
	
	public List<GameObject> m_ChildBehaviourTemplates = new List<GameObject>();
	
	/// <summary>
	/// One (min, max) delay range per step: index 0 is used at spawn and 1 to 3 for PHASE_1 to
	/// PHASE_3. A random float between x and y becomes the child spawn delay.
	/// </summary>
	public Vector2[] m_ChildSpawnRates = new Vector2[4];
	
	protected cBossBehaviour m_BossBehaviour;
	
	protected int m_Health;

	public float m_CoinSpaffDelay = 0.05f;
	public float m_CoinMoveDelay = 2.5f;
	public int m_MinCoinReward = 10;
	public int m_MaxCoinReward = 15;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Update()
	{
		base.Update();
		
		// Only the entrance is advanced here; the later phases advance when cBossBehaviour counts
		// enough damage.
		switch( m_Phase )
		{
		case ePhases.ENTERING:
			if( HasEntered() )
			{
				NextPhase();
			}
			break;
		}
	}
	
	/// <summary>
	/// Index of the last boss variant chosen, kept so GetRandomBossBehaviour avoids repeating it;
	/// -1 means none chosen yet.
	/// </summary>
	private int m_PreviousBossBehaviourIndex = -1;
	
	public override void Spawn()
	{
		base.Spawn();
		
		m_BossBehaviour = cMasterManager.GetInstance().m_EnemyManager.GetBossBehaviour( GetRandomBossBehaviour() );
		
		SetChildSpawnRate( UnityEngine.Random.Range( m_ChildSpawnRates[0].x, m_ChildSpawnRates[0].y ) );
		
		// Reset to NONE so the NextPhase call below increments to ENTERING.
		m_Phase = ePhases.NONE;
		// Health must be set before the boss behaviour spawns, because its Spawn divides
		// GetHealth() into three per-phase shares.
		m_Health = cMasterManager.GetInstance().m_DifficultyManager.GetBossHealth();

		cSaveDataComponent_Player.cSaveDataPlayer SaveData = cSaveDataComponent_Player.GetInstance().GetSaveData();

		m_BossBehaviour.Spawn(this);
		this.gameObject.SetActive( true );
		
		NextPhase();
		
		cMasterManager.GetInstance().m_GameManager.StopSlowMo();
		cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.SetRequiredAngle( 0 );
	}
	
	public override void Stop ()
	{
		base.Stop();
		m_BossBehaviour.gameObject.SetActive( false );
		this.gameObject.SetActive( false );
	}
	
	public override cEnemyBehaviour SpawnBehaviour()
	{
		int Index = UnityEngine.Random.Range(0,m_ChildBehaviourTemplates.Count);
		cEnemyBehaviour Behaviour = cMasterManager.GetInstance().m_EnemyManager.GetBehaviour<cEnemyBehaviour>( m_ChildBehaviourTemplates[Index] );
		
		if( Behaviour != null )
		{
			Behaviour.Spawn( this, GetChildSpawnPosition() );
		}
		
		// Each spawned child restarts the spawn timer at zero.
		m_fTimer = 0.0f;
		
		return Behaviour;
	}
	
	public override void StopFiring()
	{
		base.StopFiring();
		
		cWeapon[] weapons = m_BossBehaviour.GetComponentsInChildren<cWeapon>();
		
		if( weapons != null )
		{
			for( int i = 0; i < weapons.Length; i++ )
			{
				weapons[i].CeaseFire();
			}
		}
	}
	
	public override int ExitSpawned( int Count = 0 )
	{
		// The extra one counts the boss itself, which is told to exit as well.
		int Exited = base.ExitSpawned( Count ) + 1;
		
		m_BossBehaviour.Exit();
		
		return Exited;
	}

	public ePhases GetPhase()
	{
		return m_Phase;
	}
	
	public virtual void NextPhase()
	{
		// An inactive boss object skips the remaining phases and goes straight to the finishing
		// step.
		if( m_BossBehaviour.gameObject.activeSelf )
		{
			m_Phase++;
		}
		else
		{
			m_Phase = ePhases.COUNT;
		}
		
		switch( m_Phase )
		{
		case ePhases.ENTERING: 
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.INCOMING_BOSS_SCREEN);
			cMasterManager.GetInstance().m_VOManager.PlayBossVO( cVOManager.eBossVOType.ENTRANCE, 0.5f );
			cAudioManager.GetInstance().StopMusic();
			break;
		case ePhases.PHASE_1: 
			SetChildSpawnRate( UnityEngine.Random.Range( m_ChildSpawnRates[1].x, m_ChildSpawnRates[1].y ) );
			cMasterManager.GetInstance().m_GameManager.UpdateInGameMusic( false );
			break;
		case ePhases.PHASE_2: 
			cMasterManager.GetInstance().m_VOManager.PlayBossVO( cVOManager.eBossVOType.CHANGED_PHASE );
			SetChildSpawnRate( UnityEngine.Random.Range( m_ChildSpawnRates[2].x, m_ChildSpawnRates[2].y ) );
			break;
		case ePhases.PHASE_3: 
			if( m_BossBattle == eBossBattles.ROLLER_DERBY )
			{
				cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.ROLLER_GIRL_CALLING_IN_THE_GIRLS );
			}
			else
			{
				cMasterManager.GetInstance().m_VOManager.PlayBossVO( cVOManager.eBossVOType.CHANGED_PHASE );
			}
			SetChildSpawnRate( UnityEngine.Random.Range( m_ChildSpawnRates[3].x, m_ChildSpawnRates[3].y ) );
			break;
		case ePhases.EXITING:
			m_Health = 0;
			SetChildSpawnRate( 0 );
			if( m_AutoExit )
			{
				ExitSpawned();
			}
			cMasterManager.GetInstance().m_GameManager.StopSlowMo();
			cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.SetRequiredAngle( 0 );
			cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.BOSS_DESTROYED );
			cMasterManager.GetInstance().m_VOManager.PlayBossVO( cVOManager.eBossVOType.DEFEATED, 1.0f );

			cMasterManager.GetInstance().m_AchievementManager.KilledBoss( m_BossBattle );

			cCameraShake cameraShake = cMasterManager.GetInstance().m_EnvironmentManager.m_Camera.GetComponent<cCameraShake>();
			cameraShake.Shake( cCameraShake.eType.BOSS_DEATH );

			cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.TriggerCelebrateAnim();
			// Integer Random.Range excludes its upper bound, hence the +1: with 10 and 15 the
			// reward is 10 to 15 coins.
			cCurrencyObject.Spaff( m_BossBehaviour.transform.position, UnityEngine.Random.Range( m_MinCoinReward, m_MaxCoinReward + 1), m_CoinSpaffDelay, m_CoinMoveDelay);

			break;
		// Reached by incrementing past EXITING or by the inactive-boss shortcut. The phase is set
		// back to NONE before listeners are notified, so they receive NONE rather than COUNT.
		case ePhases.COUNT:
			m_Phase = ePhases.NONE;
			this.gameObject.SetActive( false );
			cMasterManager.GetInstance().m_GameManager.IncrementScore( m_CompletionScore  * cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier );
			cMasterManager.GetInstance().m_EnemyManager.OnBossBattleFinished( this );
			break;
		}
		
		// Every phase change, including the return to NONE, goes to the boss and to every spawned
		// child that is a cBossChildBehaviour.
		m_BossBehaviour.OnPhaseChange( m_Phase );
		
		for( int i = 0; i < m_BehaviourInstances.Count; i++ )
		{
			cBossChildBehaviour bossChildBehaviour = m_BehaviourInstances[i] as cBossChildBehaviour;
			
			if( bossChildBehaviour != null )
			{
				bossChildBehaviour.OnPhaseChange( m_Phase );
			}
		}
		
		
	}

	public cBossBehaviour GetBossBehaviour()
	{
		return m_BossBehaviour;
	}
	
	public float GetDamagePercentage()
	{
		// Damage accumulates across all three phases, so with health 100 and three shares of 33
		// this ratio ends near 0.99.
		return (float)m_BossBehaviour.GetDamage() / (float)m_Health;
	}
	
	public int GetHealth()
	{
		return m_Health;
	}

	/// <summary>
	/// A negative timer marks spawning as stopped: a non-positive rate stops it, and a positive
	/// rate restarts a stopped timer at the rate's value. A running timer keeps its count and only
	/// the delay changes.
	/// </summary>
	virtual protected void SetChildSpawnRate( float fSpawnRate )
	{
		m_fEnemySpawnDelay = fSpawnRate;
		
		// If we're spawning.
		if( m_fTimer >= 0 )
		{
			// Stop spawning.
			if( fSpawnRate <= 0 )
			{
				m_fTimer = -1.0f;
			}
		}
		else
		{
			if( fSpawnRate > 0 )
			{
				m_fTimer = fSpawnRate;
			}
		}
	}
	
	virtual protected Vector3 GetChildSpawnPosition()
	{
		return m_BossBehaviour.transform.position;
	}
	
	/// <summary>
	/// Outside ENTERING this reports true. During ENTERING it waits until the incoming-boss page
	/// has closed and every animator on the boss's current object is in its Finished state.
	/// </summary>
	virtual protected bool HasEntered()
	{
		if( m_Phase == ePhases.ENTERING )
		{
			if( !cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.INCOMING_BOSS_SCREEN ) )
			{
				return m_BossBehaviour.AreAnimationsDone( "Finished" );
			}

			return false;
		}
		
		return true;
	}
	
	
	public void OnBombFire()
	{
		if( m_BossBehaviour != null )
		{
			m_BossBehaviour.ResetBombDamage();
		}
	}
	
	/// <summary>
	/// If the bomb's trigger never touched the boss during this bomb, the bomb damage is applied
	/// here instead, so the boss still takes it when the bomb ends.
	/// </summary>
	public void OnBombEnd()
	{
		if( m_BossBehaviour != null && !m_BossBehaviour.IsBombDamageApplied() )
		{
			m_BossBehaviour.Damage( cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_LlamageddonBossDamage );
			m_BossBehaviour.ResetBombDamage();
		}
	}
	
	/// <summary>
	/// With several templates, picks at random among all but the previous pick: with three
	/// templates and previous index 1, the choice is between 0 and 2. A single template is returned
	/// without updating the previous index.
	/// </summary>
	private GameObject GetRandomBossBehaviour()
	{
		if( m_BehaviourTemplates.Count > 1 )
		{
			List<int> indices = new List<int>();
			
			for( int i = 0; i < m_BehaviourTemplates.Count; i++ )
			{
				if( m_PreviousBossBehaviourIndex != i )
				{
					indices.Add( i );
				}
			}
			
			m_PreviousBossBehaviourIndex = indices[ UnityEngine.Random.Range( 0, indices.Count ) ];
			
			return m_BehaviourTemplates[ m_PreviousBossBehaviourIndex ];
		}
		
		return m_BehaviourTemplates[ 0 ];
	}
}
