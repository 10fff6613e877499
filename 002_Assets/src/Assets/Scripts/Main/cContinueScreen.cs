/*
 * Runs the continue countdown shown after a run ends, offering a paid continue and, at times, a
 * rewarded video through Upsight. OnEnable resets the timer, button layout and animation speed on
 * each showing once the screen is initialised. Update counts down and leaves for the leaderboard
 * at zero, but freezes while a billboard or the out-of-coin popup is up. Pressing the video button
 * prepares a billboard. Its dismissal, reported either by an Upsight event or by focus returning
 * with the destruction detector triggered, decides whether play resumes or the video option is
 * greyed out.
 */
using UnityEngine;
using UnityEngine.UI;

public class cContinueScreen : cScreenInitialiser
{
	public float	m_ContinueLength = 5.0f;

	public Image	    m_Circle;
    public GameObject   m_YesButton;
    public GameObject   m_NoButton;
    public GameObject   m_VideoButton;
    public GameObject   m_VideoGreyButton;
    public GameObject   m_PriceObject;
    public Animation    m_Animation;

    public TMPro.TextMeshProUGUI m_TimerText;
    public TMPro.TextMeshProUGUI m_PriceText;

    private int         m_ContinuesUntilVideo;

    private float   m_ContinueTimer = 0.0f;

    private float   totalRot;
    private float   originalRot;

    private bool        m_BillboardShowing = false;  // is the Upsight Billboard on screen?
    private float       m_fBillboardTimer = 0.0f;
    private bool        m_VideoButtonPressed;
    [HideInInspector]
    public static cContinueScreen     ms_Instance;

    private RectTransform   m_NoButtonTx;
    private RectTransform   m_YesButtonTx;

    private Vector2         m_NoButtonVidPos;
    private Vector2         m_NoButtonNoVidPos;
    private Vector2         m_YesButtonVidPos;
    private Vector2         m_YesButtonNoVidPos;

    void Awake()
	{
        originalRot = m_Circle.transform.localEulerAngles.z;

        // The static instance lets the static HandleYesButton reach the live screen.
        ms_Instance     = this;
        UpsightManager.billboardDidReceiveRewardEvent+=ReceivedReward;
        UpsightManager.onBillboardAppearEvent+=BillboardShowing;
        UpsightManager.onBillboardDismissEvent+=BillboardDismissed;

        // Hook up the App focus destruction code
        cUpsightDestructionDetector.Install();

        m_NoButtonTx    = m_NoButton.GetComponent<RectTransform>();
        m_YesButtonTx   = m_YesButton.GetComponent<RectTransform>();

        // The layout placed in the scene is the with-video layout; the no-video positions keep
        // each button's y and move it to x of -118 or 118.
        m_NoButtonVidPos = m_NoButtonTx.anchoredPosition;
        m_YesButtonVidPos = m_YesButtonTx.anchoredPosition;

        m_NoButtonNoVidPos = new Vector2(-118,m_NoButtonVidPos.y);
        m_YesButtonNoVidPos = new Vector2(118, m_YesButtonVidPos.y);
	}

    public override void OnEnable()
    {
        if( m_bInitialised ) 
        {
            // The setup runs only once the base initialiser has flagged the screen as initialised.
            totalRot = m_ContinueLength * 360.0f;
            m_ContinueTimer = m_ContinueLength;

            if(cMasterManager.GetInstance().m_GameManager) 
            {
                // The price is only shown when a game manager exists.
                int price = cMasterManager.GetInstance().m_PriceManager.GetItemPrice(cPriceManager.ePriceItem.PRICE_CONTINUE);
                m_PriceText.SetText("{0}", price);
            }

            // A video is offered only if billboard content is ready, the language allows it, and
            // the throttle counter has reached zero.
            bool        VideoPossible =Upsight.isContentReadyForBillboardWithScope("play_video");
            if(cMasterManager.GetInstance().m_ScoringManager.AllowVideoContinueForLanguage() == false)
            {
                VideoPossible = false;
            }

            // After a video offer the counter is set to 2, so the next two showings hide it. For
            // example: offer (counter 2), hidden (1), hidden (0), offer again. If no video was
            // possible at zero, the counter stays at zero.
            if( m_ContinuesUntilVideo>0)
            {
                VideoPossible = false;
                m_ContinuesUntilVideo--;
            }
            else if( VideoPossible)
            {
                m_ContinuesUntilVideo = 2;
            }

            m_NoButtonTx.anchoredPosition = VideoPossible ? m_NoButtonVidPos : m_NoButtonNoVidPos;
            m_YesButtonTx.anchoredPosition = VideoPossible ? m_YesButtonVidPos : m_YesButtonNoVidPos;

            m_VideoGreyButton.SetActive(false);
            m_VideoButton.SetActive(VideoPossible);
            m_YesButton.SetActive(true);

            // Rounding up means 4.2 seconds left shows as 5.
            m_TimerText.SetText("{0}", Mathf.CeilToInt(m_ContinueTimer));

            float   clipLength = m_Animation["ContinueScreen_Timer_Countdown"].length;
            // Scaling the speed makes the clip end together with the timer. For example, a 2
            // second clip over 5 seconds plays at 0.4.
            m_Animation["ContinueScreen_Timer_Countdown"].speed = clipLength / m_ContinueLength;

            m_VideoButtonPressed = false;
            cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.RESULTS_STING);
            cAudioManager.GetInstance().QueueMusic(cAudioManager.eMusic.TITLE_LOOP);
        }

