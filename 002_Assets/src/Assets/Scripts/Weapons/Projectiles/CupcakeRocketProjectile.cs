/*
 * Flies a rocket straight along +Z with an eased speed ramp, while an animation curve weaves it
 * sideways. A static flag mirrors the weave for every other rocket fired. Fire sets the speeds,
 * the side and the timers, and Update ramps the speed and applies the current curve offset.
 */
using UnityEngine;

public class cCupcakeRocketProjectile : cProjectile
{
	public float m_InitialSpeed;
	public float m_Speed;
	public float m_AccelerationTime;

	public AnimationCurve m_FlightAngle;
	public AnimationCurve m_FlightOffsetX;

	/// <summary>
	/// Shared by all instances, it flips on each Fire, so consecutive rockets weave to opposite
	/// sides, the first to −1.
	/// </summary>
	static float ms_fAlternater = -1.0f;


	private float m_fSpeedMul = 1.0f;
	private float m_fSpeed;
	private float m_fAccelerationTimer;
	private float m_fLastFlightOffsetX;
	private float m_fWhichSide;
	private float m_fFlightTimer;


    public override void Update()
	{
		base.Update();

		if (m_fAccelerationTimer < m_AccelerationTime)
		{
			m_fAccelerationTimer += Time.deltaTime;
			if (m_fAccelerationTimer >= m_AccelerationTime)
			{
				m_fSpeed = m_Speed * m_fSpeedMul;
			}
			else
			{
				float fAcceleration = Mathf.Min(m_fAccelerationTimer / m_AccelerationTime, 1.0f);
				// Same ease-out as the cluster rocket: halfway through, 75% of the way to top
				// speed.
				fAcceleration = 1.0f - (1.0f - fAcceleration) * (1.0f - fAcceleration);
				m_fSpeed = Mathf.Lerp(m_InitialSpeed, m_Speed, fAcceleration);
				m_fSpeed *= m_fSpeedMul;
			}
		}


		m_fFlightTimer += Time.deltaTime;


		Vector3 position = this.transform.position;
		
		// The firing angle is ignored; the rocket always moves along +Z.
		position.z += m_fSpeed * Time.deltaTime;
		// The previous offset is removed before the new one is added, so only the curve's change
		// moves X and any other change to X is kept.
		position.x -= m_fLastFlightOffsetX;
		m_fLastFlightOffsetX = m_FlightOffsetX.Evaluate(m_fFlightTimer) * m_fWhichSide;
		position.x += m_fLastFlightOffsetX;

		this.transform.position = position;
	}



	public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
	{
		base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

		m_fAccelerationTimer = 0.0f;
		m_fSpeed = m_AccelerationTime > 0.0f ? m_InitialSpeed : m_Speed;
		m_fSpeed *= fSpeedMultiplier;
		m_fSpeedMul = fSpeedMultiplier;
		m_fLastFlightOffsetX = 0.0f;
		// m_fWhichSide is ±1, and the curve offset is multiplied by it to mirror the weave.
		m_fWhichSide = ms_fAlternater;
		ms_fAlternater = ms_fAlternater > 0.0f ? -1.0f : 1.0f;
		m_fFlightTimer = 0.0f;
	}


}
