/*
 * Drives the roller derby boss through its phases. On a phase change it looks up the boss object's
 * parts once, then times bomb throws and pauses at path points; in phases two and three it splits
 * each leg so the boss also stops midway to throw a mirror ball. Weapon callbacks record the ball
 * in flight and reschedule bombs, and LateUpdate waits for that ball to vanish before movement
 * resumes.
 */
using UnityEngine;

public class cRollerDerbyBehaviour : cBossBehaviour, IWeaponListener
{
	/// <summary>
	/// Indexed by the phase's integer value minus one, as are the stop times below.
	/// </summary>
	new public float[] m_BombDelay = new float[3];

	new public float[] m_StopTimes = new float[3];
	public float m_MiddleResumeDelay;

	private cRollerDerby m_RollerDerby;
	private cRollerDerbyEvents m_Events;
	private cProjectile m_MirrorBallProjectile;
	private float m_fBombThrowTimer;

	private float m_fStopTimer;
	private bool m_bStopInMiddle;
	private bool m_bThrowBall;
	private bool m_bDead;
	
	override public void Awake()
	{
		base.Awake();
	}
	
	override public void Update()
	{
		// While dead, m_fTimer is forced to -1 each frame, the same value used to halt at a stop
		// point.
		if( IsDead() )
		{
			m_fTimer = -1.0f;
		}
		
		base.Update();

		// A negative timer means no throw is pending; e.g. a delay of 2.0 fires one bomb about two
		// seconds later, and OnWeaponFire schedules the next one.
		if( m_fBombThrowTimer >= 0 )
		{
			m_fBombThrowTimer -= Time.deltaTime;
			if( m_fBombThrowTimer <= 0 )
			{
				m_fBombThrowTimer = -1.0f;
				m_RollerDerby.m_BombWeapon.Fire();
			}
		}
		
		if( m_Battle.GetPhase() <= cBossBattle.ePhases.EXITING )
		{
			// Advances the battle once the Dead animation finishes, for any phase up to EXITING in
			// enum order.
			if( AreAnimationsDone( "Dead" ) )
			{
				m_Battle.NextPhase();
			}
		}
	}
	
	void LateUpdate()
	{
		if( m_bThrowBall )
		{
			// A deactivated projectile means the thrown ball is gone, so the throw ends.
			if( m_MirrorBallProjectile != null && !m_MirrorBallProjectile.gameObject.activeInHierarchy )
			{
				m_MirrorBallProjectile = null;
				m_bThrowBall = false;
				m_Animators[0].SetTrigger("THROWN_BALL");
			}
		}
		
		if( m_RollerDerby != null )
		{
			// Keeps the held ball visible only while no ball is in flight.
			m_RollerDerby.m_MirrorBall.SetActive( m_MirrorBallProjectile == null );
		}
		
		// The stop countdown is frozen until a pending ball throw ends.
		if( m_fStopTimer >= 0 && !m_bThrowBall )
		{
			m_fStopTimer -= Time.deltaTime;
			
			if( m_fStopTimer < 0 )
			{
				m_fStopTimer = -1.0f;
				Resume();

			}
		}
	}
	
	override public bool Spawn( cEnemyBehaviourSpawner Spawner)
	{
		base.Spawn(Spawner);
		
		// Releases the previous boss object's weapons; clearing the reference makes SetupGirl look
		// the parts up again.
		if( m_RollerDerby != null )
		{
			m_RollerDerby.m_MirrorBallWeapon.CeaseFire();
			m_RollerDerby.m_BombWeapon.CeaseFire();
			m_RollerDerby.m_MirrorBall.SetActive( false );
		}
		
		m_RollerDerby = null;
		
		m_bStopInMiddle = false;
		m_bThrowBall = false;
		m_bDead = false;

		m_fBombThrowTimer = -1.0f;
		m_fStopTimer = -1.0f;
		return true;
	}
	
	override public void OnPhaseChange( cBossBattle.ePhases Phase )
	{
		base.OnPhaseChange( Phase );
		
		// Must run before the switch, because Resume, Exit and the bomb timer rely on
		// m_RollerDerby.
		SetupGirl();
		
		switch( Phase )
		{
		case cBossBattle.ePhases.PHASE_1: 
			Resume();
			m_fBombThrowTimer = m_BombDelay[0];
			break;
			
		case cBossBattle.ePhases.PHASE_2: 
			break;
		case cBossBattle.ePhases.PHASE_3:
			break;
		case cBossBattle.ePhases.EXITING: 
			Exit();
			break;
		}
	}
	
