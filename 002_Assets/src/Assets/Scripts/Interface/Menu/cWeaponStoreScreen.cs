/*
 * Runs a horizontally scrolling weapon store carousel. Each purchasable weapon's instance is
 * parented under its own offset object, spaced along the holder's x axis. Every frame, touch input
 * drives a small state machine (drag, fling scroll, snap, first-time intro scroll) that moves the
 * holder, picks the weapon nearest the centre and scales weapons by their on-screen distance from
 * the centre. UpdateButtons shows buy, play-with-countdown or equipped for the current weapon, and
 * BuyWeapon spends a free weapon or coins, then saves. Throughout, the current index is kept as
 * round(-holderX / spacing), clamped to the weapon range.
 */
using UnityEngine;
using TMPro;
using ElneRex.SaveData;

public class cWeaponStoreScreen : cScreenInitialiser 
{
	/// <summary>
	/// Used by SNAP_TO_POSITION, where the timer advances at four times real time, so a snap always
	/// takes 0.25 seconds.
	/// </summary>
	public	AnimationCurve		m_SnapCurve;
	/// <summary>
	/// Evaluated with normalised time during SCROLL_SNAP, whose duration is computed when the fling
	/// slows down.
	/// </summary>
	public 	AnimationCurve		m_ScrollSnapCurve;			
	/// <summary>
	/// Evaluated with normalised time over the fixed 2.5 second intro scroll.
	/// </summary>
	public 	AnimationCurve		m_FirstTimeScrollSnapCurve;

	/// <summary>
	/// Seconds the current drag has lasted; reset on entering DRAG and read on release, where under
	/// 0.15 seconds counts as a tap.
	/// </summary>
	private float				m_fInputDownTimer;

	private cWeaponManager		m_WeaponManager;

	/// <summary>
	/// Starter weapon purchase index from the manager, raised to 0 when negative; it is the first
	/// weapon shown and the intro scroll target.
	/// </summary>
	private int					m_SelectedWeapon;

	private GameObject[]		m_WeaponInstances;


	/// <summary>
	/// Set after the first initialised OnEnable, so offset objects and weapon names are created
	/// only once.
	/// </summary>
	private bool				m_bWeaponsSetUp;

	/// <summary>
	/// Replaced in Awake by the manager's purchasable weapon count; every per-weapon array is sized
	/// from it.
	/// </summary>
	private int 				m_nNumberOfWeapons = 1;

	private string[]			m_WeaponNames;

	public	Vector3				m_OffsetRotation = new Vector3(20.665f,-131.106f,21.964f);
	private Vector3 			m_WeaponsRotation;

	public	GameObject			m_WeaponsHolder;
	/// <summary>
	/// One empty object per weapon, child of the holder at x = spacing * i; weapon instances are
	/// reparented under these.
	/// </summary>
	private GameObject[]  		m_WeaponOffsets;
	public	Vector3				m_WeaponPos = new Vector3(4.495f,-303.92f,-12.154f);
	public	Vector3				m_WeaponRot = new Vector3(0,0,0);
	public	float				m_WeaponMinScale = 100;
	public	float				m_WeaponMaxScale = 150;
	/// <summary>
	/// Fraction of half the screen width within which a weapon grows from min to max scale; outside
	/// it the weapon stays at min scale.
	/// </summary>
	public	float				m_WeaponScalePercentage = 0.4f;


	public	GameObject 			m_PlayButton;
	public	GameObject 			m_BuyButton;
	public	GameObject 			m_BackButton;
	public	GameObject 			m_EquipText;
	public	GameObject 			m_CoinLayout;

	public  TextMeshProUGUI 	m_WeaponPrice;
	public	TextMeshProUGUI 	m_WeaponName;
	public	TextMeshProUGUI 	m_WeaponTimer;
	public	GameObject			m_EquippedText;

	public	GameObject			m_ArrowLeft;
	public	GameObject			m_ArrowRight;

	/// <summary>
	/// Last countdown value written to the timer text, so the string is rebuilt only when the
	/// whole-second value changes.
	/// </summary>
	private int 				m_CurrentWeaponTimerTime = 0;
	/// <summary>
	/// Reused buffers that are cleared and refilled, then handed to SetText through string_base.
	/// </summary>
	private cSpeedString		m_WeaponTimerString = new cSpeedString(16);
	private cSpeedString		m_WeaponPriceString = new cSpeedString(8);

	/// <summary>
	/// Set to 0.05 when the selection changes and no delay is running, and counted down in Update
	/// while non-negative.
	/// </summary>
	private float				m_fSoundDelay = 0;

	private bool				m_bFirstTimeOpen = true;

	/// <summary>
	/// Stays -1 until the first SetCurrentWeapon, which lets that first call skip the sound delay.
	/// </summary>
	public int					m_CurrentWeapon = -1;
	private int					m_UpdatedButtonIndex = -1;

	/// <summary>
	/// Holder x position outside of a drag. Weapon i is centred when this equals -spacing * i; with
	/// spacing 280, weapon 2 sits at -560.
	/// </summary>
	private float				m_fCurrentOffset = 0.0f;
	private bool 				m_bPressed = false;

