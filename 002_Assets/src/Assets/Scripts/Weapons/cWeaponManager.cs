using UnityEngine;
using I2.Loc;
using ElneRex.SaveData;

/// <summary>
/// The weapons' data and shared objects: the info of each weapon, the store's purchasable weapons and their timers,
/// the projectile pools (one per projectile prefab of the projectiles folder), the ice cube pool and the llama's
/// bubblegum shield and coin magnet
/// </summary>
public class cWeaponManager : MonoBehaviour
{
	public enum eWeapons
	{
		NOT_SET = -2,
		NONE = -1,

		// The llama's spit, in upgrade order
		SINGLE_SPIT,
		RAPID_SPIT,
		DOUBLE_SPIT,
		TRIPLE_SPIT,
		SUPER_SPIT,

		// Power ups
		FREEZE_RAY,
		LIGHTNING_BOLT,
		SINGLE_MISSILE,
		HOMING_MISSILE,
		PINBALL_ROCKET,
		SPIT_CLONES,
		MISSILE_CLONES,
		LIGHTNING_CLONES,
		BUBBLEGUM_SHIELD,
		COIN_MAGNET,

		// Enemies and bosses
		DIRECTIONAL_SHOT,
		HOMING_SHOT,
		CIRCLE_SHOT,
	}

	public enum eProjectiles
	{
		SPIT,
		POPSICLE,
		CUPCAKE_ROCKET,
		CLONE_CUPCAKE_ROCKET,
		MILKSHAKE_MISSILE,
		CLUSTER_BOMB,
		CLUSTER_ROCKET,
		LIGHTNING_BOLT,
		BOMB,
		ENEMY_SHOT,
		EGG,
		MIRROR_BALL,
		GLITTER_BOMB,
		LASER,
		SANDWICH,
		SMALL_LATTE,
		TIPS_JAR,
		GIANT_PIZZA,
		PIZZA_SLICE,
		HIPSTER_HEAD_MOUSTACHE,
		COUNT
	}

	public enum eTypes
	{
		PLAYER,
		ENEMY,
	}

	public enum ePlayerWeaponStats
	{
		STAT_SINGLE_SPIT,
		STAT_RAPID_SPIT,
		STAT_DOUBLE_SPIT,
		STAT_TRIPLE_SPIT,
		STAT_SUPER_SPIT,
		STAT_FREEZE_RAY,
		STAT_LIGHTNING_BOLT,
		STAT_SINGLE_MISSILE,
		STAT_HOMING_MISSILE,
		STAT_PINBALL_ROCKET,
		STAT_SPIT_CLONES,
		STAT_MISSILE_CLONES,
		STAT_LIGHTNING_CLONES,
		STAT_BUBBLEGUM_SHIELD,
		STAT_COIN_MAGNET,
	}

	/// <summary>
	/// A weapon of the store: index 0 is the free one the llama has without a purchase
	/// </summary>
	[System.Serializable]
	public class cPurchasableWeapon
	{
		public eWeapons m_WeaponType;
		public int m_PurchasePrice;
		public GameObject m_WeaponTemplate;			// The model shown in the store and the llama pod
		[HideInInspector]
		public GameObject m_WeaponInstance;
	}

	public string m_ProjectilesFolder;
	public int m_Copies;
	public cWeaponInfo[] m_WeaponInfo;
	public cPurchasableWeapon[] m_PurchasableWeapons;
	public GameObject m_BubblegumShieldTemplate;
	public GameObject m_CoinMagnetTemplate;
	public GameObject m_IcecubeTemplate;
	public int m_IcecubeCopies;
	public float m_PopsicleFreezeTime;			// How long a popsicle keeps an enemy frozen

