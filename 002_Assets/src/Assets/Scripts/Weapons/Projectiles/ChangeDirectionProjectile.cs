/*
 * Straight projectile that turns smoothly from its firing angle by a random extra angle over a set
 * time. Fire picks the turn and resets the timer, and Update steers the angle before the base
 * class moves along it.
 */
using UnityEngine;

/// <summary>
/// Projectile which changes direction mid air
/// </summary>
public class cChangeDirectionProjectile : cStraightProjectile
{
    public Vector2 m_ChangeAngles;
    public float m_ChangeTime;

    private float m_fChangeAngle;
    private float m_fStartAngle;
    private float m_fChangeTimer;

    public override void Update()
    {
        // The angle is changed before base.Update so this frame's movement already uses the new
        // heading.
        if (m_fChangeTimer >= 0.0f && m_fChangeTimer < m_ChangeTime)
        {
            // Clamping the timer makes the last step land exactly on the full turn.
            m_fChangeTimer = Mathf.Min(m_fChangeTimer + Time.deltaTime, m_ChangeTime);
            m_fAngle = Mathf.LerpAngle(m_fStartAngle, m_fStartAngle + m_fChangeAngle, m_fChangeTimer / m_ChangeTime);
        }
        
        base.Update();
    }

    public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
    {
        base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

        m_fStartAngle = fAngle;
        m_fChangeTimer = 0.0f;
        // m_ChangeAngles holds the minimum and maximum turn in degrees.
        m_fChangeAngle = Random.Range(m_ChangeAngles.x, m_ChangeAngles.y);
    }

    /// <summary>
    /// This overrides the random turn and must be called after Fire, because Fire picks a new one.
    /// </summary>
    public void SetChangeAngle(float fAngle)
    {
        m_fChangeAngle = fAngle;
    }
}
