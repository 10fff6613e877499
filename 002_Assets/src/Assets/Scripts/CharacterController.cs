/*
 * Drives the player character: it keeps the equipped model under a holder object, moves toward the
 * touch point, and eases the holder's rotation and scale toward target values every frame. Pickups
 * enter through ActivateWeapon. It sends missiles, freeze ray and lightning to one shared
 * secondary weapon, clone weapons to two llama clones, shield and magnet to their own objects, and
 * all other types to a one-step primary upgrade. Enemy contact or positive Damage moves the game
 * manager to DYING, and Update moves it on to DEAD once the model is inactive; Kill and Restart
 * save and restore clone and magnet time across a continue. SetCharacter must run before the frame
 * logic, because it caches the model components that Update, Kill and Restart use. It also runs
 * the bomb and its cooldown, coin spending, impact sound pitch and title-screen fidgets.
 */
using UnityEngine;

public class cCharacterController : MonoBehaviour, ICoinMagnet, IWeaponListener
{
	/// <summary>
	/// Size of both clone arrays; SetCharacter, ActivateClones and DeactivateClones loop over
	/// exactly this many clones, and Kill reads only clone 0's weapon and timer.
	/// </summary>
	const int MAX_CLONES = 2;

	#region public nonserialized variables
	#endregion

	#region public variables
	public GameObject m_CharacterHolder;
	public float m_StartLag;
	public float m_MoveLag;
	[Range(0f,360f)]
	public float m_InitialRotation;
	public float m_RotateLag;
	public float m_InitialScale;
	public float m_ScaleLag;
	public float m_EnvironmentEffect;
	public string m_IntroTrigger;
	public string m_FidgetTrigger;
	public string m_ResultsTrigger;
	public string m_SpitFidgetTrigger;
	public Vector2 m_FidgetTime;
	public string m_IdleTrigger;
	public float m_ContinueInvincibleTime;
	public int m_LlamageddonBossDamage;
	public Vector2 m_CloneOffset;
	public float m_CloneScale;
	public float m_CloneDelay;
	public float m_CloneSpawnTime;
	public Vector3 m_LlamaFingerOffset = new Vector3(0.0f, 0.0f, 0.0f);
	public float m_CoinSpawnDelay;
	#endregion

	#region private nonserialized variables
	GameObject m_Character;
	cCharacter m_CharacterScript;
	cProjectileWeapon m_WeaponScript;
	cObjectDeath m_DeathScript;
	cLlamaCelebrate m_CelebrateScript;
	BoxCollider m_BoxCollider;

	GameObject m_SecondaryWeapon = null;
	cProjectileWeapon m_SecondaryProjectileWeapon = null;
	cLightningWeapon m_SecondaryLightningWeapon = null;
	cWeapon m_SecondaryActiveWeapon = null;

	Vector2 m_TouchPosition = new Vector2();
	Vector3 m_InputPosition = new Vector3();

	/// <summary>
	/// Smoothing time passed to SmoothDamp; OnTouchMove sets it to m_StartLag when bStart is true
	/// and to m_MoveLag otherwise.
	/// </summary>
	float m_Lag;

	/// <summary>
	/// True while the controller is still travelling toward m_InputPosition; Update clears it only
	/// on an exact positional match, and Kill and Restart clear it directly.
	/// </summary>
	bool m_bMoving;

	cCharacterClone[] m_Clones = new cCharacterClone[MAX_CLONES];
	GameObject[] m_CloneObjs = new GameObject[MAX_CLONES];

	/// <summary>
	/// Targets that Update eases the holder's yaw and uniform scale toward; Restart, OnGameStart,
	/// Kill and SetRequiredAngle set them.
	/// </summary>
	float m_fRequiredAngle;
	float m_fRequiredScale;

	/// <summary>
	/// Bomb projectile in flight; while it is non-null the player stays invincible and no new bomb
	/// can be fired, and Update clears it once the projectile's object goes inactive.
	/// </summary>
	cProjectile m_Bomb = null;

	float m_fFidgetTime;
	float m_fFidgetTimer;
	float m_fInvincibleTimer;

	/// <summary>
	/// Coins still to be released one at a time by Update after SpawnCoins spawned the first, with
	/// m_fSpawnCoinTimer counting down the gap between them.
	/// </summary>
	float m_fSpawnCoinTimer;
	int m_SpawnCoins;

	cBubblegumShield m_BubblegumShield;
	cCoinMagnet m_CoinMagnet;

	public float m_DefaultMagnetRadius = 1f;
	public float m_DefaultMagnetStrength = 1f;

	/// <summary>
	/// Magnet values reported by the getters below; Update eases them toward the active magnet's
	/// values or the defaults and adds the celebration extra on top.
	/// </summary>
	float m_CurrentMagnetRadius;
	float m_CurrentMagnetStrength;

	float m_ExtraMagnetRadius;
	float m_ExtraMagnetStrength;
	#endregion

	#region public variables
	[HideInInspector]
	public cCharacterType m_CharacterType;
	[HideInInspector]
	public cBombButton m_BombButton;
	[HideInInspector]
	public cWeaponManager.eWeapons m_StartedWithWeapon;
	#endregion

	#region private variables
	GameObject m_DeathDealingEnemy = null;
	bool m_KilledByProjectile = false;
	
	/// <summary>
	/// COUNT marks that no projectile has been recorded, which GetWhatKilledMeName treats as
	/// unknown.
	/// </summary>
	cWeaponManager.eProjectiles m_DeathDealingProjectile = cWeaponManager.eProjectiles.COUNT;

	/// <summary>
	/// Clone weapon and remaining time, saved by Kill so that Restart with bContinue can reactivate
	/// the clones.
	/// </summary>
	cWeaponManager.eWeapons m_CurrentCloneWeapon;
	float m_CurrentCloneWeaponTime;

	/// <summary>
	/// Coin magnet time saved by Kill for a continue; zero means there is nothing to restore.
	/// </summary>
	float m_CurrentMagnetTime;

	/// <summary>
	/// Time left in the current run of spit impacts; when Update counts it to zero the cumulative
	/// total resets, so the impact pitch falls back to 1.
	/// </summary>
	float m_ImpactTimer = 0f;
	public float m_LengthBeforeReset = 1f;
	float m_CumulativeImpactTimer = 0f;
	/// <summary>
	/// Cumulative impact time at which the impact sound reaches its top pitch of 1 +
	/// m_AdditionalPitch.
	/// </summary>
	public float m_TotalLengthToTopPitch = 5.0f;
	public float m_AdditionalPitch = 2.0f;

