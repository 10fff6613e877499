/*
 * Flies a bomb in a straight line on the ground plane, speeding up by a fixed acceleration, and
 * detonates it either when its timer runs out or when it passes a set height on screen. Fire
 * resets the state and works out that height, Update moves it and checks both triggers, and Kill
 * plays the explosion effects.
 */
using UnityEngine;

public class cBombProjectile : cProjectile
{
	public float m_Acceleration;
	public float m_DetonationTime;
	public float m_Speed;
	public float m_ExplodePosition;

	private float m_fSpeed;
	private float m_fTimer;
	private float m_fCurrentSpeed;
	private float m_fTopPosition;

    public override void Update()
	{
		base.Update();

		if (IsDead())
			return;

		// Movement and the timer only advance until the detonation time; once it is reached the
		// bomb has already been killed.
		if (m_fTimer < m_DetonationTime)
		{
			m_fTimer += Time.deltaTime;

			Vector3 position = transform.position;
			// The angle is in degrees, with 0 along +Z and 90 along +X, so the bomb moves only in
			// X and Z.
			Vector3 direction = new Vector3(Mathf.Sin(m_fAngle * Mathf.Deg2Rad), 0.0f, Mathf.Cos(m_fAngle * Mathf.Deg2Rad));
			position += direction * m_fCurrentSpeed * Time.deltaTime;
			transform.position = position;

			m_fCurrentSpeed += m_Acceleration * Time.deltaTime;

			if (m_fTimer >= m_DetonationTime)
			{
				Kill();
			}
		}

		// This check runs every frame even after the timer has expired, so the bomb also explodes
		// as soon as it crosses the screen line set in Fire.
		if (transform.position.z >= m_fTopPosition)
		{
			Kill();
		}

	}

	public override void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
	{
		base.Fire(Position, fAngle, fSpeedMultiplier, fScaleMultiplier, bHoming);

		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LLAMAGEDDON_GRENADE_LAUNCH);
		cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.MEGA_BOMB, 0.5f);

		m_fTimer = 0.0f;
		m_fSpeed = m_Speed * fSpeedMultiplier;
		m_fCurrentSpeed = m_fSpeed;

		// m_ExplodePosition is a fraction of screen height: 0.8 takes the point at the horizontal
		// centre, 80% up the screen, and keeps only its world Z as the detonation line.
		Vector3 topPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(new Vector2(0.5f * Screen.width, m_ExplodePosition * Screen.height));
		m_fTopPosition = topPosition.z;
	}

	public override void Kill()
	{
		// The guard keeps the sound, camera shake and slow-motion stop to once per bomb, whichever
		// trigger fires first.
		if (IsDead())
			return;

		base.Kill();

		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LLAMAGEDDON_EXPLOSION);

		cCameraShake camShake = cMasterManager.GetInstance().m_EnvironmentManager.m_Camera.GetComponent<cCameraShake>();
		camShake.Shake(cCameraShake.eType.BOMB);

		// make sure we end slow-mo
		cMasterManager.GetInstance().m_GameManager.StopSlowMo();

	}

}