	[HideInInspector]
	public cWeaponStoreScreen m_WeaponStoreScreen;
	[HideInInspector]
	public cReplaceWeaponPopup m_ReplaceWeaponScreen;
	[HideInInspector]
	public System.DateTime m_TimersEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);	// Weapon timers are seconds since this

	private cResourceObjectPool[] m_ProjectilePools = new cResourceObjectPool[(int)eProjectiles.COUNT];
	private cResourceObjectPool m_IcecubePool;
	private cBubblegumShield m_BubblegumShield;
	private cCoinMagnet m_CoinMagnet;
	private eWeapons m_LastWeaponCollected = eWeapons.NOT_SET;

	void Awake()
	{
		cMasterManager.GetInstance().m_WeaponManager = this;
		transform.position = Vector3.zero;

		GameObject[] Projectiles = Resources.LoadAll<GameObject>(m_ProjectilesFolder);
		for (int i = 0; i < Projectiles.Length; i++)
		{
			m_ProjectilePools[(int)Projectiles[i].GetComponent<cProjectile>().m_Projectile] = new cResourceObjectPool(transform, Projectiles[i], m_Copies);
		}

		m_IcecubePool = new cResourceObjectPool(transform, m_IcecubeTemplate, m_IcecubeCopies);
		m_BubblegumShield = Instantiate(m_BubblegumShieldTemplate).GetComponent<cBubblegumShield>();
		m_CoinMagnet = Instantiate(m_CoinMagnetTemplate).GetComponent<cCoinMagnet>();

		for (int i = 0; i < m_PurchasableWeapons.Length; i++)
		{
			m_PurchasableWeapons[i].m_WeaponInstance = Instantiate(m_PurchasableWeapons[i].m_WeaponTemplate);
			m_PurchasableWeapons[i].m_WeaponInstance.SetActive(false);
			m_PurchasableWeapons[i].m_WeaponInstance.transform.SetParent(transform, false);
		}
	}

	/// <summary>
	/// A free projectile of this kind (null if all are flying); Fire() sends it off
	/// </summary>
	public cProjectile GetProjectile(eProjectiles Projectile)
	{
		GameObject Free = m_ProjectilePools[(int)Projectile].GetFree();
		return Free != null ? Free.GetComponent<cProjectile>() : null;
	}

	public void KillAllEnemyProjectiles()
	{
		for (int i = 0; i < m_ProjectilePools.Length; i++)
		{
			if (m_ProjectilePools[i] != null)
			{
				foreach (cProjectile Projectile in m_ProjectilePools[i].GetComponents<cProjectile>())
				{
					if (Projectile.m_Type == eTypes.ENEMY)
					{
						Projectile.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void Restart()
	{
		for (int i = 0; i < m_ProjectilePools.Length; i++)
		{
			if (m_ProjectilePools[i] != null)
			{
				m_ProjectilePools[i].Restart();
			}
		}
		m_IcecubePool.Restart();
		m_LastWeaponCollected = eWeapons.NOT_SET;
	}

	public cWeaponInfo GetWeaponInfo(eWeapons Weapon)
	{
		for (int i = 0; i < m_WeaponInfo.Length; i++)
		{
			if (m_WeaponInfo[i].m_WeaponType == Weapon)
			{
				return m_WeaponInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// How long a power up given for fActiveTime lasts: 0 asks for its usual time (its info's; 0 there is for good)
	/// </summary>
	public float GetActiveTime(eWeapons Weapon, float fActiveTime)
	{
		return fActiveTime > 0.0f ? fActiveTime : GetWeaponInfo(Weapon).m_ActiveTime;
	}

	public string GetWeaponName(eWeapons Weapon)
	{
		return LocalizationManager.GetTermTranslation(GetWeaponInfo(Weapon).m_NameTerm);
	}

	/// <summary>
	/// The store weapon whose timer still runs (only one does), or -1
	/// </summary>
	public int GetStarterWeaponPurchaseIndex()
	{
		long lNow = (long)(System.DateTime.UtcNow - m_TimersEpoch).TotalSeconds;
		cSaveDataComponent_Player.cSaveDataPlayer SaveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
		for (int i = 1; i < m_PurchasableWeapons.Length; i++)
		{
			if (SaveData.GetWeaponTimer(i) > lNow)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// What the llama starts a run with: the bought weapon while its timer runs, else the free one
	/// </summary>
	public eWeapons GetStarterWeapon()
	{
		return m_PurchasableWeapons[Mathf.Max(GetStarterWeaponPurchaseIndex(), 0)].m_WeaponType;
	}

	public eWeapons GetLastWeaponCollected()
	{
		return m_LastWeaponCollected;
	}

	public void SetLastWeaponCollected(eWeapons Weapon)
	{
		m_LastWeaponCollected = Weapon;
	}

	public cBubblegumShield GetBubblegumShield()
	{
		return m_BubblegumShield;
	}

	public cCoinMagnet GetCoinMagnet()
	{
		return m_CoinMagnet;
	}

	public cIcecubeFreeze GetIcecube()
	{
		GameObject Free = m_IcecubePool.GetFree();
		return Free != null ? Free.GetComponent<cIcecubeFreeze>() : null;
	}
}
