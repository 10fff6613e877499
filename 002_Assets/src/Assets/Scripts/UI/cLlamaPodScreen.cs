/*
 * Runs the screen that opens a llama pod and hands out its prize, either coins or a weapon. Each
 * enable resets the screen to INTRO, where the prize is picked (always coins while the llama pod
 * tutorial is active). Update then steps a small state machine that waits for the reward animator
 * to finish its open clip, grants and saves the prize, and for coins runs a timed spray of visual
 * coins while the counter text counts up. Other code calls CoinCollected once per landed coin.
 * OnPageClosed hands the borrowed weapon model back to the weapon manager.
 */
using UnityEngine;
using TMPro;

public class cLlamaPodScreen : cScreenInitialiser
{
	private const int MAX_SPAFF_COINS = 20;

	/// <summary>
	/// Only SetState writes this, and it assigns it after running the entry actions, so entry code
	/// still sees the previous state.
	/// </summary>
	private cLlamaPodScreen.eState m_State;
	/// <summary>
	/// Set by CheckForTap while a touch is down inside the tap box and cleared on each enable, so a
	/// release only counts as a tap if the press also started inside the box.
	/// </summary>
	private bool m_PressedOnBox = false;

	public GameObject m_BackButton;
	public GameObject m_FreeGiftButton;
	public GameObject m_PlayButton;
	public GameObject m_LlamaPod;
	public GameObject m_LlamaPodHolder;
	public GameObject m_PrizeHolder;
	public GameObject m_CoinAward;
	private GameObject m_WeaponAward;
	public Transform m_CoinSpawnTransform;

	public TextMeshProUGUI m_PrizeText;
	public TextMeshProUGUI m_CoinRewardText;

	private Animator m_RewardAnimator;
	private Animator m_LlamaPodAnimator;

	private cLlamaPodScreen.eLlamaPodGift m_LlamaPodGift;

	private enum eLlamaPodGift
	{
		LPGIFT_COINS = 0,
		LPGIFT_WEAPON,

		LPGIFT_COUNT,
	}

	private enum eState
	{
		INTRO = 0,
		WAIT_FOR_OPEN,
		OPENING_GIFT,
		COIN_SPAFF,
		COMPLETE,
	}

	public float m_MinDuration;
	public float m_MaxDuration;

	private int m_CoinsToSpaff;
	private int m_CoinsBeingSpaffed;
	private float m_SecondsPerCoin;
	private float m_CoinSpawnTimer;
	private float m_CoinCounter;
	private int m_CoinsDisplayedOnCounter;
	private float m_TotalSpaffTime;
	private float m_CoinCounterTimer;

	/// <summary>
	/// Coins each spawned visual coin stands for; copied into m_ActualCoinsPerCoin when the coin
	/// spray starts, and CoinCollected credits that copy.
	/// </summary>
	public int m_CoinsPerVisualCoin = 5;
	private int m_ActualCoinsPerCoin = 5;
	private int m_nCoinAward;
	private int m_nWeaponAward;

	/// <summary>
	/// Replaces the gift manager's coin reward while the llama pod tutorial is active.
	/// </summary>
	public int m_LLamaPodTutorialCoins = 150;

	/// <summary>
	/// Registers with the free gift manager so that it can reach this screen.
	/// </summary>
	private void Awake()
	{
		cMasterManager.GetInstance().m_FreeGiftManager.m_LlamaPodScreen = this;
	}

	/// <summary>
	/// The animators are looked up on the first initialised enable and cached; every later enable
	/// reuses them and picks a new prize through SetState(INTRO).
	/// </summary>
	public override void OnEnable()
	{
		if(m_bInitialised)
		{
			m_PressedOnBox = false;

			if(m_RewardAnimator == null)
			{
				m_RewardAnimator = m_LlamaPodHolder.GetComponent<Animator>();
			}
			if (m_LlamaPodAnimator == null)
			{
				m_LlamaPodAnimator = m_LlamaPod.GetComponent<Animator>();
			}

			SetState(eState.INTRO);

			m_BackButton.SetActive(false);
		}
		base.OnEnable();
	}

	/// <summary>
	/// The weapon model is an instance owned by the weapon manager's purchasable list, so it is
	/// parented back there and hidden rather than destroyed; clearing the field makes a second call
	/// do nothing.
	/// </summary>
	public void OnPageClosed()
	{
		if (m_WeaponAward != null)
		{
			m_WeaponAward.transform.SetParent(cMasterManager.GetInstance().m_WeaponManager.transform);
			m_WeaponAward.SetActive(false);
			m_WeaponAward = null;
		}
	}