	override protected void OnNextPoint( int Index )
	{
		if( m_Battle.GetPhase() == cBossBattle.ePhases.ENTERING )
		{
			m_fTimer = -1.0f;
		}
		else
		{
			switch( m_Battle.GetPhase() )
			{
			case cBossBattle.ePhases.PHASE_1: 
				if( m_PointIndex == 2 )
				{
					m_RollerDerby.m_Girl.transform.localScale = new Vector3( -1,1,1 );
				}
				else
				{
					m_RollerDerby.m_Girl.transform.localScale = Vector3.one;
				}
				break;
			case cBossBattle.ePhases.PHASE_2: 
				m_RollerDerby.m_Girl.transform.localScale = Vector3.one;
				break;
			case cBossBattle.ePhases.PHASE_3: 
				m_RollerDerby.m_Girl.transform.localScale = Vector3.one;
				break;
			}
			
			if( (int)m_Battle.GetPhase() < (int)cBossBattle.ePhases.EXITING )
			{
				// A stop time of zero or less means the boss passes this point without pausing.
				float fStopTime = m_StopTimes[ (int)m_Battle.GetPhase() - 1 ];
				
				if( fStopTime > 0 )
				{
					m_fTimer = -1.0f;
					m_fStopTimer = fStopTime;
					
					// At an end point it throws a bomb, or in phase three attacks and starts
					// spawning; at a midpoint it throws a ball with the middle delay instead.
					if( !m_bStopInMiddle )
					{
						if (m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_3)
						{
							m_Animators[0].SetTrigger("ATTACK");
							m_Battle.StartSpawning();
						}
						else
						{
							m_Animators[0].SetTrigger("THROW_BOMB");
						}
					}
					else
					{
						m_bThrowBall = true;
						m_fStopTimer  = m_MiddleResumeDelay;
						m_Animators[0].SetTrigger("THROW_BALL");
					}
				}
			}
		}
	}
	override public void Exit()
	{
		base.Exit();
		
		if( m_MirrorBallProjectile != null )
		{
			m_MirrorBallProjectile.Kill();
			m_MirrorBallProjectile = null;
		}
	}

	override public void Finish()
	{
		m_fTimer = -1.0f;
		m_bDead = true;
	}

	override public bool IsDead()
	{
		return m_bDead;
	}

	override protected void IncrementPoint()
	{
		if( m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_2 || m_Battle.GetPhase() == cBossBattle.ePhases.PHASE_3 )
		{
			// With the flag set, index 2 is stepped back and index 3 forward before the base
			// advance.
			if( m_bStopInMiddle )
			{
				if( m_PointIndex == 2 )
				{
					m_PointIndex--;
				}
				else if( m_PointIndex == 3 )
				{
					m_PointIndex++;
				}
			}
			
			
			base.IncrementPoint();
			
			// After the base sets the leg, the first half ends at the midpoint and the second
			// starts there, with both times halved; e.g. From (0,0) to (10,0) gives (0,0)-(5,0)
			// and then (5,0)-(10,0).
			if( m_bStopInMiddle )
			{
				m_From = m_From + ((m_To - m_From) / 2.0f);
				m_fTotalTime /= 2.0f;
				m_fTravelTime /= 2.0f;
			}
			else
			{
				m_To = m_From + ((m_To - m_From) / 2.0f);
				m_fTotalTime /= 2.0f;
				m_fTravelTime /= 2.0f;
			}
			m_bStopInMiddle = !m_bStopInMiddle;
		}
		else
		{
			base.IncrementPoint();
		}
	}

	override public bool ShouldUpdateNextPoint()
	{
		return false;
	}
	
	override public float GetExitSpeed()
	{
		return float.MaxValue;
	}
	
	new public void OnWeaponFire( cProjectile projectile )
	{
		// One bomb per throw: the weapon is ceased and rearmed with the current phase's delay.
		if( projectile.m_Projectile == cWeaponManager.eProjectiles.GLITTER_BOMB )
		{
			m_RollerDerby.m_BombWeapon.CeaseFire();
			m_fBombThrowTimer = m_BombDelay[ (int)m_Battle.GetPhase() - 1 ];

			if( cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING )
			{
				cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.SCREEN_TRANSITION_IN );
			}
		}
		else
		{
			// Any other projectile is taken as the mirror ball: the held one is hidden and its
			// chain attached to the ball's parent.
			m_MirrorBallProjectile = projectile;
			m_RollerDerby.m_MirrorBall.SetActive( false );
			m_RollerDerby.m_MirrorBallWeapon.CeaseFire();
			
			cMirrorBallChain mirrorBallChain = projectile.GetComponent<cMirrorBallChain>();
			
			if( mirrorBallChain != null )
			{
				mirrorBallChain.SetAttachNode( m_RollerDerby.m_MirrorBall.transform.parent );
			}
		}
	}
	
	public void OnWeaponExpire( cWeapon weapon ){}
	public void OnWeaponIndicatorTime(){}

	public void ThrowBall()
	{
		// Allows only one ball in flight.
		if( m_MirrorBallProjectile == null )
		{
			m_RollerDerby.m_MirrorBallWeapon.Fire();
		}
	}
	
	private void SetupGirl()
	{
		// Runs once per spawn, as Spawn clears m_RollerDerby.
		if( m_RollerDerby == null )
		{
			m_RollerDerby = m_CurrentBossObject.GetComponent<cRollerDerby>();
			m_Events = m_CurrentBossObject.GetComponentInChildren<cRollerDerbyEvents>();
			m_Events.SetBehaviour( this );
			
			m_RollerDerby.m_BombWeapon.SetType( cWeaponManager.eWeapons.HOMING_SHOT, 0.0f );
			
			m_RollerDerby.m_BombWeapon.SetListener( this );
			m_RollerDerby.m_MirrorBallWeapon.SetListener( this );
		}
	}
}
