using UnityEngine;

/// <summary>
/// A weapon firing projectiles from the pools in the pattern of its weapon info: the llama's spit and secondary
/// weapons, and most enemy and boss weapons
/// </summary>
public class cProjectileWeapon : cWeapon
{
	private cWeaponManager.eWeapons m_StartWeaponType;
	private cWeaponManager.eProjectiles m_StartProjectile;

	void Awake()
	{
		m_StartWeaponType = m_WeaponType;
		m_StartProjectile = m_Projectile;
	}

	protected override void Shoot()
	{
		cWeaponInfo Info = GetInfo();
		float fAngle = GetForwardAngle();
		if (Info.m_AimAtLlama)
		{
			Vector3 ToLlama = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.transform.position - GetSpawnPosition(0);
			fAngle = Mathf.Atan2(ToLlama.x, ToLlama.z) * Mathf.Rad2Deg;
		}

		// fan the shot's projectiles evenly over the spread (a full circle has no repeated end)
		int Count = Info.m_ProjectileCount;
		float fSpread = Count > 1 ? Info.m_SpreadAngle : 0.0f;
		float fStep = fSpread >= 360.0f ? fSpread / Count : fSpread / Mathf.Max(Count - 1, 1);
		fAngle -= fSpread >= 360.0f ? 0.0f : fSpread * 0.5f;
		for (int i = 0; i < Count; i++)
		{
			FireProjectile(m_Projectile, GetSpawnPosition(i), fAngle + (fStep * i), Info.m_Homing);
		}
	}

	public void SetProjectile(cWeaponManager.eProjectiles Projectile)
	{
		m_Projectile = Projectile;
	}

	/// <summary>
	/// One projectile (the llama bomb) fired straight away, whatever the weapon is doing
	/// </summary>
	public cProjectile FireSpecial(cWeaponManager.eProjectiles Projectile)
	{
		return FireProjectile(Projectile, GetSpawnPosition(0), GetForwardAngle(), false);
	}

	/// <summary>
	/// Back to the weapon and projectile it was made with, not firing
	/// </summary>
	public void Restart()
	{
		SetType(m_StartWeaponType);
		m_Projectile = m_StartProjectile;
		CeaseFire();
	}
}
