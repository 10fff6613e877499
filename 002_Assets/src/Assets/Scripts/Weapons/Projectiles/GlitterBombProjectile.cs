/*
 * Flies a glitter bomb from its fire position to a random target on screen over m_TimeToTarget
 * seconds, then explodes it. Fire picks the target from normalized screen ranges, converts it to a
 * world position through the environment manager and shows a pooled marker there. Update moves X
 * and Z along different curves and calls Kill on arrival. Kill hides the marker and damages the
 * character if it stands within m_DeathRadius on the ground plane.
 */
using UnityEngine;

public class cGlitterBombProjectile : cProjectile
{
    public float m_TimeToTarget;
    public Vector2 m_TargetRangeX;
    public Vector2 m_TargetRangeZ;
    public float m_TargetHangAround;

    public float m_DeathRadius = 1.5f;

    private float m_FlightTimer = 0.0f;

    private float m_SourceX;
    private float m_SourceZ;

    private float m_TargetX;
    private float m_TargetZ;

    private cPooledObject m_TargetMarker = null;

    /// <summary>
    /// If the object is disabled without Kill, the marker is hidden and the reference is dropped,
    /// so a later Kill skips the damage check and the sound.
    /// </summary>
    private void OnDisable()
    {
        if (m_TargetMarker != null)
        {
            m_TargetMarker.gameObject.SetActive(false);
            m_TargetMarker = null;
        }
    }

    public override void Update()
    {
        base.Update();

        m_FlightTimer += Time.deltaTime;
        // Progress is clamped at 1, so overshooting is harmless: a 0.6 s flight at a timer of 0.7
        // s gives 1, which snaps the bomb onto the target and kills it below.
        float progress = Mathf.Min(m_FlightTimer / m_TimeToTarget, 1.0f);

        // X eases out and Z eases in, which bends the path. At progress 0.5, X has covered 0.75 of
        // its distance and Z only 0.25. Y keeps its current height.
        float posX = 1.0f - ((1.0f - progress) * (1.0f - progress));
        float posZ = progress * progress;

        Vector3 pos = new Vector3(m_SourceX + posX * (m_TargetX - m_SourceX), transform.position.y, m_SourceZ + posZ * (m_TargetZ - m_SourceZ));
        transform.position = pos;

        if (progress >= 1.0f)
        {
            Kill();
        }
    }

    public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
    {
        base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

        m_SourceX = transform.position.x;
        m_SourceZ = transform.position.z;

        Vector2 screenPos = new Vector2(UnityEngine.Random.Range(m_TargetRangeX.x, m_TargetRangeX.y), UnityEngine.Random.Range(m_TargetRangeZ.x, m_TargetRangeZ.y));
        // The range values are treated as -1..1 and mapped to pixels. An x of 0 lands at
        // Screen.width/2, and -1 lands at the left edge.
        screenPos.x = (screenPos.x + 1.0f) * (Screen.width * 0.5f);
        screenPos.y = (screenPos.y + 1.0f) * (Screen.height * 0.5f);

        Vector3 pos = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(screenPos);
        m_TargetX = pos.x;
        m_TargetZ = pos.z;

        m_FlightTimer = 0.0f;

        GameObject clone = cMasterManager.GetInstance().m_PoolManager.GetFromPool<GameObject>(cPoolManager.eType.GLITTER_BOMB_MARKER);
        m_TargetMarker = clone.GetComponent<cPooledObject>();
        // The marker stays for the whole flight plus m_TargetHangAround seconds.
        m_TargetMarker.SetLifetime(m_TimeToTarget + m_TargetHangAround);
        m_TargetMarker.transform.position = new Vector3(m_TargetX, Position.y, m_TargetZ);
        m_TargetMarker.gameObject.SetActive(true);
    }

    public override void Kill()
    {
        // Only a Kill that still holds a marker does the explosion work. The marker is cleared
        // here, so a repeated Kill only reaches base.Kill.
        if (m_TargetMarker != null)
        {
            m_TargetMarker.gameObject.SetActive(false);
            m_TargetMarker = null;

            Vector3 characterPos = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.transform.position;
            // Y is zeroed on both positions, so only horizontal distance counts toward
            // m_DeathRadius.
            characterPos.y = 0.0f;
            Vector3 projectilePos = this.transform.position;
            projectilePos.y = 0.0f;

            float fDistance = Vector3.Distance(characterPos, projectilePos);
            if (fDistance <= m_DeathRadius)
            {
                cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.Damage(1, cWeaponManager.eProjectiles.GLITTER_BOMB);   // default damage is 1
            }

            if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.CLUSTER_BOMB_SMALL_EXPLOSION);
            }
        }

        base.Kill();
    }
}
