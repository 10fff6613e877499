/*
 * Runs the free gift screen. When enabled, it fetches the gift's coin reward and plays the box's
 * idle clip, then waits for the collect button and plays the opening clip. After that it grants
 * the coins and counts them up on screen while visual coins spawn, and finally shows the play and
 * back buttons. Update advances an enum state machine, and SetState does each state's one-time
 * entry work before storing the new state. UpdateCoinSpaff paces both the spawning and the counter
 * from one duration, while CoinCollected lowers the in-flight count and adds one visual coin's
 * worth to the player's deferred currency.
 */
using UnityEngine;
using ArabicSupport;
using ElneRex;
using ElneRex.SaveData;

public class cGiftScreen : cScreenInitialiser
{

    /// <summary>
    /// States are entered in declaration order and never go backwards; WAIT_FOR_OPEN and COMPLETE
    /// do nothing per frame.
    /// </summary>
    private enum eState
    {
		INTRO,
        WAIT_FOR_OPEN,
        OPENING_GIFT,
        COIN_SPAFF,
        COMPLETE
    }

    private const int MAX_SPAFF_COINS = 20;
    private const string BOX_ANIM_IDLE = "FreeGiftIdle";
    private const string BOX_ANIM_OPEN = "FreeGiftOpen";

    private eState m_State;
    private bool m_PressedOnBox;

    public GameObject m_BackButton;
    public GameObject m_FreeGiftButton;
	public GameObject m_PlayButton;
	public GameObject m_Reward;
	public GameObject m_GiftBox;

	public Transform m_CoinSpawnTransform;
	public TMPro.TextMeshProUGUI m_CoinsWonText;
	public float m_MinDuration;
	public float m_MaxDuration;
    /// <summary>
    /// Reward coins that each spawned visual coin stands for; CoinCollected adds this amount once
    /// per collected coin.
    /// </summary>
    public int m_CoinsPerVisualCoin = 5;
	private int m_nRewardGiven;
	/// <summary>
	/// Counts down the visual coins still to spawn during COIN_SPAFF.
	/// </summary>
	private int m_CoinsToSpaff;
	/// <summary>
	/// Coins spawned but not yet passed to CoinCollected; raised on spawn, lowered on collection.
	/// </summary>
	private int m_CoinsBeingSpaffed;
	private bool m_LargeReward;
	private bool m_SecondAttempt;

	private float m_SecondsPerCoin;
	private float m_CoinSpawnTimer;
	private float m_CoinCounter;
	private int m_CoinsDisplayedOnCounter;
	private float m_TotalSpaffTime;
	private float m_CoinCounterTimer;

    private Animation m_BoxAnimation;

	private void Awake()
	{
		// Registers the screen with the free gift manager so that manager holds a reference to it.
		cMasterManager.GetInstance().m_FreeGiftManager.m_GiftScreen = this;
	}

	public override void OnEnable()
	{
		// Skips the reset until the base initialiser has run, so the first enable only reaches
		// base.OnEnable.
		if (m_bInitialised)
		{
			m_PressedOnBox = false;

            // The animation must be cached before SetState(INTRO), because that state plays the
            // idle clip on it.
            if (m_BoxAnimation == null)
            {
                m_BoxAnimation = m_GiftBox.GetComponent<Animation>();
            }

			SetState(eState.INTRO);
            m_BackButton.SetActive(true);
		}

		base.OnEnable ();
	}