        base.OnEnable();
    }


	// Update is called once per frame
	void Update()
	{
        if( m_BillboardShowing)
        {
            // Unscaled time keeps measuring the billboard even if the game's time scale is zero.
            m_fBillboardTimer += Time.unscaledDeltaTime;
            m_Animation["ContinueScreen_Timer_Countdown"].speed =0;
            return;
        }
        // Early return for popup screens
        if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.POPUP_OUTOFCOIN_SCREEN))
        {
            m_Animation["ContinueScreen_Timer_Countdown"].speed = 0;
            return;
        }

        // A speed of zero means an earlier pause froze the clip, so the normal speed is restored.
        if ( m_Animation["ContinueScreen_Timer_Countdown"].speed == 0)
        {
            float clipLength = m_Animation["ContinueScreen_Timer_Countdown"].length;
            m_Animation["ContinueScreen_Timer_Countdown"].speed = clipLength / m_ContinueLength;
        }

            if ( m_ContinueTimer>0.0f)
            {
                m_ContinueTimer -= Time.deltaTime;
                m_TimerText.SetText("{0}",	Mathf.CeilToInt(m_ContinueTimer));

                // Clamping to zero together with the outer check means Exit is called only once
                // per countdown.
                if ( m_ContinueTimer<=0.0f)
                {
                    m_ContinueTimer = 0.0f;

                    Exit();
                }
            }
}


	public        static        bool HandleYesButton()
	{
	    // Returns false when no continue screen has been created.
	    if ( ms_Instance==null)
	    {
	        return	false;
	    }

            // Resetting the detector before preparing the video means the focus-resume check only
            // reacts to this billboard.
            cUpsightDestructionDetector.Reset();
            Upsight.prepareBillboard("play_video");
            ms_Instance.m_VideoButtonPressed = true;

	    return	true;
	}
	private void ReceivedReward(UpsightReward reward)
	{
        // Continue games do not get a reward
    }

    private        void    BillboardShowing( string scope)
    {
        m_fBillboardTimer = 0.0f;
        m_BillboardShowing = true;
    }

    private	void	BillboardDismissed( string scope)
    {
    	// This could be due to screen timeout being reset, so ensure it is the screen on
        if (!gameObject.activeInHierarchy)
        {
			m_BillboardShowing = false;
        }
        else
        {
            onBillboardNoLongerShowing();
        }
	}

    void OnApplicationPause( bool paused )
    {
        // -we detect when we resume focus due to closing the Upsight billboard
        if(!paused)
        {
            // Dismiss Dialog
            if (cUpsightDestructionDetector.Detected() &&
                (m_VideoButtonPressed == true))
            {
                onBillboardNoLongerShowing();
            }

            // Reset
            cUpsightDestructionDetector.Reset();
        }
    }

    private void onBillboardNoLongerShowing()
    {

        float displayedTime = cUpsightDestructionDetector.GetDisplayedTime(m_fBillboardTimer);
        m_BillboardShowing = false;

        // More than one second displayed counts as a watched video, so the run resumes and the
        // continue is recorded.
        if (displayedTime > 1.0f)
        {
            // Billboard was shown and successfully closed
            cMasterManager.GetInstance().m_GameManager.StartState( cGameManager.eState.PLAYING, true);
            cMasterManager.GetInstance().m_AchievementManager.UseAContinue();
            cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.USED_CONTINUE, 1);
            cMasterManager.GetInstance().m_GameManager.UpdateInGameMusic(true);
        }
        else
        {
            // Billboard was closed within 1 second - treat as a failed video

            m_VideoButton.SetActive(false);
            m_VideoGreyButton.SetActive(true);
            m_PriceObject.SetActive(true);
            m_YesButton.SetActive(true);
            // The video button is swapped for its grey version, leaving the paid continue as the
            // option shown.
            Upsight.destroyBillboard("play_video");     // ensure the video is destroyed
        }
    }

    private	void	Exit()
	{
	// Running out of time ends the run and moves to the leaderboard state.
	cMasterManager.GetInstance().m_GameManager.StartState( cGameManager.eState.LEADERBOARD, true);
	}
}