	public enum eBombStatus
	{
		COOLDOWN,
		CHARGED,
	};
	/// <summary>
	/// Starts charged, so a bomb is available before any cooldown has run.
	/// </summary>
	eBombStatus m_BombStatus = eBombStatus.CHARGED;
	float m_fBombCooldownTimer = 0.0f;
	#endregion

	#region public custom variables
	/// <summary>
	/// A session needs at least this many runs before the spit fidget can be chosen;
	/// m_FidgetSpitChance is the percentage chance after that.
	/// </summary>
	public int m_FidgetSpitRuns = 3;
	[Range(0, 100)]
	public int m_FidgetSpitChance = 25;

	[HideInInspector]
	public cBombStatusIndicator m_BombStatusIndicator;

	[HideInInspector]
	public cWeaponIndicator m_WeaponIndicator;

	#endregion

	/// <summary>
	/// Registers this instance with the character manager, through which ActivateWeapon later calls
	/// back. It also wires the optional "SecondaryWeapon" child: whichever of its projectile and
	/// lightning components exist report back here through IWeaponListener.
	/// </summary>
	void Awake()
	{
		cMasterManager.GetInstance().m_CharacterManager.m_CharacterController = this;

		Transform secWeapon = transform.FindChild("SecondaryWeapon");
		if(secWeapon != null)
		{
			m_SecondaryWeapon = secWeapon.gameObject;
			m_SecondaryProjectileWeapon = m_SecondaryWeapon.GetComponent<cProjectileWeapon>();
			m_SecondaryLightningWeapon = m_SecondaryWeapon.GetComponent<cLightningWeapon>();

			if(m_SecondaryProjectileWeapon != null)
				m_SecondaryProjectileWeapon.SetListener(this);

			if(m_SecondaryLightningWeapon != null)
				m_SecondaryLightningWeapon.SetListener(this);

			m_SecondaryWeapon.SetActive(true);
		}
	}
	
	/// <summary>
	/// Each frame: ease holder rotation and scale, move toward the touch target, run title-screen
	/// fidgets, then the state-specific timers, and finally ease the coin magnet values.
	/// </summary>
	void Update ()
	{
		// LerpAngle takes the short way around 360 degrees; Time.deltaTime * m_RotateLag is the
		// share of the remaining gap closed this frame.
		if(m_CharacterHolder.transform.localEulerAngles.y != m_fRequiredAngle)
		{
			m_CharacterHolder.transform.localEulerAngles = new Vector3(0f,Mathf.LerpAngle(m_CharacterHolder.transform.localEulerAngles.y, m_fRequiredAngle, Time.deltaTime * m_RotateLag), 0f);
		}

		if(m_CharacterHolder.transform.localScale.x != m_fRequiredScale)
		{
			// The new scale is taken from the y axis and applied to all three axes, so the holder
			// stays uniformly scaled.
			float fNewScale = Mathf.Lerp(m_CharacterHolder.transform.localScale.y, m_fRequiredScale, Time.deltaTime*m_ScaleLag);
			m_CharacterHolder.transform.localScale = new Vector3(fNewScale, fNewScale, fNewScale);
		}

		if(m_bMoving == true)
		{
			// Velocity starts at zero every frame, so each SmoothDamp step is computed from rest
			// toward the target with smoothing time m_Lag.
			Vector3 velocity = Vector3.zero;
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, m_InputPosition, ref velocity, m_Lag);

			// Only an exact match stops movement; until then the environment gets a speed update
			// every frame.
			if(transform.localPosition == m_InputPosition)
				m_bMoving = false;

			Vector2 screenPos = cMasterManager.GetInstance().m_EnvironmentManager.GetScreenPosition(transform.localPosition);

			// Maps horizontal screen position to the range -0.5 to 0.5. At three quarters of the
			// screen width, speedX is 0.75 - 0.5 = 0.25, which is then scaled by
			// m_EnvironmentEffect; positions off screen clamp to the ends.
			float speedX = screenPos.x / Screen.width;
			speedX = Mathf.Clamp(speedX, 0f, 1f);
			speedX -= 0.5f;

			cMasterManager.GetInstance().m_EnvironmentManager.GetCurrentEnvironment().SetSpeedX(speedX * m_EnvironmentEffect);
		}

