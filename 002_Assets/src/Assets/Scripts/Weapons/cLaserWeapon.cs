using UnityEngine;

/// <summary>
/// A boss's laser: firing powers up its laser (a cLaserProjectile child) for one burst, or repeated bursts if
/// m_OffTime is not negative; it is firing until the laser is done
/// </summary>
public class cLaserWeapon : cWeapon
{
	public float m_OnTime = 1.0f;
	public float m_OffTime = -1.0f;
	public float m_Angle;

	private cLaserProjectile m_Laser;

	void Awake()
	{
		m_Laser = GetComponentInChildren<cLaserProjectile>(true);
	}

	protected override void Shoot()
	{
		m_bFiring = false;
		m_Laser.m_Type = m_Type;
		m_Laser.StartFiring(m_OnTime, m_OffTime, m_Angle);
	}

	public override bool IsFiring()
	{
		return m_bFiring || m_Laser.IsFiring();
	}

	public override void CeaseFire()
	{
		base.CeaseFire();
		if (m_Laser.IsFiring())
		{
			m_Laser.StopFiring();
		}
	}
}
