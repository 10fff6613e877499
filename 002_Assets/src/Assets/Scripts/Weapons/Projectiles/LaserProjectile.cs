/*
 * Drives a beam weapon through a repeating cycle of power up, on, power down and off while firing,
 * with a fade-out shutdown when it is stopped. StartFiring sets the on and off durations, the ray
 * height, the layer mask and the direction, then enters power up. SetState restarts the cycle
 * timer and handles sounds on each transition. Each frame, Update evaluates the alpha curve for
 * the current phase and multiplies it by a pulse curve. It then raycasts to stretch the beam quad
 * to the first hit and deals damage at m_DamagePerSecond while alpha exceeds 0.75.
 */
using UnityEngine;

public class cLaserProjectile : cProjectile
{

	public float m_LaserShutdownTime = 0.2f;
	public int m_DamagePerSecond = 5;
	public GameObject m_LaserQuad;
	public AnimationCurve m_LaserPowerUp;
	public AnimationCurve m_LaserPowerDown;
	public AnimationCurve m_LaserPowerPulse;

	private float m_PowerUpLength = 1.0f;
	private float m_PowerDownLength = 1.0f;
	private float m_PowerPulseLength = 1.0f;

	private float m_LaserCycleTime;
	private float m_LaserPulseTime;
	private bool m_bFiring;
	private float m_LaserAlpha;
	private float m_LaserOnTime = 1.0f;
	private float m_LaserOffTime = 1.0f;
	private Vector3 m_LaserDirection = new Vector3(0.0f, 1.0f, 0.0f);
	private  Renderer m_Renderer;
	private int m_LaserMask;
	private float m_LaserRayHeight;
	private float m_ViewSizeFix;
	private GameObject m_TargetObject = null;
	private cEnemyBehaviour m_TargetEnemyBehaviour = null;
	private float m_DPSTimer = 0.0f;

	private enum eState
	{
		LASER_STATE_OFF,
		LASER_STATE_POWER_UP,
		LASER_STATE_ON,
		LASER_STATE_POWER_DOWN,
		LASER_STATE_SHUTDOWN
	}

	private eState m_State;


    public override void Awake()
    {
        // Each phase length is the time of its curve's last key, so both curves need at least one
        // key. m_PowerPulseLength keeps its value of 1.
        m_PowerUpLength = m_LaserPowerUp.keys[m_LaserPowerUp.length - 1].time;
        m_PowerDownLength = m_LaserPowerDown.keys[m_LaserPowerDown.length - 1].time;
        m_Renderer = GetComponentInChildren<Renderer>();
    }

    public override void Update()
	{
		base.Update();

		m_LaserCycleTime += Time.deltaTime;

		switch (m_State)
		{
		case eState.LASER_STATE_OFF:
			{
				m_LaserAlpha = 0.0f;
				if (m_bFiring)
				{
					// A negative off time stops the cycle after one pass: the laser stays off and
					// never powers up again.
					if (m_LaserOffTime >= 0.0f)
					{
						if (m_LaserCycleTime > m_LaserOffTime)
						{
							SetState(eState.LASER_STATE_POWER_UP);
						}
					}
					else
					{
						m_bFiring = false;
					}
				}
			}
			break;
		case eState.LASER_STATE_POWER_UP:
			{
				// SetState resets m_LaserCycleTime, so each curve is evaluated from 0 at the start
				// of its phase.
				m_LaserAlpha = m_LaserPowerUp.Evaluate(m_LaserCycleTime);
				if (m_LaserCycleTime > m_PowerUpLength)
				{
					SetState(eState.LASER_STATE_ON);
				}
			}
			break;
		case eState.LASER_STATE_ON:
			{
				m_LaserAlpha = 1.0f;
				if (m_LaserCycleTime > m_LaserOnTime)
				{
					SetState(eState.LASER_STATE_POWER_DOWN);
				}
			}
			break;
		case eState.LASER_STATE_POWER_DOWN:
			{
				m_LaserAlpha = m_LaserPowerDown.Evaluate(m_LaserCycleTime);
				if (m_LaserCycleTime > m_PowerDownLength)
				{
					SetState(eState.LASER_STATE_OFF);
				}
			}
			break;
		case eState.LASER_STATE_SHUTDOWN:
			{
				// Alpha falls by deltaTime/m_LaserShutdownTime each frame, starting from last
				// frame's pulsed value. From 1 with a 0.2 s shutdown, it reaches 0 in at most 0.2
				// s.
				m_LaserAlpha -= Time.deltaTime / m_LaserShutdownTime;
				if (m_LaserAlpha <= 0.0f)
				{
					m_LaserAlpha = 0.0f;
					m_TargetObject = null;
					m_TargetEnemyBehaviour = null;
					this.gameObject.SetActive(false);
				}
			}
			break;
		}

		if (m_State != eState.LASER_STATE_OFF)
		{
			// The pulse time wraps within [0, m_PowerPulseLength). It keeps running through every
			// phase except off.
			m_LaserPulseTime = Mathf.Repeat(m_LaserPulseTime + Time.deltaTime, m_PowerPulseLength);
			m_LaserAlpha *= m_LaserPowerPulse.Evaluate(m_LaserPulseTime);

			RaycastHit hit;
			// The ray starts at the quad's X and Z, but at the height recorded in StartFiring.
			Vector3 laserSource = new Vector3(m_LaserQuad.transform.position.x, m_LaserRayHeight, m_LaserQuad.transform.position.z);
			Ray laserRay = new Ray(laserSource, m_LaserDirection);
			bool didHit = Physics.Raycast(laserRay, out hit, 50, m_LaserMask);
			if (didHit)
			{
				// Beam length uses only the Z gap to the hit, plus m_ViewSizeFix. The X scale
				// carries the length and the Y scale carries alpha, so the beam thins as it fades.
				float dist = Mathf.Abs(hit.point.z - m_LaserQuad.transform.position.z) + m_ViewSizeFix;
				m_LaserQuad.transform.localScale = new Vector3(dist, m_LaserAlpha, 1.0f);
				// Changing target resets the damage timer to 0, so the new target is hit on the
				// first frame where alpha is above 0.75.
				if (m_TargetObject != hit.rigidbody.gameObject)
				{
					m_DPSTimer = 0.0f;
					m_TargetObject = hit.rigidbody.gameObject;

					if (m_Type == cWeaponManager.eTypes.PLAYER)
					{
						m_TargetEnemyBehaviour = m_TargetObject.GetComponentInParent<cEnemyBehaviour>();
					}
				}
			}
			else
			{
				m_LaserQuad.transform.localScale = new Vector3(50.0f, m_LaserAlpha, 1.0f);
				m_TargetObject = null;
				m_TargetEnemyBehaviour = null;
			}


		}
		else
		{
			m_TargetObject = null;
			m_TargetEnemyBehaviour = null;
		}


		// m_DPSTimer counts down in units of hits: it drops by m_DamagePerSecond per second and
		// each hit adds 1. At 5 per second, that gives one hit about every 0.2 s.
		if (m_LaserAlpha > 0.75f && m_TargetObject)
		{
			m_DPSTimer -= Time.deltaTime * m_DamagePerSecond;
			if (m_DPSTimer < 0.0f)
			{
				// Enemy lasers always damage the player character. Player lasers damage only a
				// cEnemyBehaviour found on the parents of the hit body.
				if (m_Type == cWeaponManager.eTypes.ENEMY)
				{
					cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.Damage(1, cWeaponManager.eProjectiles.LASER);   // default damage is 1
				}
				else if (m_TargetEnemyBehaviour != null)
				{
					m_TargetEnemyBehaviour.Damage(1);
				}
				m_DPSTimer += 1.0f;
			}
		}
		else
		{
			m_DPSTimer = 0.0f;
		}

		m_Renderer.material.SetFloat("_Alpha", m_LaserAlpha);
	}