	/// <summary>
	/// Weapon that was current when the drag began; on release, if it is still current, the
	/// selection is nudged by one.
	/// </summary>
	private int 				m_nWeaponOnDragStart = -1;
	private Vector3 			m_DragStartPosition = new Vector3();
	private Vector3				m_DragEndPosition 	= new Vector3();
	private float 				m_fVelocity = 0;
	/// <summary>
	/// Holder-space drag distance: the camera-relative x difference of the touch multiplied by 150.
	/// </summary>
	private float 				m_fDragOffset = 0;

	/// <summary>
	/// Multiplied by deltaTime and used as the SmoothDamp smooth time while flinging; the edge
	/// value applies past either end.
	/// </summary>
	public float				m_fVelocityDampTime = 3;
	public float				m_fVelocityDampTimeEdge = 1;

	private Vector3				m_ScrollStartPosition = new Vector3();
	private Vector3				m_ScrollEndPosition   = new Vector3();
	/// <summary>
	/// Signed x distance and duration of a SCROLL_SNAP or FIRST_TIME_SCROLL move that starts at
	/// m_ScrollStartPosition.
	/// </summary>
	private float				m_fScrollSnapMaxDistance = 0;
	private float				m_fScrollSnapMaxTimer = 1.0f;
	private float				m_fScrollTimer = 0;

	/// <summary>
	/// A fling switches to SCROLL_SNAP once the damping speed falls below this value. The value
	/// then also sets the snap duration: 140 units / 200 = 0.7 seconds.
	/// </summary>
	public  float				m_fStartScrollSnapBelowVelocity = 200.0f;
	public 	float				m_fWeaponSpacing= 280;
	/// <summary>
	/// Applied to release velocity only for fast flicks, i.e. those whose velocity magnitude
	/// exceeds 5.
	/// </summary>
	public 	float				m_fVelocityModifier = 10.0f;

	private	eState				m_State = eState.IDLE;

	/// <summary>
	/// Ring buffer of five recent drag samples. Each stores the x delta divided by screen width and
	/// the frame time, and is used to estimate release velocity.
	/// </summary>
	private int					m_nAccumulatedIndex = 0;
	private int					m_nAccumulatedMaxIndex = 5;
	private float[]				m_fAccumulatedOffset = new float[5];
	private float[]				m_fAccumulatedTime = new float[5];


	/// <summary>
	/// True while the out-of-coin popup is open; input and buy-button display are held back until
	/// Update sees the popup closed.
	/// </summary>
	private bool				m_bWaitingForPopup = false;

	enum eState
	{
		IDLE,
		DRAG,
		SNAP_TO_POSITION,
		SCROLL,
		SCROLL_SNAP,
		FIRST_TIME_SCROLL,
	}

	/// <summary>
	/// Caches the weapon manager, registers this screen with it, sizes the per-weapon arrays and
	/// reads the first-open flag. A missing key or a stored 0 both mean the intro scroll should
	/// play.
	/// </summary>
	void Awake()
	{
		m_WeaponManager = cMasterManager.GetInstance().m_WeaponManager;
		m_WeaponManager.m_WeaponStoreScreen = this;

		m_nNumberOfWeapons = m_WeaponManager.m_PurchasableWeapons.Length;

		m_WeaponInstances		= new GameObject[m_nNumberOfWeapons];

		m_WeaponNames			= new string[m_nNumberOfWeapons];



		// The key is written with 0 here and only set to 1 when the intro scroll finishes, so an
		// interrupted intro plays again next launch.
		if ( !PlayerPrefs.HasKey("OpenedWeaponStoreScreen") )
		{
			PlayerPrefs.SetInt("OpenedWeaponStoreScreen",0);
			PlayerPrefs.Save();
			m_bFirstTimeOpen = true;
		}
		else
		{
			m_bFirstTimeOpen = (PlayerPrefs.GetInt("OpenedWeaponStoreScreen") == 0) ? true : false;
		}

		m_WeaponTimerString.Clear();
		m_WeaponTimerString.Append("00:00:00");
		m_WeaponTimer.SetText("00:00:00");
		m_CurrentWeaponTimerTime = 0;

	}

	/// <summary>
	/// Does nothing of its own until the base class marks the screen initialised. Weapon instances
	/// are reparented on every enable, because the manager holds the same objects.
	/// </summary>
	public override void OnEnable()
	{
		if ( m_bInitialised )
		{
			GrabWeapons();

			m_SelectedWeapon = m_WeaponManager.GetStarterWeaponPurchaseIndex();
			m_SelectedWeapon = (m_SelectedWeapon < 0) ? 0 : m_SelectedWeapon;

			SetCurrentWeapon(m_SelectedWeapon);

			for ( int i=0; i<m_nNumberOfWeapons; ++i)
			{	
				// Only weapons within two places of the selection stay active; selected 4 keeps 2
				// to 6 on.
				bool bActive = ( i > (m_SelectedWeapon-3) && i < (m_SelectedWeapon+3));

				if ( m_WeaponInstances[i].activeInHierarchy != bActive )
				{
					m_WeaponInstances[i].SetActive(bActive);
				}

				if ( !m_bWeaponsSetUp )
				{
					m_WeaponNames[i] = m_WeaponManager.GetWeaponName( m_WeaponManager.m_PurchasableWeapons[i].m_WeaponType );
				}
			}

			// set the current offset.
			m_fCurrentOffset = -this.m_fWeaponSpacing * m_CurrentWeapon;
			// The holder's y is always 120; later moves either set it explicitly or carry it over
			// from a saved start position.
			m_WeaponsHolder.transform.localPosition = new Vector3( m_fCurrentOffset,120, 0);



			UpdateButtons(); // setup buttons

			if ( m_bFirstTimeOpen )
			{
				ActivateFirstTimeScroll();
			}

			// Opening the store clears the flag that signals an unseen new weapon.
			cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_WEAPON_TO_SEE,false);

			m_bWeaponsSetUp = true;
		}