    private void Update()
    {
        switch(m_State)
        {
            case eState.INTRO:
                {
                    // INTRO's work is all done in SetState, so the screen moves to WAIT_FOR_OPEN
                    // on the very next frame.
                    SetState(cGiftScreen.eState.WAIT_FOR_OPEN);
                }
                break;

            case eState.WAIT_FOR_OPEN:
                break;

            case eState.OPENING_GIFT:
                {
                    // The reward is only granted once the opening clip has finished. The full
                    // amount is stored as deferred currency and saved before any coin moves, and
                    // UpdateCoinSpaff clears it to 0 when it ends.
                    if (!m_BoxAnimation.isPlaying)
                    {
                        m_CoinsWonText.text = "0";

                        cMasterManager.GetInstance().m_FreeGiftManager.AwardFreeGiftCoins(m_nRewardGiven, false);

						cSaveDataComponent_Player.GetInstance().SetDeferredCurrency(m_nRewardGiven);
						cSaveDataManager.GetInstance().SaveGame();

                        SetState(cGiftScreen.eState.COIN_SPAFF);
                    }
                }
                break;

            case eState.COIN_SPAFF:
                {
					if (!UpdateCoinSpaff())
                    {
                        SetState(cGiftScreen.eState.COMPLETE);
                    }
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
				{
					m_Reward.SetActive(false);
					m_PlayButton.SetActive(false);
					
					m_FreeGiftButton.SetActive(false);

					// Grab the Free Gift.
					cMasterManager.GetInstance().m_FreeGiftManager.GetGiftReward(out m_nRewardGiven);

					m_CoinsWonText.text = "0";

					m_BoxAnimation.Play(cGiftScreen.BOX_ANIM_IDLE);
				}
				break;

            case eState.WAIT_FOR_OPEN:
                {
                    m_FreeGiftButton.SetActive(true);
                }
                break;

            case eState.OPENING_GIFT:
                {
                    m_BackButton.SetActive(false);
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.FREE_GIFT_OPENING);
                    m_BoxAnimation.Play(cGiftScreen.BOX_ANIM_OPEN);

                    m_FreeGiftButton.SetActive(false);
                }
                break;


            case eState.COIN_SPAFF:
                {
                    // Calc Number of seconds per coin.
					float fSpaffingTimeRatio = ((float)m_nRewardGiven - 10f) / (250f - 10f);

					float fSpaffingTime = m_MinDuration + (fSpaffingTimeRatio * (m_MaxDuration - m_MinDuration));

					// Uses integer division with at least one coin. A reward of 130 at 5 per coin
					// gives 26 coins, and a reward of 3 gives 0, which is raised to 1.
					m_CoinsToSpaff = Mathf.Max(1, m_nRewardGiven / m_CoinsPerVisualCoin);
					m_SecondsPerCoin = fSpaffingTime / m_CoinsToSpaff;

                    // Equals fSpaffingTime apart from float rounding, so the counter and the
                    // spawning finish together.
                    m_TotalSpaffTime = m_SecondsPerCoin * m_CoinsToSpaff;

					m_CoinSpawnTimer = 0.0f;
					m_CoinCounterTimer = 0.0f;
					m_CoinsDisplayedOnCounter = 0;

					m_CoinsWonText.text = "0";

					m_Reward.SetActive(true);
                }
                break;


            case eState.COMPLETE:
                {
                    m_PlayButton.SetActive(true);
                    m_BackButton.SetActive(true);
                }
                break;
        }

        m_State = newState;
    }

	public void ButtonWasPressed(cButton.eButton button)
	{
		if(button == cButton.eButton.FREE_GIFT_COLLECT)
		{
			// Presses outside WAIT_FOR_OPEN are ignored, so a second tap during opening cannot
			// restart the clip.
			if(m_State == eState.WAIT_FOR_OPEN)
			{
				SetState(cGiftScreen.eState.OPENING_GIFT);
			}
		}
	}

