using UnityEngine;

/// <summary>
/// A small llama (a copy of the llama model with its weapon) flying beside the llama, one on each side, and shooting
/// when the llama shoots, for the clone power ups' time
/// </summary>
public class cCharacterClone : MonoBehaviour
{
	[HideInInspector]
	public cWeaponManager.eWeapons m_WeaponType = cWeaponManager.eWeapons.NONE;
	[HideInInspector]
	public float m_ActiveTimer;			// Time left (0: for good)

	private int m_Index;
	private cWeapon m_Weapon;
	private cProjectileWeapon m_ProjectileWeapon;
	private cLightningWeapon m_LightningWeapon;		// The lightning clones strike as the llama's lightning does
	private float m_fScale;
	private float m_fSize;				// Grows to 1 when activated, shrinks to 0 when deactivated
	private bool m_bLeaving;

	public void Initialise(int Index)
	{
		m_Index = Index;
		m_Weapon = m_ProjectileWeapon = GetComponent<cProjectileWeapon>();
		m_LightningWeapon = gameObject.AddComponent<cLightningWeapon>();
		m_LightningWeapon.m_Type = cWeaponManager.eTypes.PLAYER;
		m_LightningWeapon.m_SpawnPoints = m_ProjectileWeapon.m_SpawnPoints;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The clone is a smaller copy of this llama
	/// </summary>
	public void SetCharacter(GameObject Character)
	{
		m_fScale = Character.transform.localScale.x * cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_CloneScale;
	}

	/// <summary>
	/// Comes out with this weapon for fActiveTime seconds (0: the weapon's usual time)
	/// </summary>
	public void Activate(cWeaponManager.eWeapons WeaponType, cWeaponManager.eProjectiles ProjectileType, float fActiveTime)
	{
		m_WeaponType = WeaponType;
		m_ActiveTimer = cMasterManager.GetInstance().m_WeaponManager.GetActiveTime(WeaponType, fActiveTime);
		m_Weapon.CeaseFire();
		m_Weapon = ProjectileType == cWeaponManager.eProjectiles.LIGHTNING_BOLT ? m_LightningWeapon : m_ProjectileWeapon;
		m_Weapon.SetType(WeaponType);
		m_Weapon.m_Projectile = ProjectileType;
		m_bLeaving = false;
		if (!gameObject.activeSelf)
		{
			m_fSize = 0.0f;
			transform.position = GetFollowPosition();
			gameObject.SetActive(true);
		}
	}

	public void Deactivate(bool bInstant)
	{
		m_ActiveTimer = 0.0f;
		m_Weapon.CeaseFire();
		m_bLeaving = true;
		if (bInstant)
		{
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		cCharacterController Controller = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController;
		transform.position = Vector3.Lerp(transform.position, GetFollowPosition(), Time.deltaTime / Controller.m_CloneDelay);

		m_fSize = Mathf.MoveTowards(m_fSize, m_bLeaving ? 0.0f : 1.0f, Time.deltaTime / Controller.m_CloneSpawnTime);
		transform.localScale = Vector3.one * (m_fScale * m_fSize);
		if (m_bLeaving)
		{
			if (m_fSize <= 0.0f)
			{
				gameObject.SetActive(false);
			}
			return;
		}

		// shoot while the llama shoots
		bool bFiring = Controller.GetWeaponScript().IsFiring();
		if (bFiring != m_Weapon.IsFiring())
		{
			if (bFiring)
				m_Weapon.Fire();
			else
				m_Weapon.CeaseFire();
		}

		if (m_ActiveTimer > 0.0f)
		{
			m_ActiveTimer -= Time.deltaTime;
			if (m_ActiveTimer <= 0.0f)
			{
				Deactivate(false);
			}
		}
	}

	Vector3 GetFollowPosition()
	{
		cCharacterController Controller = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController;
		return Controller.transform.position + new Vector3((m_Index == 0 ? -1.0f : 1.0f) * Controller.m_CloneOffset.x, 0.0f, Controller.m_CloneOffset.y);
	}
}