	/// <summary>
	/// Full-path hashes of the reward animator's two open clips (weapon and coins); OPENING_GIFT
	/// only grants the prize once one of them is the current state.
	/// </summary>
	static int ms_OpenStateA = Animator.StringToHash("Base Layer.LlamaPodHolder_OpenPod");
	static int ms_OpenStateB = Animator.StringToHash("Base Layer.LlamaPodHolder_OpenPod_coins");

	private void Update()
	{
		switch (m_State)
		{
			case eState.INTRO:
				SetState(eState.WAIT_FOR_OPEN);
				break;

			case eState.WAIT_FOR_OPEN:
				SetState(eState.OPENING_GIFT);
				break;

			case eState.OPENING_GIFT:
				// Kept at "0" on every frame of the wait so the counter starts from zero when the
				// coin spray begins.
				m_CoinRewardText.text = "0";

				AnimatorStateInfo stateInfo = m_RewardAnimator.GetCurrentAnimatorStateInfo(0);

				if (stateInfo.nameHash == ms_OpenStateA || stateInfo.nameHash == ms_OpenStateB)
				{
					// The clip has played through once and no transition is under way. The state
					// changes right after the grant, so this block runs once per opening.
					if(stateInfo.normalizedTime >= 1.0f && !m_RewardAnimator.IsInTransition(0))
					{
						switch (m_LlamaPodGift)
						{
							case eLlamaPodGift.LPGIFT_COINS:
								cMasterManager.GetInstance().m_FreeGiftManager.AwardFreeGiftCoins ( m_nCoinAward, true );
								// Deferred currency is set to the whole award here;
								// UpdateCoinSpaff sets it back to 0 when the coin spray ends, and
								// CoinCollected adds to it in between.
								cSaveDataComponent_Player.GetInstance().SetDeferredCurrency(m_nCoinAward);

								if(cMasterManager.GetInstance().m_TutorialManager.GetCurrentLlamaPodState() == cTutorialManager.eLlamaPodState.STATE_LLAMAPOD_END)
								{
									cMasterManager.GetInstance().m_TutorialManager.SetLlamaPodState(cTutorialManager.eLlamaPodState.STATE_NONE);
								}

								break;
							case eLlamaPodGift.LPGIFT_WEAPON:
								cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.WEAPON_AWARDED );
								cSaveDataComponent_Player.GetInstance().GetSaveData().AddFreeWeapon(m_nWeaponAward, 1);

								cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_WEAPON_TO_SEE, true );
							break;
						}

						// Pod progress is reset and the game saved for both prize types, before
						// any coin animation plays.
						cSaveDataComponent_Player.GetInstance().GetSaveData().ResetLlamaPodProgress();
						ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();

						if(m_LlamaPodGift == eLlamaPodGift.LPGIFT_COINS)
						{
							SetState(eState.COIN_SPAFF);
						}
						else
						{
							SetState(eState.COMPLETE);
						}
					}
				}
				break;

			case eState.COIN_SPAFF:
				if(!UpdateCoinSpaff())
				{
					SetState(eState.COMPLETE);
				}
				break;