	private void SetState(eState newState)
	{
		if (newState == eState.LASER_STATE_ON)
		{
            if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.MAGNET_LOOP);
                cAudioManager.GetInstance().StopSound(cAudioManager.eSound.LASER_BUILDING);
            }
		}
		else if (newState == eState.LASER_STATE_POWER_UP)
		{
            if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LASER_BUILDING, null, false, -1, 1.4f);
            }
		}
		else if (newState == eState.LASER_STATE_POWER_DOWN || newState == eState.LASER_STATE_OFF || newState == eState.LASER_STATE_SHUTDOWN)
		{
			cAudioManager.GetInstance().StopSound(cAudioManager.eSound.MAGNET_LOOP);
			cAudioManager.GetInstance().StopSound(cAudioManager.eSound.LASER_BUILDING);
		}

		// Every transition restarts m_LaserCycleTime, and all phase timings compare against it.
		m_LaserCycleTime = 0.0f;
		m_State = newState;
	}

    public void StartFiring(float onTime, float offTime, float fAngle)
    {
        m_LaserOnTime = onTime;
        m_LaserOffTime = offTime;
        m_LaserCycleTime = 0.0f;
        m_LaserPulseTime = 0.0f;
        m_TargetObject = null;
        m_TargetEnemyBehaviour = null;

        // The ray height comes from the player character's first weapon spawn point, for player
        // and enemy lasers alike.
        m_LaserRayHeight = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.GetWeaponScript().m_SpawnPoints[0].transform.position.y;

        m_bFiring = true;
        this.gameObject.SetActive(true);

        // The base direction is +Z, rotated by the final yaw. Enemies add 180 degrees, so at
        // fAngle 0 they fire toward -Z.
        m_LaserDirection = new Vector3(0.0f, 0.0f, 1.0f);
        if (m_Type == cWeaponManager.eTypes.PLAYER)
        {
            m_LaserMask = 1 << 10;        // enemies
            this.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0.0f + fAngle, transform.localEulerAngles.z);
        }
        else
        {
            m_LaserMask = 1 << 9;         // players
            this.transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 180.0f + fAngle, transform.localEulerAngles.z);
        }
        m_LaserDirection = Quaternion.Euler(0.0f, transform.localEulerAngles.y, 0.0f) * m_LaserDirection;

        SetState(eState.LASER_STATE_POWER_UP);
    }

    public void StopFiring()
    {
        m_bFiring = false;
        // Stopping skips power down and goes straight to the shutdown fade.
        SetState(eState.LASER_STATE_SHUTDOWN);
    }

    public bool IsFiring()
    {
        return m_bFiring;
    }
}
