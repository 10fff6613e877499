/*
 * Drives the end-of-run results page: once initialised, enabling it reads this run's pending
 * llama-pod score from save data and works out the current pod cost. It then either sets up a
 * timed count-up or snaps the score text and progress bar straight to their final values. Each
 * frame, Update refreshes the free-gift countdown and, while the count-up runs, advances
 * UpdateLlamaPod, which scales the shown score and bar by elapsed time and starts the LLAMA_POD
 * game state when the bar fills. The equipped character is reparented under m_LlamaHolder on
 * enable and is handed back by RelinquishCharacter, and AllowInput is false while counting.
 */
using UnityEngine;
using ElneRex;
using I2.Loc;
using TMPro;
using System;
using ElneRex.SaveData;

public class cResultsScreen : cScreenInitialiser
{
    public RectTransform    m_LlamaPodProgressBar ;
    /// <summary>
    /// Width the bar gets at full progress; the bar's width is always progress (0 to 1) times this
    /// value.
    /// </summary>
    public float            m_LlamaPodMaxWidth ;
    public TextMeshProUGUI  m_ScoreText ;
    public GameObject       m_FreeGiftButton;
    public TextMeshProUGUI  m_FreeGiftText;
    public GameObject       m_GachaButton ;
    public GameObject       m_NoGachaButton ;
    public TextMeshProUGUI  m_GachaText ;
    public GameObject       m_LlamaHolder ;
    public GameObject       m_AchievementNotification ;
    public GameObject       m_PlayButton ;
    /// <summary>
    /// Count-up speed multipliers while the screen is touched: this one applies when no pod will
    /// complete, so a held touch skips such a run faster.
    /// </summary>
    public float            m_NoPodPressSpeedMul = 8.0f ;
    public float            m_PodPressSpeedMul = 2.0f ;

    /// <summary>
    /// Score shown in the score text; it also sets how long the count-up lasts.
    /// </summary>
    [HideInInspector]
    public int              m_PlayerScore ;
    /// <summary>
    /// Score added to llama-pod progress during the count-up, as opposed to the displayed score.
    /// </summary>
    [HideInInspector]
    public int              m_PlayerScoreUnranked ;

    /// <summary>
    /// Reused buffer for the HH:MM:SS free-gift countdown text.
    /// </summary>
    private cSpeedString    m_FreeGiftTimerString;

    /// <summary>
    /// Last seconds value rendered, so the countdown text is rebuilt only when the second changes.
    /// </summary>
    private int             m_FreeGiftSecs = 0;

    private GameObject      m_HijackedLlama ;
    private bool            m_UpdatingLlamaPod ;
    /// <summary>
    /// Pod progress before this run's score is added; the tween adds to this.
    /// </summary>
    private int             m_LlamaPodProgressStart ;
    /// <summary>
    /// Total count-up duration; m_LlamaPodCountTimer below is the elapsed time, advanced by
    /// deltaTime times m_LlamaPodSpeedMul.
    /// </summary>
    private float           m_LlamaPodCountTime ;
    private float           m_LlamaPodCountTimer ;
    /// <summary>
    /// Score needed for the next pod, already scaled by the score multiplier.
    /// </summary>
    private int             m_CurrentLlamaPodCost ;
    private bool            m_WillCompleteLlamaPod ;
    /// <summary>
    /// Reset to 1 at the start of every Update, so a speed-up lasts only while a touch is held.
    /// </summary>
    private float           m_LlamaPodSpeedMul ;


    private void Awake()
    {
        //Register us with the ui-manager
        cMasterManager.GetInstance().m_UIManager.m_ResultsScreen = this;
    }