			case eState.COMPLETE:
				break;
		}
	}

	private void SetState(eState newState)
	{
		switch (newState)
		{
			case eState.INTRO:

				// The tutorial forces coins. Otherwise a uniform roll at or below the weapon
				// probability gives a weapon, so a probability of 0.2 yields a weapon on about one
				// opening in five.
				if(cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive (cTutorialManager.eTutorialIndex.TUTORIAL_LLAMAPOD))
				{
					m_LlamaPodGift = eLlamaPodGift.LPGIFT_COINS;
				}
				else if (Random.Range ( 0.0f, 1.0f ) <= cMasterManager.GetInstance().m_FreeGiftManager.m_WeaponGiftProbability )
				{
					m_LlamaPodGift = eLlamaPodGift.LPGIFT_WEAPON;
				}
				else
				{
					m_LlamaPodGift = eLlamaPodGift.LPGIFT_COINS;
				}

				m_CoinAward.SetActive (m_LlamaPodGift == eLlamaPodGift.LPGIFT_COINS);

				m_FreeGiftButton.SetActive(false);
				m_PlayButton.SetActive(false);

				switch (m_LlamaPodGift)
				{
					case eLlamaPodGift.LPGIFT_COINS:

						cMasterManager.GetInstance().m_FreeGiftManager.GetGiftReward(out m_nCoinAward);

						if(cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive (cTutorialManager.eTutorialIndex.TUTORIAL_LLAMAPOD))
						{
					  		m_nCoinAward = m_LLamaPodTutorialCoins;
						}

						m_PrizeText.text = " ";
					break;

					case eLlamaPodGift.LPGIFT_WEAPON:

						cWeaponManager weaponManager = cMasterManager.GetInstance().m_WeaponManager;
						cWeaponManager.eWeapons starterWeapon = weaponManager.GetStarterWeapon();

						// The integer Random.Range excludes its maximum, so the index runs from 1
						// to Length-1 and entry 0 of the purchasable list is never awarded.
						m_nWeaponAward = Random.Range(1, weaponManager.m_PurchasableWeapons.Length);
						m_WeaponAward = weaponManager.m_PurchasableWeapons[m_nWeaponAward].m_WeaponInstance;
						// Parented without keeping world position, then the local transform is
						// reset so the model sits at the prize holder's origin at unit scale.
						m_WeaponAward.transform.SetParent(m_PrizeHolder.transform, false);
						m_WeaponAward.transform.localPosition = Vector3.zero;
						m_WeaponAward.transform.localEulerAngles = Vector3.zero;
						m_WeaponAward.transform.localScale = Vector3.one;
						m_WeaponAward.SetActive(true);

						m_PrizeText.text = weaponManager.GetWeaponName (weaponManager.m_PurchasableWeapons[m_nWeaponAward].m_WeaponType);
						break;
				}

				break;

			case eState.WAIT_FOR_OPEN:

				break;

			case eState.OPENING_GIFT:

				m_BackButton.SetActive(false);
				cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.LLAMA_POD_OPENING);

				switch (m_LlamaPodGift)
				{
					case eLlamaPodGift.LPGIFT_COINS:
						// Both prize types fire the same pod trigger; only the reward animator's
						// trigger differs, and it leads into one of the two hashed open states.
						m_LlamaPodAnimator.SetTrigger("open_llama_pod");
						m_RewardAnimator.SetTrigger("open_llama_pod_coins");
						break;
					
					case eLlamaPodGift.LPGIFT_WEAPON:
						m_LlamaPodAnimator.SetTrigger("open_llama_pod");
						m_RewardAnimator.SetTrigger("open_llama_pod");
						break;
				}

				m_FreeGiftButton.SetActive(false);

				break;

			case eState.COIN_SPAFF:

				// Maps an award of 10 to 250 linearly onto 0 to 1, with no clamping. With min 1 s
				// and max 3 s, an award of 130 gives 0.5 and a 2 s spray.
				float awardFraction = (m_nCoinAward - 10) / (250.0f - 10.0f);

				float duration = m_MinDuration + (awardFraction * (m_MaxDuration - m_MinDuration));


				m_ActualCoinsPerCoin = m_CoinsPerVisualCoin;
				// At least one coin is spawned. An award of 130 at 5 per coin gives 26 coins; over
				// 2 s that is one coin every 0.0769 s, and m_TotalSpaffTime comes back to about 2
				// s.
				m_CoinsToSpaff = Mathf.Max(1, m_nCoinAward / m_ActualCoinsPerCoin);
				m_SecondsPerCoin = duration / (float)m_CoinsToSpaff;
				m_TotalSpaffTime = m_SecondsPerCoin * m_CoinsToSpaff;
				m_CoinSpawnTimer = 0;
				m_CoinCounterTimer = 0;
				m_CoinsDisplayedOnCounter = 0;
				m_CoinRewardText.text = "0";
				break;

			case eState.COMPLETE:

				m_PlayButton.SetActive(true);
				m_BackButton.SetActive(true);

				break;
		}
		m_State = newState;
	}

	public void ButtonWasPressed(cButton.eButton button)
	{
		if (button == cButton.eButton.LLAMA_POD_COLLECT)
		{
			if (m_State == eState.WAIT_FOR_OPEN)
			{
				SetState(eState.OPENING_GIFT);
			}
		}
	}

	private bool UpdateCoinSpaff()
	{
		// The counter text is driven by elapsed time alone: InverseLerp clamps to 0..1, so the
		// text reaches the full award at m_TotalSpaffTime whether or not the coins have landed.
		m_CoinCounterTimer += Time.deltaTime;
		float f = Mathf.InverseLerp(0, m_TotalSpaffTime, m_CoinCounterTimer);
		m_CoinCounter = Mathf.Lerp(0, m_nCoinAward, f);

		if (Mathf.RoundToInt(m_CoinCounter) != m_CoinsDisplayedOnCounter)
		{
			m_CoinsDisplayedOnCounter = Mathf.RoundToInt(m_CoinCounter);
			m_CoinRewardText.text = m_CoinsDisplayedOnCounter.ToString();
		}

		if (m_CoinsToSpaff > 0)
		{
			m_CoinSpawnTimer += Time.deltaTime;

			bool playedSound = false;
			// The loop catches up when one frame spans several spawn intervals. The leftover timer
			// is passed to each spawned coin, and the start sound plays at most once per frame.
			while (m_CoinsToSpaff > 0 && m_CoinSpawnTimer > m_SecondsPerCoin)
			{
				m_CoinSpawnTimer -= m_SecondsPerCoin;
				m_CoinsToSpaff -= 1;
				m_CoinsBeingSpaffed += 1;

				cMasterManager.GetInstance().m_GameManager.Activate3DUIObject ( cUI_3D_Object.eType.LLAMA_POD_COIN, m_CoinSpawnTimer );

				if(!playedSound)
				{
					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.COIN_TICKING_UP_START, 0.0f, false);
					playedSound = true;
				}
			}
			return true;
		}
		else if ((m_CoinCounterTimer < (m_TotalSpaffTime+1)) && (m_CoinsBeingSpaffed > 0 || m_CoinsDisplayedOnCounter != m_nCoinAward))
		{
			return true;
		}
		else
		{
			// On reaching here through the one-second limit, the outstanding coin count and the
			// shown value are logged.
			if (m_CoinsBeingSpaffed > 0 || m_CoinsDisplayedOnCounter != m_nCoinAward)
			{
				Debug.Log("CBS:"+m_CoinsBeingSpaffed.ToString() + " CDOC:" + m_CoinsDisplayedOnCounter.ToString());
			}

			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.COIN_TICKING_UP_END);
			cSaveDataComponent_Player.GetInstance().SetDeferredCurrency(0);
			return false;
		}
	}

	/// <summary>
	/// Lowers the in-flight count that the end check in UpdateCoinSpaff waits on, and credits the
	/// per-coin amount that was fixed when the spray started.
	/// </summary>
	public void CoinCollected()
	{
		m_CoinsBeingSpaffed -= 1;
		cMasterManager.GetInstance().m_PlayerSave.AddDeferredCurrency(m_ActualCoinsPerCoin);
	}

	/// <summary>
	/// Tests the first touch against a box centred on the UI camera: half-width 0.75 × orthographic
	/// size × aspect, height ±half the orthographic size. A tap is a press that starts inside the
	/// box and ends inside it; with no touches it returns false.
	/// </summary>
	private bool CheckForTap()
	{
		Camera uiCam = cMasterManager.GetInstance().m_UIManager.m_UICamera;
		float camSize = uiCam.orthographicSize;
		float boxSize = camSize * uiCam.aspect * 0.75f;
		float upperHeight = camSize*0.5f;
		float lowerHeight = -camSize*0.5f;

		if (Input.touchCount == 0)
		{
			return false;
		}
		Ray ray;
		Touch touch = Input.GetTouch(0);
		TouchPhase tp = touch.phase;

		if (tp == TouchPhase.Began || tp == TouchPhase.Moved || tp == TouchPhase.Stationary)
		{
			ray = uiCam.ScreenPointToRay(touch.position);
			// Taking away the camera position makes the box bounds relative to the camera centre.
			ray.origin -= uiCam.transform.position;
			m_PressedOnBox = Mathf.Abs(ray.origin.x) < boxSize && ray.origin.y < upperHeight && ray.origin.y > lowerHeight;
		}
		else if (tp == TouchPhase.Ended || tp == TouchPhase.Canceled)
		{
			if (m_PressedOnBox)
			{
				ray = uiCam.ScreenPointToRay(touch.position);
				ray.origin -= uiCam.transform.position;
				return Mathf.Abs(ray.origin.x) < boxSize && ray.origin.y < upperHeight && ray.origin.y > lowerHeight;
			}
		}
		return false;
	}
}
