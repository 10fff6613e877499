/*
 * Straight projectile that explodes after a set time and scatters a random number of other
 * projectiles around itself. Update counts down to detonation and calls Kill. Kill plays the sound
 * and fires the child projectiles, taken from the weapon manager, either evenly around a random
 * start angle or at random gaps that still fit within one full turn.
 */
using UnityEngine;

/// <summary>
/// Projectile which throws out multiple projectiles on death
/// </summary>
public class cClusterBombProjectile : cStraightProjectile
{
    public float m_DetonationTime;
    public cWeaponManager.eProjectiles m_ClusterProjectile;
    public int m_MinProjectileCount = 3;
    public int m_MaxProjectileCount = 5;
    public float m_MinAngleSpacing = 5.0f;
    public bool m_SpaceEvenly = false;

    private float m_fDetonationTimer;

    public override void Update()
    {
        base.Update();

        if (m_fDetonationTimer < m_DetonationTime)
        {
            m_fDetonationTimer += Time.deltaTime;
            if (m_fDetonationTimer >= m_DetonationTime)
            {
                Kill();
            }
        }
    }

    public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
    {
        base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

        // The launch sound, like the explosion sound, plays only while the game is in the PLAYING
        // state.
        if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
        {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.ROCKET_LAUNCH);
        }
        m_fDetonationTimer = 0.0f;
    }

    public override void Kill()
    {
        // The guard stops a second Kill from scattering another set of projectiles.
        if (IsDead())
            return;

        base.Kill();

        // play explosion SFX
        if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
        {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.CLUSTERROCKET_EXPLOSION);
        }

        // get number of projectiles to emit and find a random start angle
        int projectileCount = UnityEngine.Random.Range(m_MinProjectileCount, m_MaxProjectileCount + 1);
        float angle = UnityEngine.Random.Range(0.0f, 360.0f);
        float startAngle = angle;
        // Even spacing splits the circle, so 4 projectiles are 90 degrees apart.
        float angleSpacing = 360.0f / projectileCount;

        // emit projectiles!
        for (int i = 0; i < projectileCount; ++i)
        {
            cProjectile proj = cMasterManager.GetInstance().m_WeaponManager.GetProjectile(m_ClusterProjectile);
            if (proj != null)
            {
                Vector3 direction = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0.0f, Mathf.Cos(angle * Mathf.Deg2Rad));
                // Each child starts half a unit out along its own heading, at normal speed.
                proj.Fire(transform.position + (direction * 0.5f), angle, 1.0f);
                
                if (!m_SpaceEvenly)
                {
                    // calc new angle spacing - constrain to ensure random angles are reachable within remaining projectile count
                    angleSpacing = Random.Range(m_MinAngleSpacing, 360.0f - (angle - startAngle) - ((projectileCount - 1 - i) * m_MinAngleSpacing));
                }
                
                angle += angleSpacing;
            }
        }
    }

}