		if(cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.TITLE_SCREEN)
		{
			// Fidgets happen only on the title screen. Once the timer passes the randomly chosen
			// wait, VO and a fidget play and a new wait is drawn between m_FidgetTime.x and
			// m_FidgetTime.y.
			m_fFidgetTimer+=Time.deltaTime;
			if(m_fFidgetTimer >= m_fFidgetTime)
			{
				cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.TITLE_IDLE);
				TriggerFidget();
				m_fFidgetTime = Random.Range(m_FidgetTime.x, m_FidgetTime.y);
				m_fFidgetTimer = 0f;
			}
		}
		else
		{
			// Any other state holds the timer at zero, so the title screen starts a full wait when
			// it returns.
			m_fFidgetTimer = 0f;
		}

		switch(cMasterManager.GetInstance().m_GameManager.GetState())
		{
		case cGameManager.eState.PLAYING:
			{
				// A bomb whose object has gone inactive has finished. A boss battle handles the
				// bomb's result itself; otherwise every spawned enemy and enemy projectile is
				// cleared. Then the invincibility granted by FireBomb is lifted.
				if(m_Bomb != null && !m_Bomb.gameObject.activeInHierarchy)
				{
					cBossBattle curBattle = cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle();
					if(curBattle != null)
					{
						curBattle.OnBombEnd();
					}
					else
					{
						cMasterManager.GetInstance().m_EnemyManager.KillAllSpawned();
						cMasterManager.GetInstance().m_WeaponManager.KillAllEnemyProjectiles();
					}
					m_DeathScript.SetInvincible(false);
					m_Bomb = null;
				}

				//Impact timer
				if(m_ImpactTimer > 0f)
				{
					// Counted down here so EnemyImpact can tell how long ago the last impact was.
					m_ImpactTimer -= Time.deltaTime;
					if(m_ImpactTimer <= 0f)
					{
						m_ImpactTimer = 0f;
						m_CumulativeImpactTimer = 0f;
					}
				}

				if(m_fInvincibleTimer > 0f)
				{
					// Ends the invincibility that Restart grants on a continue.
					m_fInvincibleTimer -= Time.deltaTime;
					if(m_fInvincibleTimer <= 0f)
					{
						m_fInvincibleTimer = 0f;
						m_DeathScript.SetInvincible(false);
					}
				}

				UpdateBombStatus();

				// Releases the trickle queued by SpawnCoins: each expiry spawns one coin and
				// restarts the delay while any remain. For example, SpawnCoins(3) spawns one coin
				// at once and leaves 2, which come out m_CoinSpawnDelay apart.
				if(m_fSpawnCoinTimer > 0f)
				{
					m_fSpawnCoinTimer -= Time.deltaTime;
					if(m_fSpawnCoinTimer <= 0f && m_SpawnCoins > 0)
					{
						SpawnCoin();
						m_SpawnCoins--;
						if(m_SpawnCoins > 0)
						{
							m_fSpawnCoinTimer = m_CoinSpawnDelay;
						}
					}
				}
			}
		break;

		case cGameManager.eState.DYING:
			{
				// The game stays in DYING while the model object is active; once it is inactive,
				// the game manager moves on to DEAD.
				bool bDead = true;	

				if(m_Character.activeInHierarchy)
				{
					bDead = false;
				}

				if(bDead)
				{
					cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.DEAD);
				}
			}
		break;
		}

		if(m_CharacterScript.IsDead() == true)
		{
			// Each value moves deltaTime*k of its gap to the target per frame. After death the
			// magnet shrinks toward zero at rate 10, which at 50 fps removes 20% of the remaining
			// value per frame.
			m_CurrentMagnetRadius = m_CurrentMagnetRadius + (Time.deltaTime*10f) * (0f - m_CurrentMagnetRadius);
			m_CurrentMagnetStrength = m_CurrentMagnetStrength + (Time.deltaTime*10f) * (0f - m_CurrentMagnetStrength);
		}
		else
		{
			if(m_CoinMagnet != null && m_CoinMagnet.gameObject.activeInHierarchy)
			{
				// While the magnet power-up is active, the values ease toward its radius and
				// strength at rate 5 (10% of the gap per frame at 50 fps); otherwise they ease
				// toward the defaults.
				m_CurrentMagnetRadius = m_CurrentMagnetRadius + (Time.deltaTime*5f) * (m_CoinMagnet.m_EffectRadius - m_CurrentMagnetRadius);
				m_CurrentMagnetStrength = m_CurrentMagnetStrength + (Time.deltaTime*5f) * (m_CoinMagnet.m_EffectStrength - m_CurrentMagnetStrength);
			}
			else
			{
				m_CurrentMagnetRadius = m_CurrentMagnetRadius + (Time.deltaTime*5f) * (m_DefaultMagnetRadius - m_CurrentMagnetRadius);
				m_CurrentMagnetStrength = m_CurrentMagnetStrength + (Time.deltaTime*5f) * (m_DefaultMagnetStrength - m_CurrentMagnetStrength);
			}

			// The extra is added every frame after easing, so the value settles above its target
			// by the extra divided by the easing share. With deltaTime*5 = 0.1 and an extra of 1,
			// it sits 1/0.1 = 10 above the target.
			m_CurrentMagnetRadius += m_ExtraMagnetRadius;
			m_CurrentMagnetStrength += m_ExtraMagnetStrength;

			if(m_CelebrateScript.IsCelebrating() == true)
			{
				//Increase magnet
				m_ExtraMagnetRadius = m_ExtraMagnetRadius + (Time.deltaTime*0.1f) * (10f - m_ExtraMagnetRadius);
				// While celebrating, the extras creep toward 10 and 5 at rate 0.1; afterwards they
				// decay toward zero at the much faster rate of 2.5.
				m_ExtraMagnetStrength = m_ExtraMagnetStrength + (Time.deltaTime*0.1f) * (5f - m_ExtraMagnetStrength);
			}
			else
			{
				//Settle off extra magnet
				m_ExtraMagnetRadius = m_ExtraMagnetRadius + (Time.deltaTime*2.5f) * (0f - m_ExtraMagnetRadius);
				m_ExtraMagnetStrength = m_ExtraMagnetStrength + (Time.deltaTime*2.5f) * (0f - m_ExtraMagnetStrength);
			}
		}
	}

	/// <summary>
	/// Names the cause of death for display. It returns the projectile enum's name when Damage
	/// killed the player, the colliding object's name when a contact did, or "Something" when
	/// neither was recorded.
	/// </summary>
	public string GetWhatKilledMeName()
	{
		if(m_KilledByProjectile)
		{
			if(m_DeathDealingProjectile != cWeaponManager.eProjectiles.COUNT)
				return m_DeathDealingProjectile.ToString();
		}
		else
		{
			if(m_DeathDealingEnemy != null)
				return m_DeathDealingEnemy.name;
		}

		return "Something";
	}

	/// <summary>
	/// Contact death applies only while alive, unshielded, in PLAYING, with no busy boss and no
	/// celebration, and only for the three enemy tags. Whenever those state conditions pass, the
	/// cause is marked as contact, whatever was hit.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(m_DeathScript.GetState() == cObjectDeath.eState.STATE_ALIVE)
		{
			//Check shield
			if(m_BubblegumShield == null || !m_BubblegumShield.IsEffective())
			{
				if(cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING &&
				   cMasterManager.GetInstance().m_EnemyManager.IsBossBusy() == false &&
				   m_CelebrateScript.IsCelebrating() == false)
				{
					if(other.gameObject.CompareTag("Enemy") ||
					   other.gameObject.CompareTag("EnemyProjectile") ||
					   other.gameObject.CompareTag("EnemyClamburglar"))
					{
						cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.DYING);
						m_DeathDealingEnemy = other.gameObject;
					}

					m_KilledByProjectile = false;
				}
			}
		}
	}

	/// <summary>
	/// Any positive damage is fatal at once; there is no health pool. Zero or negative damage, an
	/// effective shield, a non-alive state or any game state other than PLAYING leaves the player
	/// untouched.
	/// </summary>
	public void Damage(int Damage, cWeaponManager.eProjectiles damageFrom)
	{
		if(Damage > 0)
		{
			//Check shield
			if(m_BubblegumShield == null || !m_BubblegumShield.IsEffective())
			{
				if(m_DeathScript.GetState() == cObjectDeath.eState.STATE_ALIVE &&
				   cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
				{
					cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.DYING);
					m_DeathDealingProjectile = damageFrom;
					m_KilledByProjectile = true;
				}
			}
		}
	}

	/// <summary>
	/// Searches the parent and all descendants, inactive ones included, for a transform named
	/// "Bone_Body"; returns null when none exists.
	/// </summary>
	Transform GetPowerupAttachBone(Transform txParent)
	{
		Transform[] txChildren = txParent.GetComponentsInChildren<Transform>(true);
		foreach(Transform item in txChildren)
		{
			if(item.name == "Bone_Body")
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Swaps in a new model and caches its components; this must happen before Update, Kill or
	/// Restart touch m_CharacterScript, m_DeathScript or m_CelebrateScript. The previous model is
	/// only deactivated.
	/// </summary>
	public void SetCharacter(GameObject Character)
	{
		if(m_Character != null)
		{
			m_Character.SetActive(false);
		}

		//Add new model
		m_Character = Character;
		// SetParent with false keeps the old local values, so they are reset right after to put
		// the model at the holder's origin, unrotated and at unit scale.
		m_Character.transform.SetParent(m_CharacterHolder.transform, false);
		m_Character.transform.localScale = Vector3.one;
		m_Character.transform.localPosition = Vector3.zero;
		m_Character.transform.localEulerAngles = Vector3.zero;

		m_CharacterScript = m_Character.GetComponent<cCharacter>();
		m_WeaponScript = m_Character.GetComponent<cProjectileWeapon>();
		m_DeathScript = m_Character.GetComponent<cObjectDeath>();
		m_CelebrateScript = m_Character.GetComponent<cLlamaCelebrate>();
		m_BoxCollider = m_Character.GetComponentInChildren<BoxCollider>();

		m_CharacterType = m_Character.GetComponent<cCharacterType>();

		if(m_SecondaryLightningWeapon != null)
		{
			// Both secondary weapons fire from the primary weapon's spawn points, so they follow
			// whichever model is equipped.
			m_SecondaryLightningWeapon.m_SpawnPoints = m_WeaponScript.m_SpawnPoints;
		}
		if(m_SecondaryProjectileWeapon != null)
		{
			m_SecondaryProjectileWeapon.m_SpawnPoints = m_WeaponScript.m_SpawnPoints;
		}

		// Shield and magnet are fetched from the weapon manager once and reused for later
		// characters.
		if(m_BubblegumShield == null)
		{
			m_BubblegumShield = cMasterManager.GetInstance().m_WeaponManager.GetBubblegumShield();
		}

		if(m_CoinMagnet == null)
		{
			m_CoinMagnet = cMasterManager.GetInstance().m_WeaponManager.GetCoinMagnet();
		}

		Transform txPowerupAttachBone = GetPowerupAttachBone(Character.transform);
		if(m_BubblegumShield != null)
		{
			// The shield hangs on the controller and the magnet on the model; both start hidden
			// until a pickup activates them.
			m_BubblegumShield.transform.SetParent(this.transform, false);
			m_BubblegumShield.gameObject.SetActive(false);
		}

		if(m_CoinMagnet != null)
		{
			//Add powerup to character model
			m_CoinMagnet.transform.SetParent(m_Character.transform, false);
			m_CoinMagnet.transform.localPosition = Vector3.zero;
			m_CoinMagnet.transform.localEulerAngles = Vector3.zero;
			m_CoinMagnet.transform.localScale = Vector3.one;
			m_CoinMagnet.gameObject.SetActive(false);
		}

		// Clones always use the llama model, whichever character is equipped.
		GameObject LlamaModel = cMasterManager.GetInstance().m_CharacterManager.GetCharacter(cCharacterType.eCharacters.LLAMA);

		for(int iClone=0; iClone<MAX_CLONES; ++iClone)
		{
			// Unity's object-to-bool conversion makes this true when the slot is empty or its
			// object was destroyed. Clones are therefore built once and kept across scene loads,
			// while every call still refreshes their model.
			if(m_CloneObjs[iClone] == false)
			{
				m_CloneObjs[iClone] = Instantiate(LlamaModel);
				Object.DontDestroyOnLoad(m_CloneObjs[iClone]);

				m_Clones[iClone] = m_CloneObjs[iClone].AddComponent<cCharacterClone>();
				m_Clones[iClone].Initialise(iClone);
			}

			m_Clones[iClone].SetCharacter(LlamaModel);
		}
	}

	/// <summary>
	/// Ignores a repeated touch position and any input during celebration. Otherwise it sets a
	/// world-space target, offset by m_LlamaFingerOffset, that Update then moves toward.
	/// </summary>
	public void OnTouchMove(Vector2 TouchPosition, bool bStart = false)
	{
		if(m_TouchPosition != TouchPosition)
		{
			if(m_CelebrateScript.IsCelebrating() == false)
			{
				m_TouchPosition = TouchPosition;
				m_InputPosition = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(TouchPosition);
				m_InputPosition += m_LlamaFingerOffset;

				m_Lag = bStart? m_StartLag : m_MoveLag;
				m_bMoving = true;
			}
		}
	}

	/// <summary>
	/// Fires the primary weapon and, if one has been set, the active secondary.
	/// </summary>
	public void StartShooting()
	{
		m_WeaponScript.Fire();
				
		if(m_SecondaryActiveWeapon != null)
		{
			m_SecondaryActiveWeapon.Fire();
		}
	}

	/// <summary>
	/// Ceases fire on the primary and on both secondary weapon components, whether or not each is
	/// the active one.
	/// </summary>
	public void StopShooting()
	{
		m_WeaponScript.CeaseFire();

		m_SecondaryLightningWeapon.CeaseFire();
		m_SecondaryProjectileWeapon.CeaseFire();
	}

	/// <summary>
	/// Does nothing once the character is dead; otherwise gives both clones the same weapon,
	/// projectile and duration.
	/// </summary>
	public void ActivateClones(cWeaponManager.eWeapons weaponType, cWeaponManager.eProjectiles projectileType, float fActiveTime)
	{
		if(m_CharacterScript.IsDead() == false)
		{
			for(int iClone=0; iClone<MAX_CLONES; ++iClone)
			{
				m_Clones[iClone].Activate(weaponType,
										  projectileType,
				                          fActiveTime);
			}
		}
	}

	/// <summary>
	/// bInstant is passed straight to each clone's Deactivate.
	/// </summary>
	public void DeactivateClones(bool bInstant)
	{
		for(int iClone=0; iClone<MAX_CLONES; ++iClone)
		{
			m_Clones[iClone].Deactivate(bInstant);
		}
	}

	/// <summary>
	/// Returns false only for weapon pickups that would add nothing. These are a spit level at or
	/// below SUPER_SPIT when the primary already is SUPER_SPIT, and the starter weapon when it is
	/// already the active, still-firing secondary. A shield or magnet that is already showing also
	/// returns false; every other pickup, weapon or not, counts as useful.
	/// </summary>
	public bool IsPickupUseful(cPickup pickup)
	{
		//is this even a weapon?
		if((pickup as cWeaponPickup) != null)
		{
			cWeaponPickup wepPickup = pickup as cWeaponPickup;
			
			if(wepPickup.GetWeaponType() <= cWeaponManager.eWeapons.SUPER_SPIT &&
			   m_WeaponScript.GetWeaponType() == cWeaponManager.eWeapons.SUPER_SPIT)
			{
				//Spit upgrade but we have super spit
				return false;
			}
			else if(wepPickup.GetWeaponType() == cMasterManager.GetInstance().m_WeaponManager.GetStarterWeapon() &&
			        m_SecondaryActiveWeapon != null && m_SecondaryActiveWeapon.IsWeaponActive() &&
			        m_SecondaryActiveWeapon.GetWeaponType() == wepPickup.GetWeaponType())
			{
				//Attacking weapon but we already have it
				return false;
			}
			else if(wepPickup.GetWeaponType() == cWeaponManager.eWeapons.BUBBLEGUM_SHIELD &&
			        m_BubblegumShield != null && m_BubblegumShield.gameObject.activeInHierarchy)
			{
				//Pink slime and it's already set
				return false;
			}
			else if(wepPickup.GetWeaponType() == cWeaponManager.eWeapons.COIN_MAGNET &&
			        m_CoinMagnet != null && m_CoinMagnet.gameObject.activeInHierarchy)
			{
				//Coin magnet but it's already set
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Magnet getters return the values Update eases each frame.
	/// </summary>
	public float GetMagnetRadius()
	{
		return m_CurrentMagnetRadius;
	}
	
	public float GetMagnetStrength()
	{
		return m_CurrentMagnetStrength;
	}

	/// <summary>
	/// The magnet centre is the controller's position, not the model's.
	/// </summary>
	public Vector3 GetMagnetPosition()
	{
		return this.transform.position;
	}
	
	public bool IsPlayer()
	{
		return true;
	}

	/// <summary>
	/// Routes a pickup by type to the secondary slot, the clones, the shield, the magnet or, for
	/// every unlisted type, SetPrimaryWeapon. fEffectTime is passed on unchanged, including zero.
	/// </summary>
	public void ActivateWeapon(cWeaponManager.eWeapons weapon, float fEffectTime)
	{
		cWeaponInfo weaponInfo = cMasterManager.GetInstance().m_WeaponManager.GetWeaponInfo(weapon);
		
		switch(weapon)
		{
		case cWeaponManager.eWeapons.SINGLE_MISSILE:
		case cWeaponManager.eWeapons.HOMING_MISSILE:
		case cWeaponManager.eWeapons.PINBALL_ROCKET:
		case cWeaponManager.eWeapons.FREEZE_RAY:
		case cWeaponManager.eWeapons.LIGHTNING_BOLT:
			{
				// The call goes through the controller that Awake registered with the character
				// manager.
				cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.
				SetSecondaryWeapon(weapon,
				                   weaponInfo.m_PlayerProjectileType,
				                   fEffectTime);
			}
			break;

		case cWeaponManager.eWeapons.SPIT_CLONES:
		case cWeaponManager.eWeapons.MISSILE_CLONES:
		case cWeaponManager.eWeapons.LIGHTNING_CLONES:
			{
				cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.
				ActivateClones(weapon,
				               weaponInfo.m_PlayerProjectileType,
				               fEffectTime);
			}
			break;

		case cWeaponManager.eWeapons.BUBBLEGUM_SHIELD:
			{
				if(m_BubblegumShield != null)
				{
					m_BubblegumShield.BlowBubble(fEffectTime);
				}
			}
			break;

		case cWeaponManager.eWeapons.COIN_MAGNET:
			{
				if(m_CoinMagnet != null)
				{
					m_CoinMagnet.Engage(fEffectTime);
				}
			}
			break;

		default:
			{
				cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.
				SetPrimaryWeapon(weapon,
				                 weaponInfo.m_PlayerProjectileType,
				                 fEffectTime);
			}
			break;
		}
	}

	/// <summary>
	/// Raises the primary weapon one step, whatever type was picked up: below SUPER_SPIT the type
	/// moves to the next enum value, and at SUPER_SPIT it stays. The projectile comes from the new
	/// type's weapon info rather than from projectileType.
	/// </summary>
	public void SetPrimaryWeapon(cWeaponManager.eWeapons weaponType, cWeaponManager.eProjectiles projectileType, float fActiveTime)
	{		
		cWeaponManager.eWeapons wpnType = m_WeaponScript.GetWeaponType();
		wpnType = (int)wpnType < (int)cWeaponManager.eWeapons.SUPER_SPIT ? wpnType + 1 : wpnType;
		m_WeaponScript.SetType(wpnType);

		cWeaponInfo weaponInfo = cMasterManager.GetInstance().m_WeaponManager.GetWeaponInfo(wpnType);
		m_WeaponScript.SetProjectile(weaponInfo.m_PlayerProjectileType);
	}

	/// <summary>
	/// Clears the indicator, stops the other secondary component and configures the matching one.
	/// If the primary is already firing, the new secondary starts at once so held fire carries
	/// over. Types not listed leave the active secondary as it was.
	/// </summary>
	public void SetSecondaryWeapon(cWeaponManager.eWeapons weaponType, cWeaponManager.eProjectiles projectileType, float fActiveTime)
	{
		StopWeaponIndicator();

		switch(weaponType)
		{
		case cWeaponManager.eWeapons.SINGLE_MISSILE:
		case cWeaponManager.eWeapons.HOMING_MISSILE:
		case cWeaponManager.eWeapons.PINBALL_ROCKET:
		case cWeaponManager.eWeapons.FREEZE_RAY:
			{
				m_SecondaryLightningWeapon.CeaseFire();

				m_SecondaryProjectileWeapon.SetType(weaponType, fActiveTime);
				m_SecondaryProjectileWeapon.SetProjectile(projectileType);

				m_SecondaryActiveWeapon = m_SecondaryProjectileWeapon;
			}
			break;

		case cWeaponManager.eWeapons.LIGHTNING_BOLT:
			{
				m_SecondaryProjectileWeapon.CeaseFire();
				m_SecondaryLightningWeapon.SetType(weaponType, fActiveTime);

				m_SecondaryActiveWeapon = m_SecondaryLightningWeapon;
			}
			break;
		}

		if(m_SecondaryActiveWeapon != null)
		{
			if(m_WeaponScript.IsFiring())
			{
				m_SecondaryActiveWeapon.Fire();
			}
		}
	}
	
	/// <summary>
	/// Stops movement, turns the target yaw back to 0, kills the model and stops all firing. It
	/// stores clone and magnet time before removing them, so Restart with bContinue can hand them
	/// back.
	/// </summary>
	public void Kill()
	{
		m_bMoving = false;

		m_fRequiredAngle = 0f;

		m_CharacterScript.Kill();
		m_CelebrateScript.ResetCelebration();
		StopShooting();

		//Store clone weapons for a continue
		m_CurrentCloneWeapon = m_Clones[0].m_WeaponType;
		// Less than a second left is dropped to zero; for example, 0.6 s becomes 0 and Restart
		// then skips the clones.
		m_CurrentCloneWeaponTime = m_Clones[0].m_ActiveTimer;
		if(m_CurrentCloneWeaponTime < 1f)
			m_CurrentCloneWeaponTime = 0f;

		DeactivateClones(false);

		//Store magnet weapon for a continue
		if(m_CoinMagnet != null && m_CoinMagnet.gameObject.activeInHierarchy)
		{
			//Coin Magnet can continue
			m_CurrentMagnetTime = m_CoinMagnet.m_EffectTime;
			// Same one-second rule as for clones; Expire then removes the magnet.
			if(m_CurrentMagnetTime < 1f)
				m_CurrentMagnetTime = 0f;

			m_CoinMagnet.Expire();
		}
		else
		{
			m_CurrentMagnetTime = 0f;
		}

		if(m_BubblegumShield != null && m_BubblegumShield.gameObject.activeInHierarchy)
		{
			m_BubblegumShield.BurstBubble();
		}

		cMasterManager.GetInstance().m_AchievementManager.LLamaDied();
	}

	/// <summary>
	/// Resets the controller for a new run, or with bContinue resumes after a death. A fresh run
	/// re-equips the current character, plays the intro, clears saved power-ups and grants the
	/// starter weapon. A continue keeps the model, grants m_ContinueInvincibleTime of invincibility
	/// and gives back the saved clone and magnet time.
	/// </summary>
	public void Restart(bool bContinue = false, bool bUseInitialPositioning = true)
	{
		if(bContinue == false)
		{
			// Must come before the cached scripts below are used, because it may swap in a
			// different model.
			SetCharacter(cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacter());
		}

		if(m_BombStatusIndicator)
		{
			m_BombStatusIndicator.Reset();
		}
		
		StopWeaponIndicator();

		SetBombStatus(eBombStatus.CHARGED);

		m_bMoving = false;
		transform.localPosition = Vector3.zero;
		m_TouchPosition = Vector2.zero;
		m_InputPosition = Vector3.zero;

		m_CharacterScript.Restart();
		
		m_Character.SetActive(true);
		m_Character.transform.position = Vector3.zero;
		m_CelebrateScript.ResetCelebration();

		// With bUseInitialPositioning the holder snaps to the configured rotation and scale;
		// otherwise it snaps to 180 degrees and unit scale at the origin.
		if(bUseInitialPositioning)
		{
			m_CharacterHolder.transform.localEulerAngles = new Vector3(0f,m_InitialRotation,0f);
			m_CharacterHolder.transform.localScale = new Vector3(m_InitialScale, m_InitialScale, m_InitialScale);
		}
		else
		{
			m_CharacterHolder.transform.localEulerAngles = new Vector3(0f,180,0f);
			m_CharacterHolder.transform.localScale = Vector3.one;
			m_CharacterHolder.transform.localPosition = Vector3.zero;
		}
		
		m_fFidgetTime = Random.Range(m_FidgetTime.x, m_FidgetTime.y);

		m_ImpactTimer = 0f;
		m_CumulativeImpactTimer = 0f;

		m_CurrentMagnetRadius = m_DefaultMagnetRadius;
		m_CurrentMagnetStrength = m_DefaultMagnetStrength;

		m_ExtraMagnetRadius = 0f;
		m_ExtraMagnetStrength = 0f;

		m_fSpawnCoinTimer = 0f;
		m_SpawnCoins = 0;

		if(bContinue)
		{
			// On a continue the holder eases to face 0 at unit scale.
			m_fRequiredAngle = 0f;
			m_fRequiredScale = 1f;
			m_DeathScript.SetInvincible(true);
			m_fInvincibleTimer = m_ContinueInvincibleTime;
		}
		else
		{
			if(bUseInitialPositioning)
			{
				m_fRequiredAngle = m_InitialRotation;
				m_fRequiredScale = m_InitialScale;
			}
			else
			{
				m_fRequiredAngle = 180f;
				m_fRequiredScale = 1f;
			}
			
			m_fInvincibleTimer = 0f;

			m_CharacterScript.TriggerAnim(m_IntroTrigger);

			// Clearing these keeps a fresh run from getting back a previous run's clone or magnet
			// time.
			m_CurrentCloneWeaponTime = 0f;
			m_CurrentMagnetTime = 0f;
		}
		
		m_Bomb = null;
		
		if(bContinue)
		{
			//Reactivate clones
			if(m_CurrentCloneWeaponTime > 0f)
			{
				cWeaponInfo weaponInfo =
				cMasterManager.GetInstance().m_WeaponManager.GetWeaponInfo(m_CurrentCloneWeapon);
				
				ActivateClones(m_CurrentCloneWeapon,
				               weaponInfo.m_PlayerProjectileType,
				               m_CurrentCloneWeaponTime);
			}

			if(m_CurrentMagnetTime > 0f)
			{
				ActivateWeapon(cWeaponManager.eWeapons.COIN_MAGNET, m_CurrentMagnetTime);
			}
		}
		else
		{
			DeactivateClones(false);

			if(m_SecondaryProjectileWeapon != null)
				m_SecondaryProjectileWeapon.ExpirePowerUp(true);

			if(m_SecondaryLightningWeapon != null)
				m_SecondaryLightningWeapon.ExpirePowerUp(true);

			if(m_BubblegumShield != null && m_BubblegumShield.gameObject.activeInHierarchy)
			{
				m_BubblegumShield.BurstBubble();
			}
			else
			{
				// With no bubble to burst, the loop sound is stopped directly; the magnet branch
				// below does the same.
				cAudioManager.GetInstance().StopSound(cAudioManager.eSound.BUBBLESHIELD_LOOP, false);
			}

			if(m_CoinMagnet != null && m_CoinMagnet.gameObject.activeInHierarchy)
			{
				m_CoinMagnet.Expire();
			}
			else
			{
				cAudioManager.GetInstance().StopSound(cAudioManager.eSound.MAGNET_LOOP, true);
			}

			m_WeaponScript.Restart();

			// Starters above SUPER_SPIT are pickup weapons, granted with zero time. For lower
			// starters, each ActivateWeapon call falls to the default branch and SetPrimaryWeapon,
			// which raises the primary one step. The loop therefore runs once per step from
			// SINGLE_SPIT to the starter: a starter two steps above SINGLE_SPIT takes two calls.
			cWeaponManager.eWeapons startingWeapon = cMasterManager.GetInstance().m_WeaponManager.GetStarterWeapon();
			if ((int)startingWeapon > (int)cWeaponManager.eWeapons.SUPER_SPIT)
			{
				ActivateWeapon(startingWeapon, 0f);
			}
			else
			{
				for(cWeaponManager.eWeapons evolutionLevel = cWeaponManager.eWeapons.SINGLE_SPIT; 
				    evolutionLevel < startingWeapon; 
						evolutionLevel = (cWeaponManager.eWeapons)((int)evolutionLevel + 1))
				{
					ActivateWeapon(startingWeapon, 0f);
				}
			}

			// Recorded so that OnGameStart can report it to the achievement manager.
			m_StartedWithWeapon = startingWeapon;
		}
	}

	/// <summary>
	/// Starts play: turns the holder to face 0 at unit scale, switches to the idle animation,
	/// enables trails and reports the starting weapon as used.
	/// </summary>
	public void OnGameStart()
	{
		m_fRequiredAngle = 0f;
		m_fRequiredScale = 1f;

		m_CharacterScript.TriggerAnim(m_IdleTrigger);
		m_CharacterScript.ActivateTrails(true);

		cMasterManager.GetInstance().m_AchievementManager.UsedAWeapon(m_StartedWithWeapon);
	}

	public BoxCollider GetCollider()
	{
		return m_BoxCollider;
	}

	public GameObject GetCharacter()
	{
		return m_Character;
	}

	public cCharacter GetCharacterScript()
	{
		return m_CharacterScript;
	}

	public cWeapon GetWeaponScript()
	{
		return m_WeaponScript;
	}

	/// <summary>
	/// The pause button shows only in slowed play (time scale below 1) during PLAYING, and never
	/// during the gameplay-basics tutorial.
	/// </summary>
	public bool ShouldShowPauseButton()
	{
		if(cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
			return false;

		cGameManager gameManager = cMasterManager.GetInstance().m_GameManager;
		return gameManager.GetTimeScale() < 1f && gameManager.GetState() == cGameManager.eState.PLAYING;
	}

	/// <summary>
	/// The bomb button needs no bomb in flight, a charged status, the tutorial at or past its bomb
	/// stage, slowed time with no touch held, and PLAYING.
	/// </summary>
	public bool ShouldShowBombButton()
	{
		if(m_Bomb != null)
			return false;

		if(m_BombStatus == eBombStatus.COOLDOWN)
			return false;

		if(cMasterManager.GetInstance().m_TutorialManager.GetCurrentGamePlayBasicsState() < cTutorialManager.eGamePlayBasicsState.STATE_BOMB_BEGIN)
			return false;

		cGameManager gameManager = cMasterManager.GetInstance().m_GameManager;
		return gameManager.GetTimeScale() < 1f && !gameManager.IsTouching() && gameManager.GetState() == cGameManager.eState.PLAYING;
	}

	/// <summary>
	/// Same test as ShouldShowBombButton without the cooldown check, so slow-motion play is
	/// reported even while the bomb recharges.
	/// </summary>
	public bool IsInSlomoGamePlay()
	{
		if(m_Bomb != null)
			return false;

		if(cMasterManager.GetInstance().m_TutorialManager.GetCurrentGamePlayBasicsState() < cTutorialManager.eGamePlayBasicsState.STATE_BOMB_BEGIN)
			return false;

		cGameManager gameManager = cMasterManager.GetInstance().m_GameManager;
		return gameManager.GetTimeScale() < 1f && !gameManager.IsTouching() && gameManager.GetState() == cGameManager.eState.PLAYING;
	}

	/// <summary>
	/// Fires only if the button is showing and reports ready. The returned projectile becomes
	/// m_Bomb and grants invincibility until Update sees it end. The cooldown starts even when no
	/// projectile came back.
	/// </summary>
	public void FireBomb()
	{
		if(ShouldShowBombButton() && IsBombCharged())
		{
			m_Bomb =
				m_WeaponScript.FireSpecial(cWeaponManager.eProjectiles.BOMB);

			if (m_Bomb != null)
			{
				m_DeathScript.SetInvincible(true);

				cBossBattle curBattle = cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle();
				if(curBattle != null)
				{
					curBattle.OnBombFire();
				}
			}

			if(m_BombStatusIndicator)
			{
				m_BombStatusIndicator.Reset();
			}
			
			SetBombStatus(eBombStatus.COOLDOWN);

			cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.LLAMABOMB_FIRED, 1);

			// When time is fully stopped, firing the bomb releases it through
			// TutorialPauseTime(false).
			if(cMasterManager.GetInstance().m_GameManager.GetTimeScale() == 0f)
			{
				cMasterManager.GetInstance().m_GameManager.TutorialPauseTime(false);
			}
		}
	}

	/// <summary>
	/// Without a bomb button the bomb never counts as charged; otherwise readiness comes from the
	/// button.
	/// </summary>
	public bool IsBombCharged()
	{
		if(m_BombButton == null)
			return false;

		return m_BombButton.IsBombReady();
	}

	public float GetRequiredAngle()
	{
		return m_fRequiredAngle;
	}

	public void SetRequiredAngle(float fAngle)
	{
		m_fRequiredAngle = fAngle;
	}

	/// <summary>
	/// Required by IWeaponListener; nothing happens per shot.
	/// </summary>
	public void OnWeaponFire(cProjectile projectile)
	{
	}

	/// <summary>
	/// When the active secondary expires and the starter is a weapon above SUPER_SPIT, the starter
	/// is granted again with zero time and reported as used. The indicator stops on any expiry.
	/// </summary>
	public void OnWeaponExpire(cWeapon weapon)
	{
		if(weapon == m_SecondaryActiveWeapon)
		{
			cWeaponManager.eWeapons starterWeapon = cMasterManager.GetInstance().m_WeaponManager.GetStarterWeapon();
			if((int)starterWeapon > (int)cWeaponManager.eWeapons.SUPER_SPIT)
			{
				ActivateWeapon(starterWeapon, 0f);
                cMasterManager.GetInstance().m_AchievementManager.UsedAWeapon(starterWeapon);
			}
		}

		StopWeaponIndicator();
	}

	/// <summary>
	/// Starts the weapon indicator flashing.
	/// </summary>
	public void OnWeaponIndicatorTime()
	{
		m_WeaponIndicator.StartFlashing();
	}

	public void StopWeaponIndicator()
	{
		if(m_WeaponIndicator)
		{
			m_WeaponIndicator.StopIndicator();
		}
	}

	public bool AmIShielded()
	{
		return m_BubblegumShield != null && m_BubblegumShield.IsEffective();
	}

	/// <summary>
	/// Raises the spit impact pitch for rapid hits. Each hit within m_LengthBeforeReset of the last
	/// adds the elapsed time to a total capped at m_TotalLengthToTopPitch. With defaults 1, 5 and
	/// 2, a second hit 0.3 s after the first adds 1 - 0.7 = 0.3, giving pitch 1 + 0.3/5*2 = 1.12;
	/// the cap limits pitch to 3.
	/// </summary>
	public void EnemyImpact()
	{
		if(m_ImpactTimer != 0f)
		{
			m_CumulativeImpactTimer += (m_LengthBeforeReset - m_ImpactTimer);
		}
		m_CumulativeImpactTimer = Mathf.Min(m_CumulativeImpactTimer, m_TotalLengthToTopPitch);

		m_ImpactTimer = m_LengthBeforeReset;
	
		float pitch = 1.0f + (m_CumulativeImpactTimer / m_TotalLengthToTopPitch * m_AdditionalPitch);
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SPIT_IMPACT, -1f, true, -1, pitch);
	}

	public eBombStatus GetBombStatus()
	{
		return m_BombStatus;
	}

	/// <summary>
	/// Entering COOLDOWN loads the tweakable cooldown time and plays the fill animation; entering
	/// CHARGED plays the full animation.
	/// </summary>
	public void SetBombStatus(eBombStatus status)
	{
		m_BombStatus = status;

		switch(status)
		{
		case eBombStatus.COOLDOWN:
				m_fBombCooldownTimer = cMasterManager.GetInstance().m_TweakablesManager.m_LlamaBombCoolDownTime;
				if(m_BombStatusIndicator)
				{
					m_BombStatusIndicator.PlayFillAnim();
				}
			break;

		case eBombStatus.CHARGED:
				if(m_BombStatusIndicator)
				{
					m_BombStatusIndicator.PlayFullAnim();
				}
			break;
		}
	}

	/// <summary>
	/// Update calls this only during PLAYING; it counts the cooldown down and switches to CHARGED
	/// when the timer runs out. CHARGED needs no work.
	/// </summary>
	public void UpdateBombStatus()
	{
		switch(m_BombStatus)
		{
		case eBombStatus.COOLDOWN:
		{
			if(m_fBombCooldownTimer > 0.0f)
			{
				m_fBombCooldownTimer -= Time.deltaTime;
				if(m_fBombCooldownTimer <= 0.0f)
				{
					m_fBombCooldownTimer = 0.0f;
					SetBombStatus(eBombStatus.CHARGED);
				}
			}
		}
			break;
			
		case eBombStatus.CHARGED:
			{
			}
			break;
		}
	}

	/// <summary>
	/// After enough runs this session, Random.Range(0, 100) returns 0 to 99. A chance of 25
	/// therefore picks the spit fidget for 25 of the 100 values; 0 never picks it and 100 always
	/// does.
	/// </summary>
	public void TriggerFidget()
	{
		if(m_CharacterScript)
		{
			bool bDoSpitFidget = false;
			if(cMasterManager.GetInstance().m_GameManager.m_iNumberOfRunsThisSession >= m_FidgetSpitRuns)
			{
				int randomNum = Random.Range(0, 100);
				if(randomNum < m_FidgetSpitChance)
				{
					bDoSpitFidget = true;
				}
			}

			if(bDoSpitFidget)
			{
				m_CharacterScript.TriggerAnim(m_SpitFidgetTrigger);
			}
			else
			{
				m_CharacterScript.TriggerAnim(m_FidgetTrigger);
			}
		}
	}

	public void TriggerResultsAnim()
	{
		if(m_CharacterScript)
		{
			m_CharacterScript.TriggerAnim(m_ResultsTrigger);
		}
	}

	public void TriggerCelebrateAnim()
	{
		if(m_CelebrateScript != null)
		{
			m_CelebrateScript.StartCelebration();
		}
	}

	/// <summary>
	/// Reports false when no celebration script is cached.
	/// </summary>
	public bool IsCelebrating()
	{
		if(m_CelebrateScript != null)
		{
			return m_CelebrateScript.IsCelebrating();
		}

		return false;
	}

	/// <summary>
	/// Spawns the first coin now and queues the rest for Update; a new call replaces any queue
	/// still pending. An Amount below 1 spawns nothing and returns null.
	/// </summary>
	public cCurrencyObject SpawnCoins(int Amount)
	{
		if(Amount >= 1)
		{
			cCurrencyObject NewCoin = SpawnCoin();
			if(Amount >= 2)
			{
				m_SpawnCoins = Amount-1;
				m_fSpawnCoinTimer = m_CoinSpawnDelay;
			}

			return NewCoin;
		}

		return null;
	}

	/// <summary>
	/// Spends one unit of the player's currency per coin. Nothing spawns when the balance is not
	/// positive. The unit is taken only when the currency manager supplied an object, which spawns
	/// at the controller's position.
	/// </summary>
	public cCurrencyObject SpawnCoin()
	{
		if(cSaveDataComponent_Player.GetInstance().GetCurrency(false) >0)
		{
			cCurrencyObject CoinObject = cMasterManager.GetInstance().m_CurrencyManager.GetCurrencyObject(cCurrencyManager.eCurrencies.COIN);
			if(CoinObject != null)
			{
				CoinObject.Spawn(this.transform.position, true);

				cSaveDataComponent_Player.GetInstance().AddCurrency(-1, false);
			}

			return CoinObject;
		}

		return null;
	}
}
