/// <summary>
/// What a weapon type does: its name, what the llama fires with it, how often and in what pattern, and how long it
/// lasts when picked up
/// </summary>
[System.Serializable]
public class cWeaponInfo
{
	public cWeaponManager.eWeapons m_WeaponType;
	public string m_NameTerm;									// Localisation term of its name
	public cWeaponManager.eProjectiles m_PlayerProjectileType;
	public float m_FireInterval = 0.25f;						// Seconds between shots
	public int m_ProjectileCount = 1;							// Projectiles per shot...
	public float m_SpreadAngle;									// ...fanned over this angle (360: a full circle)
	public bool m_AimAtLlama;									// Enemy shots go at the llama instead of straight down
	public bool m_Homing;
	public float m_ActiveTime;									// Seconds it lasts as a power up (0: for good)
}
