using UnityEngine;

/// <summary>
/// A projectile flying along its heading at a constant speed (spit, missiles, most enemy shots)
/// </summary>
public class cStraightProjectile : cProjectile
{
	public float m_Speed;

	protected float m_fSpeed;

	public override void Update()
	{
		base.Update();
		transform.position += new Vector3(Mathf.Sin(m_fAngle * Mathf.Deg2Rad), 0.0f, Mathf.Cos(m_fAngle * Mathf.Deg2Rad)) * (m_fSpeed * Time.deltaTime);
	}

	public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
	{
		base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);
		m_fSpeed = m_Speed * fSpeedMultiplier;
	}
}
