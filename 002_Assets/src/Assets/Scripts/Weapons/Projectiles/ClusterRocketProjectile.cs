/*
 * Flies a rocket that eases from a starting speed to a top speed while its heading drifts under
 * two layers of Perlin noise, and explodes when a random fuse runs out. Fire sets the speeds,
 * random noise offsets and the fuse. Update ramps the speed, wobbles the angle, moves the rocket
 * along it and burns the fuse. Kill adds the explosion sound.
 */
using UnityEngine;

public class cClusterRocketProjectile : cProjectile
{
	public float m_InitialSpeed;
	public float m_Speed;
	public float m_AccelerationTime;

	public float m_LowFrequencyWiggleScale = 0.01f;
	public float m_LowFrequencyWiggleStrength = 1.0f;

	public float m_HighFrequencyWiggleScale = 1.0f;
	public float m_HighFrequencyWiggleStrength = 1.0f;

	public Vector2 m_FuseTimeRange;

	/// <summary>
	/// The speed multiplier from Fire is kept so it can be applied again to each ramped speed.
	/// </summary>
	private float m_fSpeedMul = 1.0f;
	private float m_fSpeed;
	private float m_fAccelerationTimer;
	private float m_fLowFreqPerlinX;
	private float m_fLowFreqPerlinY;
	private float m_fHighFreqPerlinX;
	private float m_fHighFreqPerlinY;
	private float m_fFuseTimer;


    public override void Update()
	{
		base.Update();

		// With an acceleration time of zero this branch never runs, and Fire has already set the
		// top speed.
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
				// This is an ease-out curve: halfway through the ramp, 1 − 0.5² gives 75% of the
				// way from starting to top speed.
				fAcceleration = 1.0f - (1.0f - fAcceleration) * (1.0f - fAcceleration);
				m_fSpeed = Mathf.Lerp(m_InitialSpeed, m_Speed, fAcceleration);
				m_fSpeed *= m_fSpeedMul;
			}
		}

		// The wiggle scales set how fast each noise sample moves along X, so they control how
		// often the heading changes.
		m_fLowFreqPerlinX += m_LowFrequencyWiggleScale * Time.deltaTime;
		m_fHighFreqPerlinX += m_HighFrequencyWiggleScale * Time.deltaTime;

		// Perlin noise is mostly in 0..1, and this maps it to about −1..1 so the rocket turns both
		// ways.
		float fLowFreqWiggle = ((Mathf.PerlinNoise(m_fLowFreqPerlinX, m_fLowFreqPerlinY) * 2.0f) - 1.0f);
		float fHighFreqWiggle = ((Mathf.PerlinNoise(m_fHighFreqPerlinX, m_fHighFreqPerlinY) * 2.0f) - 1.0f);

		// Strength is the largest turn in degrees per second that each noise layer can add.
		m_fAngle += fLowFreqWiggle * m_LowFrequencyWiggleStrength * Time.deltaTime;
		m_fAngle += fHighFreqWiggle * m_HighFrequencyWiggleStrength * Time.deltaTime;

		Vector3 position = transform.position;
		Vector3 direction = new Vector3(Mathf.Sin(m_fAngle * Mathf.Deg2Rad), 0.0f, Mathf.Cos(m_fAngle * Mathf.Deg2Rad));

		position += direction * m_fSpeed * Time.deltaTime;

		transform.position = position;

		// The fuse only counts down while positive, so a fuse range that yields zero or less never
		// detonates the rocket.
		if (!IsDead() && m_fFuseTimer > 0.0f)
		{
			m_fFuseTimer -= Time.deltaTime;
			if (m_fFuseTimer < 0.0f)
			{
				Kill();
			}
		}
	}

	public override void Kill()
	{
		base.Kill();

		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.CLUSTER_BOMB_SMALL_EXPLOSION);

	}

	public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
	{
		base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

		m_fAccelerationTimer = 0.0f;
		m_fSpeed = m_AccelerationTime > 0.0f ? m_InitialSpeed : m_Speed;
		m_fSpeed *= fSpeedMultiplier;
		m_fSpeedMul = fSpeedMultiplier;
		// Random noise offsets give each rocket its own wobble path.
		m_fLowFreqPerlinX = UnityEngine.Random.Range(0.0f, 10.0f);
		m_fLowFreqPerlinY = UnityEngine.Random.Range(0.0f, 10.0f);
		m_fHighFreqPerlinX = UnityEngine.Random.Range(0.0f, 10.0f);
		m_fHighFreqPerlinY = UnityEngine.Random.Range(0.0f, 10.0f);
		m_fFuseTimer = UnityEngine.Random.Range(m_FuseTimeRange.x, m_FuseTimeRange.y);
	}


}
