using UnityEngine;

/// <summary>
/// Strikes the nearest enemy ahead with a lightning bolt (its projectile) at the rate of its weapon info
/// </summary>
public class cLightningWeapon : cWeapon
{
	protected override void Shoot()
	{
		GameObject Target = cMasterManager.GetInstance().m_EnemyManager.FindNearestEnemy(GetSpawnPosition(0), true);
		if (Target != null)
		{
			FireProjectile(m_Projectile, Target.transform.position, GetForwardAngle(), false);
		}
	}
}
