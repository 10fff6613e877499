using UnityEngine;

/// <summary>
/// A weapon crate: flies across the screen (or falls from where the Clamburglar was beaten) and gives its weapon to
/// the llama when the llama or its spit touches it; the Clamburglar steals it if it gets there first
/// </summary>
public class cWeaponPickup : cPickup
{
	public cWeaponManager.eWeapons[] m_Weapons;		// What a spawned crate may hold (list one more often to make it likelier)
	public Vector2 m_PositionRange;					// Height of its path, as a fraction of the screen
	public Vector2 m_TimeRange;						// Seconds its path takes

	private cWeaponManager.eWeapons m_Weapon;

	public override void Update()
	{
		m_fTimer += Time.deltaTime;		// on past the end of its path until it leaves the play area (cPickup.LateUpdate)

		transform.localPosition = Vector3.LerpUnclamped(m_From, m_To, Mathf.Max(m_fTimer, 0.0f) / m_fTravelTime);
		if (m_ObjectRotation != 0.0f)
		{
			transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y + (Time.deltaTime * (360.0f / m_ObjectRotation)), 0.0f);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player") ||
			other.gameObject.CompareTag("PlayerProjectile") ||
			other.gameObject.CompareTag("PlayerBomb") ||
			other.gameObject.CompareTag("PlayerPopsicle"))
		{
			Apply(other.gameObject);
		}
		else if (other.gameObject.CompareTag("EnemyClamburglar"))
		{
			other.gameObject.GetComponentInParent<cClamburglarBehaviour>().CollectPickup(this);
		}
	}

	/// <summary>
	/// Flies across the screen holding a random weapon, one the llama can use if there is one
	/// </summary>
	public override void Spawn()
	{
		int Start = Random.Range(0, m_Weapons.Length);
		for (int i = 0; i < m_Weapons.Length; i++)
		{
			m_Weapon = m_Weapons[(Start + i) % m_Weapons.Length];
			if (cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.IsPickupUseful(this))
				break;
		}

		float fY = Random.Range(m_PositionRange.x, m_PositionRange.y) * Screen.height;
		Spawn(new Vector2(-0.1f * Screen.width, fY), new Vector2(1.1f * Screen.width, fY), Random.Range(m_TimeRange.x, m_TimeRange.y));
	}

	/// <summary>
	/// Appears at Position after fDelay and falls off the bottom of the screen
	/// </summary>
	public override void Spaff(Vector3 Position, cWeaponManager.eWeapons Weapon, float fDelay)
	{
		m_Weapon = Weapon;
		Vector2 ScreenPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(Position);
		Spawn(ScreenPosition, new Vector2(ScreenPosition.x, -0.1f * Screen.height), Random.Range(m_TimeRange.x, m_TimeRange.y));
		m_fTimer = -fDelay;
	}

	/// <summary>
	/// The llama collects it
	/// </summary>
	public override void Apply(GameObject Collector)
	{
		cMasterManager Master = cMasterManager.GetInstance();
		cCharacterController Controller = Master.m_CharacterManager.m_CharacterController;
		Controller.ActivateWeapon(m_Weapon, Master.m_WeaponManager.GetWeaponInfo(m_Weapon).m_ActiveTime);

		// a spit pickup upgrades the spit a level: that level is the weapon collected
		cWeaponManager.eWeapons Collected = IsPrimaryWeapon() ? Controller.GetWeaponScript().GetWeaponType() : m_Weapon;
		Master.m_WeaponManager.SetLastWeaponCollected(Collected);
		Master.m_UIManager.ShowPage(cPage.ePage.WEAPON_NAME_SCREEN);
		Master.m_AchievementManager.UsedAWeapon(Collected);
		Master.m_TutorialManager.PickedUpPowerUp();
		cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.POWERUP_COLLECTED, 1);
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.WEAPON_AWARDED);

		GameObject Effect = Master.m_PoolManager.GetFromPool<GameObject>(cPoolManager.eType.PFX_WEAPON_PICKUP);
		Effect.transform.position = transform.position;
		Effect.SetActive(true);

		gameObject.SetActive(false);
	}

	public cWeaponManager.eWeapons GetWeaponType()
	{
		return m_Weapon;
	}

	/// <summary>
	/// A spit upgrade rather than a power up
	/// </summary>
	public bool IsPrimaryWeapon()
	{
		return m_Weapon <= cWeaponManager.eWeapons.SUPER_SPIT;
	}
}