	private bool UpdateCoinSpaff()
	{
		m_CoinCounterTimer += Time.deltaTime;

		// InverseLerp clamps to 0..1, so the counter stops at the reward. With 130 coins over 2
		// seconds, a timer of 1 second shows 65.
		float coinSpaffTimeRatio = Mathf.InverseLerp(0.0f, m_TotalSpaffTime, m_CoinCounterTimer);

		m_CoinCounter = Mathf.Lerp(0, m_nRewardGiven, coinSpaffTimeRatio);

		// The text is only rebuilt when the rounded value changes, not on every frame.
		if(Mathf.RoundToInt(m_CoinCounter) != m_CoinsDisplayedOnCounter)
		{
			m_CoinsDisplayedOnCounter = Mathf.RoundToInt(m_CoinCounter);
            if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
            {
                m_CoinsWonText.text = m_CoinsDisplayedOnCounter.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
            }
            else
            {
                m_CoinsWonText.text = m_CoinsDisplayedOnCounter.ToString();
            }
		}

		if(m_CoinsToSpaff > 0)
		{
			m_CoinSpawnTimer += Time.deltaTime;

			bool bStartedCounting = false;

			// The loop spawns several coins in one long frame so the spawn rate keeps pace. The
			// leftover time is handed to each spawned object.
			while(m_CoinsToSpaff > 0 && m_CoinSpawnTimer > m_SecondsPerCoin)
			{
				m_CoinSpawnTimer -= m_SecondsPerCoin;
				m_CoinsToSpaff--;

				m_CoinsBeingSpaffed++;

				cMasterManager.GetInstance().m_GameManager.Activate3DUIObject(cUI_3D_Object.eType.GIFT_BOX_COIN, m_CoinSpawnTimer);

				// bStartedCounting is local, so the start sound plays once in each frame that
				// spawns any coins.
				if(!bStartedCounting)
				{
					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.COIN_TICKING_UP_START, 0.0f, false);
					bStartedCounting = true;
				}
			}

			return true;
		}
        else
        {
            // After the last spawn, the screen finishes one second past the total time, or sooner
            // once every spawned coin is collected and the counter shows the full reward.
            if (m_CoinCounterTimer >= m_TotalSpaffTime + 1 || (m_CoinsBeingSpaffed <= 0 && m_CoinsDisplayedOnCounter == m_nRewardGiven))
            {
                if (m_CoinsBeingSpaffed > 0 || m_CoinsDisplayedOnCounter != m_nRewardGiven)
                {
                    // Only reached when the one-second timeout ended the display with coins still
                    // out or the counter short.
                    Debug.Log("CBS:" + m_CoinsBeingSpaffed + " CDOC:" + m_CoinsDisplayedOnCounter);
                }

                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.COIN_TICKING_UP_END);
				cSaveDataComponent_Player.GetInstance().SetDeferredCurrency(0);

                return false;
            }
        }

        return true;
	}

	public void CoinCollected()
	{
		// Each collected coin adds m_CoinsPerVisualCoin to the deferred currency that was set to
		// the reward when the gift opened.
		m_CoinsBeingSpaffed--;

		cMasterManager.GetInstance().m_PlayerSave.AddDeferredCurrency(m_CoinsPerVisualCoin);
	}


    private bool CheckForTap()
    {
        Camera uiCamera = cMasterManager.GetInstance().m_UIManager.m_UICamera;

        float halfCameraHeight = uiCamera.orthographicSize;
        float halfCameraWidth = halfCameraHeight * uiCamera.aspect;

        float boxMaxScreenX = halfCameraWidth * 0.5f * 1.5f;

        float boxMaxScreenY = halfCameraHeight * 0.5f;
        float boxMinScreenY = halfCameraHeight * -0.5f;

        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);

            if(t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
            {
                Ray pointerRay = uiCamera.ScreenPointToRay(t.position);
                pointerRay.origin -= uiCamera.transform.position;

                m_PressedOnBox = (Mathf.Abs(pointerRay.origin.x) < boxMaxScreenX && pointerRay.origin.y < boxMaxScreenY && pointerRay.origin.y > boxMinScreenY) ? true : false;
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                if(m_PressedOnBox == true)
                {
                    Ray pointerRay = uiCamera.ScreenPointToRay(t.position);
                    pointerRay.origin -= uiCamera.transform.position;

                    return (Mathf.Abs(pointerRay.origin.x) < boxMaxScreenX && pointerRay.origin.y < boxMaxScreenY && pointerRay.origin.y > boxMinScreenY) ? true : false;
                }
            }
        }

        return false;
    }

}
