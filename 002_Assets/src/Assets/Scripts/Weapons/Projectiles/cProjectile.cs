using UnityEngine;

/// <summary>
/// Base of every projectile, pooled by cWeaponManager: fired by a weapon, it spins and homes in (its subclasses move
/// it), dies on what it hits and goes back to its pool (inactive) when killed or off screen
/// </summary>
public class cProjectile : MonoBehaviour
{
	public cWeaponManager.eProjectiles m_Projectile;
	public cWeaponManager.eTypes m_Type;
	public int m_Damage = 1;
	public bool m_DieOnImpact = true;						// False for those that go through (lightning)
	public float m_HomingTurnRate = 180.0f;					// Degrees per second
	public Vector3 m_RotationSpeed;							// Turns per second about each axis
	public cPoolManager.eType m_ImpactPFX = cPoolManager.eType.PFX_NOT_SET;

	protected float m_fAngle;								// Heading: 0 is up the screen (+z)
	protected bool m_bHoming;
	protected bool m_bDead;
	protected Vector3 m_Scale;

	public virtual void Awake()
	{
		m_Scale = transform.localScale;
	}

	public virtual void Update()
	{
		cMasterManager Master = cMasterManager.GetInstance();
		if (m_bHoming)
		{
			// player shots turn to the nearest enemy ahead, enemy shots to the llama
			GameObject Target = m_Type == cWeaponManager.eTypes.PLAYER ? Master.m_EnemyManager.FindNearestEnemy(transform.position, true) : Master.m_CharacterManager.m_CharacterController.gameObject;
			if (Target != null)
			{
				Vector3 ToTarget = Target.transform.position - transform.position;
				m_fAngle = Mathf.MoveTowardsAngle(m_fAngle, Mathf.Atan2(ToTarget.x, ToTarget.z) * Mathf.Rad2Deg, m_HomingTurnRate * Time.deltaTime);
			}
		}

		transform.Rotate(m_RotationSpeed * (360.0f * Time.deltaTime));

		Vector2 ScreenPosition = Master.m_EnvironmentManager.GetScreenPosition(transform.position);
		if (ScreenPosition.x < -0.1f * Screen.width || ScreenPosition.x > 1.1f * Screen.width || ScreenPosition.y < -0.1f * Screen.height || ScreenPosition.y > 1.1f * Screen.height)
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void Fire(Vector3 Position, float fAngle, float fSpeedMultiplier, float fScaleMultiplier = 1.0f, bool bHoming = false)
	{
		m_bDead = false;
		m_fAngle = fAngle;
		m_bHoming = bHoming;
		transform.position = Position;
		transform.localEulerAngles = new Vector3(0.0f, fAngle, 0.0f);
		transform.localScale = m_Scale * fScaleMultiplier;
		gameObject.SetActive(true);
	}

	public virtual void Kill()
	{
		m_bDead = true;
		if (m_ImpactPFX != cPoolManager.eType.PFX_NOT_SET)
		{
			GameObject Impact = cMasterManager.GetInstance().m_PoolManager.GetFromPool<GameObject>(m_ImpactPFX);
			Impact.transform.position = transform.position;
			Impact.SetActive(true);
		}
		gameObject.SetActive(false);
	}

	public bool IsDead()
	{
		return m_bDead || !gameObject.activeInHierarchy;
	}

	void OnTriggerEnter(Collider other)
	{
		if (!m_DieOnImpact || IsDead())
			return;

		if (m_Type == cWeaponManager.eTypes.PLAYER)
		{
			if (other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag("EnemyClamburglar"))
			{
				cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.EnemyImpact();
				Kill();
			}
		}
		else if (other.gameObject.CompareTag("Player"))
		{
			Kill();
		}
	}
}
