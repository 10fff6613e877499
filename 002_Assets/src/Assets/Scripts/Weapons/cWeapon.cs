using UnityEngine;

/// <summary>
/// Base of every weapon (the llama's, its clones', the enemies' and the bosses'): while firing it shoots at the rate
/// of its weapon info, until its power up time (if any) runs out; its listener hears of both
/// </summary>
public abstract class cWeapon : MonoBehaviour
{
	public cWeaponManager.eTypes m_Type;
	public cWeaponManager.eWeapons m_WeaponType;
	public cWeaponManager.eProjectiles m_Projectile;
	public Transform[] m_SpawnPoints = new Transform[0];	// Where projectiles leave from (none: the weapon itself)

	protected IWeaponListener m_Listener;
	protected bool m_bFiring;
	protected bool m_bActive = true;
	protected bool m_bIndicatorTime;
	protected float m_fFireTimer;
	protected float m_fActiveTime;							// Power up time left, 0 for good
	protected float m_fOverrideFireRate;					// Seconds between shots instead of the info's, if set
	protected float m_fSpeedMultiplier = 1.0f;
	protected float m_fSpawnRateMultiplier = 1.0f;

	void Update()
	{
		if (m_fActiveTime > 0.0f)
		{
			m_fActiveTime -= Time.deltaTime;
			if (!m_bIndicatorTime && m_fActiveTime <= cMasterManager.GetInstance().m_TweakablesManager.m_WeaponIndicatorTime)
			{
				m_bIndicatorTime = true;
				if (m_Listener != null)
				{
					m_Listener.OnWeaponIndicatorTime();
				}
			}
			if (m_fActiveTime <= 0.0f)
			{
				ExpirePowerUp(false);
			}
		}

		m_fFireTimer -= Time.deltaTime;
		if (m_bFiring && m_bActive && m_fFireTimer <= 0.0f)
		{
			Shoot();
			if (m_bFiring)
			{
				m_fFireTimer = (m_fOverrideFireRate > 0.0f ? m_fOverrideFireRate : GetInfo().m_FireInterval) / m_fSpawnRateMultiplier;
			}
		}
	}

	protected abstract void Shoot();

	/// <summary>
	/// Starts shooting, the first shot after fDelay (and not before the last one's interval is over)
	/// </summary>
	public virtual void Fire(float fDelay = 0.0f)
	{
		m_bFiring = true;
		m_fFireTimer = Mathf.Max(m_fFireTimer, fDelay);
	}

	public virtual void CeaseFire()
	{
		m_bFiring = false;
		m_fSpawnRateMultiplier = 1.0f;
	}

	public virtual bool IsFiring()
	{
		return m_bFiring;
	}

	public void SetListener(IWeaponListener Listener)
	{
		m_Listener = Listener;
	}

	/// <summary>
	/// Becomes this weapon, for fActiveTime seconds if not 0
	/// </summary>
	public void SetType(cWeaponManager.eWeapons WeaponType, float fActiveTime = 0.0f)
	{
		m_WeaponType = WeaponType;
		m_fActiveTime = fActiveTime;
		m_bActive = true;
		m_bIndicatorTime = false;
	}

	public cWeaponManager.eWeapons GetWeaponType()
	{
		return m_WeaponType;
	}

	public bool IsWeaponActive()
	{
		return m_bActive;
	}

	/// <summary>
	/// Stops it as a power up; the listener hears of it unless bSilent
	/// </summary>
	public void ExpirePowerUp(bool bSilent)
	{
		m_fActiveTime = 0.0f;
		m_bActive = false;
		CeaseFire();
		if (!bSilent && m_Listener != null)
		{
			m_Listener.OnWeaponExpire(this);
		}
	}

	public void SetOverrideFireRate(float fSeconds)
	{
		m_fOverrideFireRate = fSeconds;
	}

	public void SetOverrideProjectileSpeedMultiplier(float fMultiplier)
	{
		m_fSpeedMultiplier = fMultiplier;
	}

	/// <summary>
	/// Scales the shots per second until it ceases fire
	/// </summary>
	public void MultiplySpawnRate(float fMultiplier)
	{
		m_fSpawnRateMultiplier *= fMultiplier;
	}

	protected cWeaponInfo GetInfo()
	{
		return cMasterManager.GetInstance().m_WeaponManager.GetWeaponInfo(m_WeaponType);
	}

	protected Vector3 GetSpawnPosition(int Index)
	{
		return m_SpawnPoints.Length > 0 ? m_SpawnPoints[Index % m_SpawnPoints.Length].position : transform.position;
	}

	/// <summary>
	/// The llama shoots up the screen, enemies down it
	/// </summary>
	protected float GetForwardAngle()
	{
		return m_Type == cWeaponManager.eTypes.PLAYER ? 0.0f : 180.0f;
	}

	protected cProjectile FireProjectile(cWeaponManager.eProjectiles Projectile, Vector3 Position, float fAngle, bool bHoming)
	{
		cProjectile Shot = cMasterManager.GetInstance().m_WeaponManager.GetProjectile(Projectile);
		if (Shot != null)
		{
			Shot.m_Type = m_Type;
			Shot.Fire(Position, fAngle, m_fSpeedMultiplier, 1.0f, bHoming);
			if (m_Listener != null)
			{
				m_Listener.OnWeaponFire(Shot);
			}
		}
		return Shot;
	}
}
