/*
 * A pickup that flies across the screen as a box. When the player or the player's shots hit it, it
 * turns into an explosion that kills the non-boss enemies it touches. Both states share the base
 * timer. In flight the timer drives the position; while exploding it drives the explosion scale.
 * In either state the object switches itself off once the timer reaches m_fTravelTime.
 */
using UnityEngine;

public class cBombPickup : cPickup
{
	private enum eState
	{
		STATE_FLYING,
		STATE_EXPLODING,
	} //^^^ eState
	
	public GameObject m_Box;
	public GameObject m_Explosion;
	
	public AnimationCurve m_ExplosionScale;
	
	public Vector2 m_PositionRange;
	public Vector2 m_TimeRange;
	
	/// <summary>
	/// Left at its default, STATE_FLYING, until Spawn sets it explicitly.
	/// </summary>
	private eState m_State;
	
	public override void Update()
	{
		base.Update();
		
		float s = m_fTimer / m_fTravelTime;
		
		if(s >= 1.0f)
		{
			this.gameObject.SetActive(false);
		}
		
		if(m_State == eState.STATE_EXPLODING)
		{
			float fScale = m_ExplosionScale.Evaluate(m_fTimer);

			m_Explosion.transform.localScale = new Vector3(fScale, fScale, fScale);
		}
		else
		{
			this.gameObject.transform.localPosition = Vector3.Lerp(m_From, m_To, s);
			
			if(m_ObjectRotation != 0.0f)
			{
				// m_ObjectRotation is the number of seconds per full turn. With 2.0, the yaw grows
				// by 180 degrees per second.
				transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y + (Time.deltaTime * (360.0f / m_ObjectRotation)), 0.0f);
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(m_State == eState.STATE_FLYING)
		{
			if( other.gameObject.CompareTag("Player") ||
				other.gameObject.CompareTag("PlayerProjectile") || 
				other.gameObject.CompareTag("PlayerBomb") || 
				other.gameObject.CompareTag("PlayerPopsicle"))
			{
				SetState(eState.STATE_EXPLODING);
			}
		}
		else
		{
			if( other.gameObject.CompareTag("Enemy") ||
				other.gameObject.CompareTag("EnemyClamburglar"))
			{
				Apply(other.gameObject);
			}
		}
	}
	
	public override void Spawn()
	{
		float fX = Random.Range(m_PositionRange.x, m_PositionRange.y);
		float fTime = Random.Range(m_TimeRange.x, m_TimeRange.y);
		
		Vector2 ScreenFrom;
		Vector2 ScreenTo;
		
		// The path starts 10% of the screen width past the left edge and ends 10% past the right
		// edge. For a width of 1000, x runs from -100 to 1100, at a height of fX times the screen
		// height.
		ScreenFrom = new Vector2((Screen.width) - (Screen.width * 1.1f), fX * Screen.height);
		ScreenTo = new Vector2((1.1f * Screen.width), fX * Screen.height);
		
		Spawn(ScreenFrom, ScreenTo, fTime);
		
		SetState(eState.STATE_FLYING);
	}
	
	public override void Apply(GameObject Enemy)
	{
		cEnemyBehaviour behaviour = Enemy.GetComponentInParent<cEnemyBehaviour>();
		
		if(behaviour != null && (behaviour.IsBossBehaviour() == false))
		{
			behaviour.Kill();
		}
	}
	
	private void SetState(eState State)
	{
		m_State = State;
		
		switch(m_State)
		{
			case eState.STATE_FLYING:
			{
				m_Box.SetActive(true);
				m_Explosion.SetActive(false);
				
				break;
			}
			case eState.STATE_EXPLODING:
			{
				m_Box.SetActive(false);
				m_Explosion.SetActive(true);
				m_Explosion.transform.localScale = Vector3.one;
				
				m_fTimer = 0.0f;
				// The explosion reuses the travel time as its length, taken from the time of the
				// curve's last key, so the curve must have at least one key.
				m_fTravelTime = m_ExplosionScale.keys[m_ExplosionScale.length - 1].time;
				
				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BOSS_DESTROYED,null,true);
				
				break;
			}
		}
	}
}