    /// <summary>
    /// Depth-first: sets the layer on the object and every descendant, so the whole character
    /// renders on the chosen layer.
    /// </summary>
    void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetLayerRecursively(t.GetChild(i).gameObject, layer);
    }

    public override void OnEnable()
    {
        if (m_bInitialised)
        {
            TickFreeGiftTimer();

            cSaveDataComponent_Player.cSaveDataPlayer playerSaveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
            cTweakablesManager tweaks = cMasterManager.GetInstance().m_TweakablesManager;
            // Returning here skips everything below, including base.OnEnable at the end.
            if (cMasterManager.GetInstance().m_GameManager == null)
                return;

            int currency = playerSaveData.GetCurrency();
            int gachaCost = tweaks.m_GachaCost;

            //Prepare us to tween the llama-pod progress meter.
            m_UpdatingLlamaPod = true;
            m_LlamaPodProgressStart = playerSaveData.GetLlamaPodProgress();
            // Whether this pending score is above zero decides between tweening the meter and
            // snapping it.
            int llamaPodPendingScore = playerSaveData.ConsumeLlamaPodPendingScore();
            int llamaPodsCollected = playerSaveData.GetStatAsInt(cSaveDataComponent_Player.eStats.LLAMAPOD_COLLECTED, cSaveDataComponent_Player.eStatType.SAVE_STAT);
            // Cost grows by one increment per pod collected: target 1000, increment 500 and 2 pods
            // gives 2000, then a score multiplier of 10 gives 20000.
            m_CurrentLlamaPodCost = cMasterManager.GetInstance().m_TweakablesManager.m_LlamaPodScoreTarget + (llamaPodsCollected * cMasterManager.GetInstance().m_TweakablesManager.m_LlamaPodScoreIncrement);
            m_CurrentLlamaPodCost *= tweaks.m_ScoreMultiplier;
            // Decided up front so Update can choose the touch speed and whether to show Play when
            // counting ends.
            m_WillCompleteLlamaPod = (m_LlamaPodProgressStart + llamaPodPendingScore) >= m_CurrentLlamaPodCost;

            if (llamaPodPendingScore > 0)
            {
                cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial ( cTutorialManager.eTutorialIndex.TUTORIAL_LLAMAPOD );

                //Auto save for the llama pod!
                ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();

                // Duration is the score divided by rate times multiplier, capped at the maximum
                // and raised to at least 0.5 s unless zero; for example score 3000, rate 100 and
                // multiplier 10 give 3 s.
                m_LlamaPodCountTime = m_PlayerScore / (tweaks.m_LLamaPodScoreTimerRate * tweaks.m_ScoreMultiplier);
                m_LlamaPodCountTime = Mathf.Min(m_LlamaPodCountTime, tweaks.m_LLamaPodMaxScoreTimer);
                // A zero duration is kept so UpdateLlamaPod ends the tween on its first frame.
                if (m_LlamaPodCountTime != 0)
                    m_LlamaPodCountTime = Mathf.Max(m_LlamaPodCountTime, 0.5f);
                m_LlamaPodCountTimer = 0;
                // The score counts up from zero and Play stays hidden until Update sees the
                // count-up finish.
                m_ScoreText.text = "0";
                m_PlayButton.SetActive ( false ) ;
            }
            else
            {
                // A run with no game score clears both scores, so the snapped display and bar
                // reflect nothing gained.
                if (cMasterManager.GetInstance().m_GameManager.GetScore() == 0)
                {
                    //No score this run, set score to 0!
                    m_PlayerScore = 0;
                    m_PlayerScoreUnranked = 0;
                }

                //Slam the llama-pod meter into place!
                m_UpdatingLlamaPod = false;
                // "N0" with the culture from RalsaTro adds digit grouping, for example 12345 shown
                // as 12,345 in an English culture.
                if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                {
                    m_ScoreText.text = m_PlayerScore.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
                }
                else
                {
                    m_ScoreText.text = m_PlayerScore.ToString();
                }
                // Without a tween, the bar shows only the progress held before this run, clamped
                // to full width.
                float progress = Mathf.Min ( m_LlamaPodProgressStart / (float)m_CurrentLlamaPodCost, 1.0f ) ;
                Vector2 newSize = m_LlamaPodProgressBar.sizeDelta;
                newSize.x = progress * m_LlamaPodMaxWidth;
                m_LlamaPodProgressBar.sizeDelta = newSize;
                m_PlayButton.SetActive ( true ) ;
            }

            //Activate the gacha tutorial if we've finished the llama pod tutorial, won't complete the
            //llama pod, and can afford to grab a gacha
            if (false == m_WillCompleteLlamaPod &&
                true == cMasterManager.GetInstance().m_TutorialManager.IsTutorialCompleted(cTutorialManager.eTutorialIndex.TUTORIAL_LLAMAPOD) &&
                cSaveDataComponent_Player.GetInstance().GetCurrency(false) >= cMasterManager.GetInstance().m_TweakablesManager.m_GachaCost)
            {
                cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_GACHA);
            }
            //Take the character as our own!
            m_HijackedLlama = cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacter() ;
            // Parenting with worldPositionStays false and then resetting the local transform puts
            // the character exactly at the holder's origin, unrotated and unscaled.
            m_HijackedLlama.transform.SetParent ( m_LlamaHolder.transform, false ) ;
            m_HijackedLlama.transform.localPosition = Vector3.zero ;
            m_HijackedLlama.transform.localEulerAngles = Vector3.zero ;
            m_HijackedLlama.transform.localScale = Vector3.one ;
            // Moves the whole character onto the menu character layer for this screen.
            SetLayerRecursively ( m_HijackedLlama, (int) cMasterManager.eUnityLayer.CHARACTER_MENU ) ;
            m_HijackedLlama.SetActive ( true ) ;

            //Display the gacha message. "WIN A LLAMA or BUY A LLAMA!"
            if (currency >= gachaCost)
            {
                m_GachaButton.SetActive ( true ) ;
                m_NoGachaButton.SetActive ( false ) ;
                m_GachaText.text = ScriptLocalization.UI_Results.WIN_A_LLAMA ;
            }
            else
            {
                m_GachaButton.SetActive ( false ) ;
                m_NoGachaButton.SetActive ( true ) ;
                int costLeft = gachaCost - currency ;
                // costLeft is at least 1 here because currency is below the cost; the singular
                // text is used only when exactly one coin is missing, and for example cost 100
                // with 70 coins shows 30.
                string coinsToGo = (costLeft > 1) ? ScriptLocalization.UI_Results.COINS_TO_GO : ScriptLocalization.UI_Results.COIN_TO_GO ;
                m_GachaText.text = coinsToGo.Replace ( "[amount]", costLeft.ToString() ) ;
            }

            //Let the character know we've finished the level
            if (null != cMasterManager.GetInstance().m_CharacterManager)
            {
                cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.TriggerResultsAnim() ;
            }

            //See if we have a new achievement to view
            bool hasNewAchievement = cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_ACHIEVEMENT_TO_SEE);
            // The notification's visibility follows the saved new-achievement flag.
            m_AchievementNotification.SetActive(hasNewAchievement);
        }
        base.OnEnable();
    }

    /// <summary>
    /// Reverses the reparenting done in OnEnable, returning the character under the character
    /// manager on the CHARACTER layer and hiding it; m_HijackedLlama is set only in OnEnable.
    /// </summary>
    public void    RelinquishCharacter()
    {
        //Re-organise the llama for the main menus
        m_HijackedLlama.transform.SetParent ( cMasterManager.GetInstance().m_CharacterManager.transform, false ) ;
        m_HijackedLlama.transform.localPosition = Vector3.zero ;
        m_HijackedLlama.transform.localEulerAngles = Vector3.zero ;
        m_HijackedLlama.transform.localScale = Vector3.one ;
        SetLayerRecursively ( m_HijackedLlama, (int) cMasterManager.eUnityLayer.CHARACTER ) ;
        m_HijackedLlama.SetActive ( false ) ;
    }

    void    Update()
    {
        m_LlamaPodSpeedMul = 1.0f ;

        TickFreeGiftTimer();

        if (m_UpdatingLlamaPod)
        {
            // Only the first touch counts, and Ended or Canceled phases leave the multiplier at 1.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch ( 0 ) ;
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        m_LlamaPodSpeedMul = m_WillCompleteLlamaPod ? m_PodPressSpeedMul : m_NoPodPressSpeedMul ;
                        break ;
                }
            }

            UpdateLlamaPod();
        } else if (m_WillCompleteLlamaPod == false && m_PlayButton.activeSelf == false) {
            cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP);
            m_PlayButton.SetActive(true);
        }
    }

    /// <summary>
    /// Formats the seconds left as zero-padded HH:MM:SS, so 3725 becomes 01:02:05; hours do not
    /// wrap. While time remains the text shows and the button hides; at zero or below the button
    /// shows and the text hides.
    /// </summary>
    private void TickFreeGiftTimer()
    {
        int seconds = cMasterManager.GetInstance().m_FreeGiftManager.GetTimeTillNextFreeGift();
        if (seconds > 0)
        {
            if (m_FreeGiftSecs != seconds)
            {
                m_FreeGiftTimerString.Clear();
                int hrs = seconds / 3600;
                if (hrs < 10)
                {
                    m_FreeGiftTimerString.Append("0");
                }
                m_FreeGiftTimerString.Append(hrs);
                m_FreeGiftTimerString.Append(":");
                int min = (seconds / 60) % 60;
                if (min < 10)
                {
                    m_FreeGiftTimerString.Append("0");
                }
                m_FreeGiftTimerString.Append(min);
                m_FreeGiftTimerString.Append(":");
                int sec = seconds % 60;
                if (sec < 10)
                {
                    m_FreeGiftTimerString.Append("0");
                }
                m_FreeGiftTimerString.Append(sec);
                m_FreeGiftText.SetText(m_FreeGiftTimerString.string_base);
                m_FreeGiftSecs = seconds;
            }

            // Checking the current state first avoids calling SetActive or enabled every frame.
            if (m_FreeGiftButton.activeInHierarchy == true)
            {
                m_FreeGiftButton.SetActive(false);
            }
            if (m_FreeGiftText.isActiveAndEnabled == false)
            {
                m_FreeGiftText.enabled = true;
            }
        }
        else
        {
            if (m_FreeGiftButton.activeInHierarchy == false)
            {
                m_FreeGiftButton.SetActive(true);
            }
            if (m_FreeGiftText.isActiveAndEnabled == true)
            {
                m_FreeGiftText.enabled = false;
            }
        }
    }

    //Tweens the llama-pod progress meter.
    void    UpdateLlamaPod()
    {
        //Escape while the llama pod tutorial waits for the player to tap on!
        if (cMasterManager.GetInstance().m_TutorialManager.GetCurrentLlamaPodState() == cTutorialManager.eLlamaPodState.STATE_LLAMAPOD_WAIT_FOR_INPUT)
            return ;

        // The timer is zero only on the first counting frame, so the count-up sound is started
        // once, and not for a zero-length count.
        if (m_LlamaPodCountTimer == 0)
        {
            if (m_LlamaPodCountTime > 0)
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCORE_COUNTUP, null, false, -1, 1.0f);
            }
        }

        m_LlamaPodCountTimer += Time.deltaTime * m_LlamaPodSpeedMul ;
        int addedScore = 0;
        int displayedScore = 0;
        int addedLlamePodProgress = m_LlamaPodProgressStart ;
        if (m_LlamaPodCountTime > 0)
        {
            float normalizedProgress = Mathf.Min(m_LlamaPodCountTimer / m_LlamaPodCountTime, 1.0f);
            // Pod progress uses the unranked score and the display uses the ranked one; unranked
            // 400 at halfway adds 200.
            addedScore = Mathf.RoundToInt((m_PlayerScoreUnranked) * normalizedProgress);
            displayedScore = Mathf.RoundToInt((m_PlayerScore) * normalizedProgress);
            addedLlamePodProgress += addedScore;
            // The tween stops on the frame the normalised progress reaches 1.
            m_UpdatingLlamaPod = (normalizedProgress < 1);
        }
        else
        {
            m_UpdatingLlamaPod = false;
        }

        float llamaPodProgress = Mathf.Min ( addedLlamePodProgress / (float)m_CurrentLlamaPodCost, 1.0f ) ;
        if(cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_LLAMAPOD))
        {
        	// While the pod tutorial is active, the bar is measured against this run's unranked
        	// score instead of the pod cost.
        	llamaPodProgress = Mathf.Min ( addedLlamePodProgress / (float)m_PlayerScoreUnranked, 1.0f ) ;
        }
        Vector2 newSize = m_LlamaPodProgressBar.sizeDelta ;
        newSize.x = llamaPodProgress * m_LlamaPodMaxWidth ;
        m_LlamaPodProgressBar.sizeDelta = newSize ;
        // Checked only once counting has stopped, and Update stops calling this method after that,
        // so the pod is awarded once; the tolerance absorbs float rounding.
        if (!m_UpdatingLlamaPod && llamaPodProgress >= 0.999999f) //nice approx
        {
            //spawn the llama pod!
            cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.LLAMAPOD_COLLECTED, 1);
            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.LLAMA_POD, true);
            cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP);
        }

        // Call achievement methods to update achievements
        cMasterManager.GetInstance().m_AchievementManager.IncreasedScore(displayedScore);

        // Same culture-aware formatting as the snapped score in OnEnable.
        if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
        {
            m_ScoreText.text = displayedScore.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
        }
        else
        {
            m_ScoreText.text = displayedScore.ToString();
        }
    }

    public bool AllowInput()
    {
        // Input is blocked while the count-up tween is running.
        return (!m_UpdatingLlamaPod ) ;
    }

}