		// Runs after setup so the base class sees the positioned carousel.
		base.OnEnable();
	}

	/// <summary>
	/// Depth-first, so every descendant gets the layer and is rendered by the UI camera.
	/// </summary>
	void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayerRecursively(t.GetChild(i).gameObject, layer);
		
	}

	/// <summary>
	/// Creates the offset objects once, then reparents each manager-owned instance under its offset
	/// and resets its local transform and scale.
	/// </summary>
	public void GrabWeapons() //just grabs them from the weapon manager and puts them inside the inteface
	{
		if ( !m_bWeaponsSetUp )
		{
			m_WeaponOffsets = new GameObject[ m_nNumberOfWeapons];

			for (int i = 0; i < m_nNumberOfWeapons; ++i)
			{

				m_WeaponOffsets[i] 					= new GameObject("WeaponStoreOffset"+i);
				m_WeaponOffsets[i].transform.SetParent(m_WeaponsHolder.transform,false);
				m_WeaponOffsets[i].layer			= 5;//UI	
			}
		}


		for (int i = 0; i < m_nNumberOfWeapons; ++i)
		{
			m_WeaponInstances[i]						= m_WeaponManager.m_PurchasableWeapons[i].m_WeaponInstance;

			m_WeaponOffsets[i].transform.localPosition = new Vector3 (m_fWeaponSpacing*i,0.0f,0.0f);
			m_WeaponOffsets[i].transform.localScale		= new Vector3 (1.0f,1.0f,1.0f);
			m_WeaponOffsets[i].transform.localEulerAngles 		= m_OffsetRotation;

			// Passing false keeps the local values, so the position, rotation and scale set next
			// are relative to the offset object.
			m_WeaponInstances[i].transform.SetParent(m_WeaponOffsets[i].transform,false);
			m_WeaponInstances[i].transform.localPosition = m_WeaponPos;
			m_WeaponInstances[i].transform.localEulerAngles = m_WeaponRot;
			m_WeaponInstances[i].transform.localScale		= new Vector3 (m_WeaponMinScale,m_WeaponMinScale,m_WeaponMinScale);

			SetLayerRecursively(m_WeaponInstances[i],5);	


		}

	}

	public void ResetInput()
	{
		m_bPressed = false;
	}

	/// <summary>
	/// Returns early on an unchanged id, so the active window is recomputed only when the selection
	/// moves.
	/// </summary>
	private void SetCurrentWeapon(int id)
	{
		if (m_CurrentWeapon == id)
		{
			return;
		}
		if (m_CurrentWeapon > -1 && m_fSoundDelay < 0.0f)
		{
			m_fSoundDelay = 0.05f;
		}


		m_CurrentWeapon = id;


		for (int i = 0; i < m_nNumberOfWeapons; ++i)
		{
			if ( m_WeaponInstances[i] != null )
			{
				// Same two-either-side visibility window as in OnEnable, here centred on the new
				// current weapon.
				bool bActive = ( i > (m_CurrentWeapon-3) && i < (m_CurrentWeapon+3));

				if ( m_WeaponInstances[i].activeInHierarchy != bActive )
				{
					m_WeaponInstances[i].SetActive(bActive);
				}
			}
		}
	}

	/// <summary>
	/// Chooses among three layouts. If the current weapon is the timed starter purchase (index
	/// above 0), it shows play with a countdown while the stored end time is ahead of now,
	/// otherwise buy. Weapon 0 shows play only when no starter purchase exists. Any other weapon
	/// shows buy. SetActive is called only on a change.
	/// </summary>
	private void UpdateButtons()
	{
		int weaponPurchaseIndex = m_WeaponManager.GetStarterWeaponPurchaseIndex();

		if ( m_CurrentWeapon == weaponPurchaseIndex && m_CurrentWeapon > 0)
		{
			// show the playbutton, hide the price.
			System.TimeSpan timeSinceEpoch = System.DateTime.UtcNow - m_WeaponManager.m_TimersEpoch;
			// Seconds since the manager's epoch, the same base BuyWeapon uses to store end times.
			long lTimer = (long)timeSinceEpoch.TotalSeconds;
			long lWeaponTimeEnd = cSaveDataComponent_Player.GetInstance().GetSaveData().GetWeaponTimer(weaponPurchaseIndex);
			if ( lTimer < lWeaponTimeEnd )
			{
				int nWeaponTime = (int)(lWeaponTimeEnd - lTimer);
				if ( m_CurrentWeaponTimerTime != nWeaponTime )
				{
					m_WeaponTimerString.Clear();
					// Hours are not wrapped at 24; 3725 seconds becomes 01, then (3725/60)%60 = 2
					// minutes, then 5 seconds, giving "01:02:05".
					int hours = nWeaponTime/3600;
					if ( hours < 10 )
					{
						m_WeaponTimerString.Append("0");
					}
					m_WeaponTimerString.Append(hours);	
					m_WeaponTimerString.Append(":");
					int mins = (nWeaponTime/60)%60;
					if ( mins < 10 )
					{
						m_WeaponTimerString.Append("0");
					}
					m_WeaponTimerString.Append(mins);	
					m_WeaponTimerString.Append(":");
					int secs = nWeaponTime%60;
					if ( secs < 10 )
					{
						m_WeaponTimerString.Append("0");
					}
					m_WeaponTimerString.Append( secs );
					m_WeaponTimer.SetText( m_WeaponTimerString.string_base );
					m_CurrentWeaponTimerTime = nWeaponTime;
				}

				if ( m_BuyButton.activeInHierarchy )
				{
					m_BuyButton.SetActive(false);
				}
				if ( !m_PlayButton.activeInHierarchy )
				{
					m_PlayButton.SetActive(true);
				}
				if ( !m_WeaponTimer.gameObject.activeInHierarchy )
				{
					m_WeaponTimer.gameObject.SetActive(true);
				}
			}
			else
			{
				if ( !m_BuyButton.activeInHierarchy )
				{
					// The buy button stays hidden while the out-of-coin popup is waiting.
					m_BuyButton.SetActive( !m_bWaitingForPopup );
				}
				if ( m_PlayButton.activeInHierarchy )
				{
					m_PlayButton.SetActive(false);
				}
				if ( m_WeaponTimer.gameObject.activeInHierarchy )
				{
					m_WeaponTimer.gameObject.SetActive(false);
				}
			}



		}
		else if ( m_CurrentWeapon == 0 )
		{
			// show the playbutton, hide the price.
			if ( weaponPurchaseIndex == -1 )
			{
				if ( m_BuyButton.activeInHierarchy )
				{
					m_BuyButton.SetActive(false);
				}
				if ( !m_PlayButton.activeInHierarchy )
				{
					m_PlayButton.SetActive(true);
				}
			}
			else
			{
				if ( !m_BuyButton.activeInHierarchy )
				{
					m_BuyButton.SetActive(true);
				}
				if ( m_PlayButton.activeInHierarchy )
				{
					m_PlayButton.SetActive(false);
				}
			}

			if ( m_WeaponTimer.gameObject.activeInHierarchy )
			{
				m_WeaponTimer.gameObject.SetActive(false);
			}
		}
		else
		{
			// show the buy button, hide the play button.
			if ( !m_BuyButton.activeInHierarchy )
			{
				m_BuyButton.SetActive( !m_bWaitingForPopup);
			}
			if ( m_PlayButton.activeInHierarchy )
			{
				m_PlayButton.SetActive(false);
			}
			if ( m_WeaponTimer.gameObject.activeInHierarchy )
			{
				m_WeaponTimer.gameObject.SetActive(false);
			}
		}

		if ( m_EquippedText != null )
		{
			// Equipped shows while a countdown is visible, or on weapon 0 when there is no starter
			// purchase.
			m_EquippedText.SetActive( m_WeaponTimer.gameObject.activeSelf || ((weaponPurchaseIndex == -1) && m_CurrentWeapon == 0));
		}


		m_WeaponName.SetText(m_WeaponNames[m_CurrentWeapon]);



		int nFreeWeapons = cSaveDataComponent_Player.GetInstance().GetSaveData().GetFreeWeapons(m_CurrentWeapon);
		// A held free copy or a zero price shows the equip label in place of the coin price.
		if (  nFreeWeapons > 0 ||  m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_PurchasePrice == 0 )
		{
			m_EquipText.SetActive(true);
			m_CoinLayout.SetActive(false);
		}
		else
		{
			m_EquipText.SetActive(false);
			m_CoinLayout.SetActive(true);

			m_WeaponPriceString.Clear();
			m_WeaponPriceString.Append(m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_PurchasePrice);

			m_WeaponPrice.SetText(m_WeaponPriceString.string_base);
		}
		m_UpdatedButtonIndex = m_CurrentWeapon;




		if ( m_ArrowLeft != null )
		{
			// The arrows disappear at the first and last weapon, matching the bounds ButtonPressed
			// enforces.
			m_ArrowLeft.SetActive(m_CurrentWeapon > 0);
		}
		if ( m_ArrowRight != null )
		{
			m_ArrowRight.SetActive(m_CurrentWeapon < (m_nNumberOfWeapons - 1));
		}

	}

	public bool IsWeaponFree()
	{
		int nFreeWeapons = cSaveDataComponent_Player.GetInstance().GetSaveData().GetFreeWeapons(m_CurrentWeapon);
		return nFreeWeapons > 0;
	}

	/// <summary>
	/// Needs enough coins or a free copy of the current weapon, otherwise it opens the out-of-coin
	/// popup. A free copy is always used before coins, even when the player could pay.
	/// </summary>
	public void BuyWeapon()
	{
		if ( !m_bWaitingForPopup )
		{
			int currency = cSaveDataComponent_Player.GetInstance().GetCurrency(true);

			int nFreeWeapons = cSaveDataComponent_Player.GetInstance().GetSaveData().GetFreeWeapons(m_CurrentWeapon);

			if (currency >= m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_PurchasePrice || nFreeWeapons > 0 )
			{

				System.TimeSpan timeSinceEpoch = System.DateTime.UtcNow - m_WeaponManager.m_TimersEpoch;
				// The purchase duration is multiplied by 60 and added to the seconds count, so it
				// is measured in minutes.
				long lSecondsSince1970 = (long)timeSinceEpoch.TotalSeconds + ( cMasterManager.GetInstance().m_TweakablesManager.m_WeaponPurchaseDuration*60);

				// set all the timers, only have one weapon timer active.
				for ( int i=0; i<m_nNumberOfWeapons; ++i)
				{
					// Only the bought weapon keeps an end time; every other weapon, and weapon 0
					// in every case, is set to 0.
					cSaveDataComponent_Player.GetInstance().GetSaveData().SetWeaponTimer(i, i > 0 && i == m_CurrentWeapon ? lSecondsSince1970 : 0);
				}


				if (nFreeWeapons > 0)
				{
					cSaveDataComponent_Player.GetInstance().GetSaveData().TakeFreeWeapon(m_CurrentWeapon);
					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.POSITIVE_BUTTON_PRESS);
				}
				else
				{
					cSaveDataComponent_Player.GetInstance().AddCurrency( -m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_PurchasePrice, false );
					cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.COINS_SPENT, m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_PurchasePrice);
					cMasterManager.GetInstance().m_AchievementManager.CoinsSpent();

					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.PURCHASE_SOUND);

				}




				cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.WEAPON_EQUIP,0.50f);

				ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();

				// Cleared before the refresh so the buttons reflect the purchase at once.
				m_UpdatedButtonIndex = -1;

				UpdateButtons();

				cAnalyticsManager.GetInstance().TrackWeaponPurchase(m_WeaponManager.m_PurchasableWeapons[m_CurrentWeapon].m_WeaponType,nFreeWeapons > 0);
			}
			else
			{
				// The back button is hidden until Update sees the popup closed and restores it.
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.POPUP_OUTOFCOIN_SCREEN);
				m_bWaitingForPopup = true;
				m_BackButton.SetActive(false);
			}
		}

	}

	// Update is called once per frame
	void Update () 
	{
		//check if popup is closed:
		if ( m_bWaitingForPopup )
		{
			if ( !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.POPUP_OUTOFCOIN_SCREEN) )
			{
				m_bWaitingForPopup = false;
				UpdateButtons();
				m_BackButton.SetActive(true);
			}
		}
		else if ( !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.POPUP_REPLACE_WEAPON_SCREEN))
		{
			ProcessInput();
		}


		if (m_fSoundDelay >= 0)
		{
			m_fSoundDelay -= Time.deltaTime;
		}

		switch(m_State)
		{
			case eState.DRAG:
			{
				// Allows overshoot of one spacing past either end. With 5 weapons at 280, the
				// holder stays within -1400 to 280, while the index is clamped to 0 to 4.
				float fDraggedOffset = Mathf.Clamp(m_fCurrentOffset + m_fDragOffset, (-m_fWeaponSpacing * (m_nNumberOfWeapons)), m_fWeaponSpacing);
				m_WeaponsHolder.transform.localPosition = new Vector3( fDraggedOffset,120, 0);
				SetCurrentWeapon( Mathf.Clamp(Mathf.RoundToInt(-(m_fCurrentOffset + m_fDragOffset)/m_fWeaponSpacing),0,m_nNumberOfWeapons-1));
				UpdateButtons();

				m_fInputDownTimer += Time.deltaTime;


			}break;

			case eState.SNAP_TO_POSITION:
			{
				m_fScrollTimer = Mathf.Min(1.0f, m_fScrollTimer + Time.deltaTime * 4.0f );

				Vector3 pos = m_ScrollStartPosition;
				pos.x += (m_ScrollEndPosition.x - m_ScrollStartPosition.x) * m_SnapCurve.Evaluate(m_fScrollTimer);

				m_WeaponsHolder.transform.localPosition = pos;

				m_fCurrentOffset = m_WeaponsHolder.transform.localPosition.x;

				// The Min above pins the timer to exactly 1.0, so this equality does end the snap.
				if ( m_fScrollTimer == 1.0f)
				{
					m_State = eState.IDLE;
				}
			}break;

			case eState.SCROLL:
			{

				float fSmoothVelocity = 0;
				// SmoothDamp gets a fresh zero reference velocity each frame, and its output
				// velocity drives the braking branches below. m_fVelocity is subtracted from x
				// each frame as a per-frame step.
				m_fVelocity = Mathf.SmoothDamp(m_fVelocity,0,ref fSmoothVelocity, m_fVelocityDampTime*Time.deltaTime);

				m_ScrollStartPosition.x -= this.m_fVelocity;
				m_WeaponsHolder.transform.localPosition = m_ScrollStartPosition;
				m_fCurrentOffset = m_WeaponsHolder.transform.localPosition.x;
				SetCurrentWeapon(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset/m_fWeaponSpacing),0,m_nNumberOfWeapons-1));
				UpdateButtons();
				if (Mathf.Approximately(m_fVelocity,0) )
				{
					// When motion stops past an end the carousel snaps back; inside the range it
					// simply goes idle.
					if (m_fCurrentOffset > 0.0f || m_fCurrentOffset < (-(m_nNumberOfWeapons-1) * m_fWeaponSpacing))
					{
						this.ActivateSnap();
					}
					else
					{
						m_State = eState.IDLE;
					}
				}
				else if ( m_fCurrentOffset > m_fWeaponSpacing || m_fCurrentOffset < (-m_nNumberOfWeapons* m_fWeaponSpacing))
				{
					this.ActivateSnap();
				}
				else if (  m_fCurrentOffset > 0 || m_fCurrentOffset < (-(m_nNumberOfWeapons-1) * m_fWeaponSpacing)) // slowdown at the ends:
				{
					
					m_fVelocity = Mathf.SmoothDamp(m_fVelocity,0,ref fSmoothVelocity, m_fVelocityDampTimeEdge*Time.deltaTime);
					if (Mathf.Abs(m_fVelocity) < 0.5f)
					{
						this.ActivateSnap();
					}

				}
				else if ( Mathf.Abs(fSmoothVelocity) < m_fStartScrollSnapBelowVelocity )
				{
					m_ScrollStartPosition = m_WeaponsHolder.transform.localPosition;
					SetCurrentWeapon( Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fWeaponSpacing), 0, m_nNumberOfWeapons - 1));
					if ( fSmoothVelocity < 0 )
					{
						SetCurrentWeapon( Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fWeaponSpacing), 0, m_nNumberOfWeapons - 1));
					}
					UpdateButtons();
					// The threshold becomes the travel speed, so the snap time is distance over
					// threshold.
					m_fVelocity = m_fStartScrollSnapBelowVelocity;

					m_ScrollEndPosition.x = -m_CurrentWeapon*m_fWeaponSpacing;

					m_fScrollSnapMaxDistance = m_ScrollEndPosition.x - m_ScrollStartPosition.x;
					m_fScrollSnapMaxTimer = Mathf.Abs(m_fScrollSnapMaxDistance/m_fVelocity);
					m_fScrollTimer = 0;
					m_State = eState.SCROLL_SNAP;

				}
			}break;

			case eState.SCROLL_SNAP:
			{
				// The timer is capped at the computed duration, so the equality check below ends
				// the state.
				m_fScrollTimer = Mathf.Min(m_fScrollTimer + Time.deltaTime, m_fScrollSnapMaxTimer );

				Vector3 pos = m_ScrollStartPosition;
				pos.x += m_fScrollSnapMaxDistance * m_ScrollSnapCurve.Evaluate(m_fScrollTimer/m_fScrollSnapMaxTimer);

				m_WeaponsHolder.transform.localPosition = pos;
				m_fCurrentOffset = pos.x;
				SetCurrentWeapon(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset/m_fWeaponSpacing),0,m_nNumberOfWeapons-1));
				UpdateButtons();

				if ( m_fScrollTimer == m_fScrollSnapMaxTimer)
				{
					m_State = eState.IDLE;
				}
			}break;

			case eState.FIRST_TIME_SCROLL:
			{
				m_fScrollTimer = Mathf.Min(m_fScrollTimer + Time.deltaTime, m_fScrollSnapMaxTimer );

				Vector3 pos = m_ScrollStartPosition;
				pos.x += m_fScrollSnapMaxDistance * m_FirstTimeScrollSnapCurve.Evaluate(m_fScrollTimer/m_fScrollSnapMaxTimer);

				m_WeaponsHolder.transform.localPosition = pos;
				m_fCurrentOffset = pos.x;
				SetCurrentWeapon(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset/m_fWeaponSpacing),0,m_nNumberOfWeapons-1));
				UpdateButtons();

				if ( m_fScrollTimer == m_fScrollSnapMaxTimer)
				{
					// Recording 1 makes Awake treat later opens as not first-time.
					PlayerPrefs.SetInt("OpenedWeaponStoreScreen",1);
					PlayerPrefs.Save();
					m_bFirstTimeOpen = false;
					m_State = eState.IDLE;
				}

			}break;

		}

		Camera uiCamera =cMasterManager.GetInstance().m_UIManager.m_UICamera;
		int width = Screen.width;

		for ( int i=0; i<m_nNumberOfWeapons; ++i)
		{
			float xWeaponPos = uiCamera.WorldToScreenPoint(m_WeaponInstances[i].transform.position).x;	
			// Distance from the screen centre as a fraction of half the width. With width 1000 and
			// x 600 it is 0.2; with a percentage of 0.4 that gives lerp 0.5, smoothstep 0.5, and
			// scale 100 + 50 * 0.5 = 125.
			float distFromCenter = Mathf.Abs(xWeaponPos-width/2f);
			distFromCenter /= (width/2f);
			if ( distFromCenter >= m_WeaponScalePercentage )
			{
					m_WeaponInstances[i].transform.localScale = Vector3.one * m_WeaponMinScale;
			}
			else
			{

				float scaleLerp = 1- distFromCenter/m_WeaponScalePercentage;

				scaleLerp = Mathf.SmoothStep(0.0f,1.0f,scaleLerp);

				float newScale = m_WeaponMinScale + (m_WeaponMaxScale-m_WeaponMinScale)*scaleLerp;


			
				m_WeaponInstances[i].transform.localScale = Vector3.one * (newScale);
			}

		}

		if ( m_WeaponTimer.isActiveAndEnabled )
		{
			// Refreshes each frame while the countdown is visible, so the seconds keep ticking.
			this.UpdateButtons();
		}
	}

		/// <summary>
		/// Zeroes both sample arrays; callers reset the write index themselves.
		/// </summary>
		private void ClearAccumulatedData()
	{
		for (int i =0, numAccumulated = m_fAccumulatedOffset.Length; i < numAccumulated; ++i)
		{
			m_fAccumulatedOffset[i] = 0;
			m_fAccumulatedTime[i] = 0;
		}
	}

	/// <summary>
	/// Writes one sample at the ring index and wraps after five, overwriting the oldest.
	/// </summary>
	private void AddAccumulatedData( float fTime, float fOffset)
	{
		m_fAccumulatedOffset[m_nAccumulatedIndex] = fOffset /(float)Screen.width;
		m_fAccumulatedTime[m_nAccumulatedIndex]   = fTime;
		++m_nAccumulatedIndex;
		if (m_nAccumulatedIndex >= m_nAccumulatedMaxIndex)
		{
			m_nAccumulatedIndex = 0;
		}
	}

	/// <summary>
	/// Sum of offsets divided by sum of times over all five slots. Cleared slots add zero to both
	/// sums and so leave the ratio unchanged.
	/// </summary>
	private float GetAccumulatedAverage()
	{

		float timeTotal = 0;
		float offsetTotal = 0;
		for (int i =0, numAccumulated = m_fAccumulatedOffset.Length; i < numAccumulated; ++i)
		{
			offsetTotal += m_fAccumulatedOffset[i];
			timeTotal	+= m_fAccumulatedTime[i];
		}

		return offsetTotal/timeTotal;
	}
		
	/// <summary>
	/// Starts a 0.25 second move from the holder's current position to the current weapon's centre.
	/// Only the x of the end position is used.
	/// </summary>
	private void ActivateSnap()
	{
		m_State = eState.SNAP_TO_POSITION;
		m_ScrollStartPosition = m_WeaponsHolder.transform.localPosition;
		m_ScrollEndPosition   = new Vector3(-m_CurrentWeapon*m_fWeaponSpacing,0.0f,0.0f);
		m_fScrollTimer =0;
	}

	/// <summary>
	/// Moves toward the selected weapon over 2.5 seconds on the intro curve; finishing it stores
	/// the opened flag.
	/// </summary>
	private void ActivateFirstTimeScroll()
	{
		m_State = eState.FIRST_TIME_SCROLL;
		m_ScrollStartPosition = m_WeaponsHolder.transform.localPosition;
		m_ScrollEndPosition = new Vector3(-m_SelectedWeapon*m_fWeaponSpacing,0,0);

		m_fScrollSnapMaxDistance = m_ScrollEndPosition.x - m_ScrollStartPosition.x;
		m_fScrollTimer =0;
		m_fScrollSnapMaxTimer = 2.5f;
	}

	/// <summary>
	/// Steps one weapon left or right within bounds, then snaps. Clearing m_bPressed makes the next
	/// touch start a fresh drag.
	/// </summary>
	public void ButtonPressed(cButton.eButton pressedButton)
	{
		if ( pressedButton == cButton.eButton.WEAPON_STORE_LEFT )
		{
			if (m_CurrentWeapon > 0)
			{
				this.m_bPressed = false;
				SetCurrentWeapon(m_CurrentWeapon-1);
				UpdateButtons();
				ActivateSnap();
			}
		}
		else if ( pressedButton == cButton.eButton.WEAPON_STORE_RIGHT )
		{
			if ( m_CurrentWeapon < (m_nNumberOfWeapons-1) )
			{
				this.m_bPressed = false;
				SetCurrentWeapon(m_CurrentWeapon+1);
				UpdateButtons();
				ActivateSnap();
			}

		}
	}

	/// <summary>
	/// Reads only the first touch, and only inside a band from -0.5 to 0.6 of the camera's
	/// half-height, measured relative to the camera. Touch input is ignored while the transition
	/// screen is up.
	/// </summary>
	private void ProcessInput()
	{
		if ( cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN))
		{
			return;
		}
			
		Camera uicam = cMasterManager.GetInstance().m_UIManager.m_UICamera;
		float cameraHalfHeight = uicam.orthographicSize;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			if ( (touch.phase == TouchPhase.Began) || 
				 (touch.phase == TouchPhase.Stationary) ||
				 (touch.phase == TouchPhase.Moved) ) 
			{
				
				Ray touchray = uicam.ScreenPointToRay(touch.position );
				touchray.origin -= uicam.transform.position;

				if ( touchray.origin.y > -cameraHalfHeight*0.5f)
				{
					if ( touchray.origin.y < (cameraHalfHeight*0.6f))
					{
						if ( !m_bPressed ) // No input yet, so setup
						{
							// A new press clears the velocity samples and anchors the drag at this
							// point.
							m_nAccumulatedIndex = 0;
							ClearAccumulatedData();
							m_DragStartPosition = touchray.origin;
							m_bPressed = true;
						}
						else // input going, so update the velocity
						{
							this.AddAccumulatedData( Time.deltaTime, (touchray.origin.x) - m_DragEndPosition.x);
						}

						if ( m_State != eState.DRAG )
						{
							m_nWeaponOnDragStart = m_CurrentWeapon;
							m_fInputDownTimer = 0;
						}

						m_State = eState.DRAG; // dragging



						float lastDragOffset = m_fDragOffset;
						m_DragEndPosition = touchray.origin ;
						m_fDragOffset = (m_DragEndPosition.x - m_DragStartPosition.x)*150;

						// A shrinking drag means the finger reversed. The anchor moves here and
						// the holder's position is baked into m_fCurrentOffset, so velocity is
						// measured in the new direction only.
						if ( Mathf.Abs(m_fDragOffset) < Mathf.Abs(lastDragOffset))
						{
							ClearAccumulatedData();
							m_DragStartPosition = m_DragEndPosition ;
							m_fDragOffset = 0;
							m_fCurrentOffset = m_WeaponsHolder.transform.localPosition.x;
						}
					}
				}

			}
			else if ( touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended ) 
			{
				if (m_bPressed) // We're no longer holding, start float towards final pos
				{
					m_bPressed = false;	
					m_fVelocity = (-GetAccumulatedAverage()) * 460.0f; // would be a perfect 1 to 1 drag, so 460 is the width of the screen.

					if ( Mathf.Abs(this.m_fVelocity) > 5.0f) // fast flick, so go with it.
					{
						m_fVelocity *= m_fVelocityModifier;
						m_ScrollStartPosition = m_WeaponsHolder.transform.localPosition;
						// A fling released past either end snaps back instead of scrolling.
						if ( m_ScrollStartPosition.x > 0 || m_ScrollStartPosition.x < (-m_fWeaponSpacing*(m_nNumberOfWeapons-1)) )
						{
							ActivateSnap();
						}
						else
						{
							m_State = eState.SCROLL; 
							m_ScrollStartPosition = m_WeaponsHolder.transform.localPosition;
						}
					}
					else // button press, so snap to move one weapon on/back
					{
						// check for button style input:
						if ( m_fInputDownTimer < 0.15f || ( Mathf.Abs(m_fVelocity) < 0.05f && Mathf.Abs(m_fDragOffset ) < 0.03f ) )
						{
							// This ray is built from Input.mousePosition and kept in world space,
							// unlike the camera-relative drag rays.
							Ray touchray = cMasterManager.GetInstance().m_UIManager.m_UICamera.ScreenPointToRay(Input.mousePosition); 
							Vector3 ray = touchray.origin - uicam.transform.position;
							if ( ray.y > -cameraHalfHeight*0.5f)
							{
								if ( ray.y < (cameraHalfHeight*0.6f))
								{
									float lowest = 10000000;
									int closest = -1;
									for ( int i=m_CurrentWeapon-1; i<=m_CurrentWeapon+1; ++i)
									{
										if ( i >= 0 && i <m_nNumberOfWeapons)
										{
											// The squared cross product of the ray direction with
											// the vector to each offset gives the squared distance
											// from that offset to the ray, scaled by the
											// direction's squared length. Only the current weapon
											// and its neighbours are tested.
											float dist = Vector3.Cross(touchray.direction, m_WeaponOffsets[i].transform.position-touchray.origin).sqrMagnitude;
											if ( dist < lowest)
											{
												lowest = dist;
												closest = i;
											}
										}
									}

									if ( closest != -1)
									{
										this.SetCurrentWeapon(closest);
										UpdateButtons();
									}
									else
									{
										return;
									}
								}
								else
								{
									return;
								}
							}
							else
							{
								return;
							}

							ActivateSnap();
							return;
						}


						// If a slow drag ended on the starting weapon, the selection moves one
						// step toward the drag direction. With weapon 2 at -560 and the holder at
						// -600, sign(40) = +1 selects weapon 3. Mathf.Sign gives +1 for zero.
						if ( m_CurrentWeapon == m_nWeaponOnDragStart ) // give a nudge
						{
							int nudge = (int)Mathf.Sign((-m_CurrentWeapon*m_fWeaponSpacing)-m_WeaponsHolder.transform.localPosition.x);
							int selectedWeapon = Mathf.Clamp(m_CurrentWeapon+nudge,0,m_nNumberOfWeapons-1);
							this.SetCurrentWeapon( selectedWeapon );
							UpdateButtons();
						}

						ActivateSnap();

					}



				}
			}
		}
	}
}
