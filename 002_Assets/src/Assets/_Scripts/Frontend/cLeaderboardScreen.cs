/*
 * Runs the end-of-run leaderboard screen. On refresh it takes the run's score, applies the scoring
 * manager's multiplier, and submits it to the high-score table. If the score places on the table,
 * a four-row excerpt with three-letter name entry is shown; otherwise the full table is shown.
 * Update then animates the displayed score: first up to the raw score, then, after a pause, up to
 * the multiplied score. When the animation finishes it checks for a new rank and finally reveals
 * the play button. AttemptToContinue saves the entered name, after a profanity check, and moves
 * the game to the results state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ElneRex;
using ElneRex.SaveData;

public class cLeaderboardScreen : cScreenInitialiser {
    public GameObject m_HighScoreTextHolder;
    public TextMeshProUGUI m_HighScoreText;
    public GameObject m_NewHighScoreText;
    public GameObject m_FullScoreTextHolder;
    public TextMeshProUGUI m_FullScoreText;
    public Image m_RankIcon;
    public Image m_FullRankIcon;
    public cNameEntryButton m_Letter1Button;
    public cNameEntryButton m_Letter2Button;
    public cNameEntryButton m_Letter3Button;
    public GameObject m_PlayButton;
    public GameObject m_NameEntryHolder;

    /// <summary>
    /// Layout values for the name-entry excerpt, used both in Awake and in RefreshScores. Rows step
    /// down by the spacing from the start Y. The separator space is extra gap inserted below the
    /// top row when the new score sits far enough down the table.
    /// </summary>
    public GameObject m_NameEntryLeaderboard;
    public float m_NameEntryLeaderboardStartY;
    public float m_NameEntryLeaderboardSpacing;
    public float m_NameEntryLeaderboardSeparatorSpace;

    public GameObject m_FullLeaderboard;
    public float m_FullLeaderboardStartY;
    public float m_FullLeaderboardSpacing;

    public GameObject m_LeaderboardEntryPrefab;
    public GameObject m_LeaderboardSeparatorPrefab;
    /// <summary>
    /// The plain colour and size set is applied to ordinary rows. The "New" set is applied only to
    /// the excerpt row holding the score being entered.
    /// </summary>
    public Color m_ScoreBannerColour;
    public Color m_ScoreTextColour;
    public int m_ScoreTextSize;
    public Color m_ScoreBannerColourNew;
    public Color m_ScoreTextColourNew;
    public int m_ScoreTextSizeNew;

    /// <summary>
    /// Current step of the score animation. It is changed through SetCountUpstate so each state's
    /// timers are prepared on entry.
    /// </summary>
    public eCountUpState m_CountUpState;

    /// <summary>
    /// m_UpdatingScore is true while the count-up animation runs. m_WasUpdating stays true until
    /// Update has run the rank check once after the animation stops.
    /// </summary>
    bool m_UpdatingScore = false;
    bool m_WasUpdating = false;
    /// <summary>
    /// Total duration of the current count-up phase, and the time elapsed in that phase, both in
    /// seconds.
    /// </summary>
    float m_ScoreCountTime = 0.0f;
    float m_ScoreCountTimer = 0.0f;
    int m_PlayerScore = 0;
    /// <summary>
    /// Raw run score multiplied by the scoring manager's multiplier and rounded. This is the value
    /// submitted to the table and handed to the results screen.
    /// </summary>
    int m_PlayerScoreMultiplied = 0;
    /// <summary>
    /// Table position returned for this run's score. Values from 0 up to NUM_HIGH_SCORES minus one
    /// mean the score placed; -1 is the value it is reset to after continuing.
    /// </summary>
    int m_CurrentlyEnteringIndex = -1;
    /// <summary>
    /// The four rows of the name-entry excerpt: row 0 is always the top score and rows 1 to 3 show
    /// a consecutive slice around the new entry.
    /// </summary>
    cLeaderboardEntry[] m_LeaderboardEntries;
    cLeaderboardEntry[] m_FullLeaderboardEntries;
    GameObject m_Separator;
    RectTransform m_LeaderboardTransform;
    RectTransform m_FullLeaderboardTransform;
    bool m_bNewHighScore = false;
    cLeaderboardEntry m_CurrentEntry;

    /// <summary>
    /// Starting x of the two score labels, captured in Awake. RefreshScores can restore these after
    /// centring the labels for players with no rank.
    /// </summary>
    float m_OriginalScoreX = 0;
    float m_OriginalFullScoreX = 0;

    /// <summary>
    /// Set only while RefreshAsScoresHaveChanged redraws the screen. It stops RefreshScores from
    /// resubmitting the score, recording analytics, or touching the rank icons, and it makes the
    /// count-up finish at once.
    /// </summary>
    bool m_BlockPostScore = false;

    /// <summary>
    /// Seconds left in the pause between the raw count-up and the multiplier count-up.
    /// </summary>
    float m_ShowMultiplierDelayTimer = 0.0f;

    /// <summary>
    /// States run in declaration order. COUNTING_UP can skip straight to DONE when there is no
    /// positive rank.
    /// </summary>
    public enum eCountUpState
    {
        STATE_COUNTING_UP,
        STATE_SHOWING_MULTIPLIER,
        STATE_MULTIPLIER_COUNT_UP,
        STATE_DONE
    };

    /// <summary>
    /// Builds every row once so later refreshes only reposition and repaint them. It must run
    /// before any refresh because RefreshScores indexes these arrays.
    /// </summary>
    void Awake()
    {
        cMasterManager.GetInstance().m_ScoringManager.m_LeaderboardScreen = this;

        m_OriginalScoreX = m_HighScoreText.rectTransform.localPosition.x;
        m_OriginalFullScoreX = m_FullScoreText.rectTransform.localPosition.x;

        // The name-entry excerpt always has exactly four rows; RefreshScores relies on the indices
        // 0 to 3.
        m_LeaderboardEntries = new cLeaderboardEntry[4];
        m_FullLeaderboardEntries = new cLeaderboardEntry[cSaveDataComponent_HighScores.NUM_HIGH_SCORES];

        m_FullLeaderboardTransform = m_FullLeaderboard.GetComponent<RectTransform>();
        // Rows are offset by half the container height so the start Y is measured from the
        // container's edge rather than its centre.
        float fFullHalfY = m_FullLeaderboardTransform.rect.height * 0.5f;

        m_LeaderboardTransform = m_NameEntryLeaderboard.GetComponent<RectTransform>();
        float fHalfY = m_LeaderboardTransform.rect.height * 0.5f;

        for (int i = 0; i < 4; i++)
        {
            GameObject nextEntry = Instantiate(m_LeaderboardEntryPrefab);
            nextEntry.transform.SetParent(m_NameEntryLeaderboard.transform, false);
            // Initial row positions. RefreshScores later moves rows 1 to 3 but leaves row 0 where
            // it is placed here.
            nextEntry.transform.localPosition = new Vector3(0.0f, m_NameEntryLeaderboardStartY + m_NameEntryLeaderboardSpacing * i + fHalfY, 0.0f);
            nextEntry.transform.localEulerAngles = Vector3.zero;
            nextEntry.transform.localScale = Vector3.one;

            m_LeaderboardEntries[i] = nextEntry.GetComponent<cLeaderboardEntry>();
        }

        for (int i = 0; i < cSaveDataComponent_HighScores.NUM_HIGH_SCORES; i++)
        {
            GameObject nextEntry = Instantiate(m_LeaderboardEntryPrefab);
            nextEntry.transform.SetParent(m_FullLeaderboard.transform, false);
            nextEntry.transform.localPosition = new Vector3(0.0f, m_FullLeaderboardStartY + m_FullLeaderboardSpacing * i + fFullHalfY, 0.0f);
            nextEntry.transform.localEulerAngles = Vector3.zero;
            nextEntry.transform.localScale = Vector3.one;

            m_FullLeaderboardEntries[i] = nextEntry.GetComponent<cLeaderboardEntry>();
            // Full-table rows map one-to-one onto table positions. RefreshScores reasserts this
            // mapping on every refresh.
            m_FullLeaderboardEntries[i].m_ScoreIndex = i;
        }

        m_Separator = Instantiate(m_LeaderboardSeparatorPrefab);
        m_Separator.transform.SetParent(m_NameEntryLeaderboard.transform, false);
        // The separator sits midway in the extra gap below row 0. It is shown only when the
        // excerpt skips positions.
        m_Separator.transform.localPosition = new Vector3(0.0f, m_NameEntryLeaderboardStartY + m_NameEntryLeaderboardSpacing * 0.5f + m_NameEntryLeaderboardSeparatorSpace * 0.5f + fHalfY, 0.0f);
        m_Separator.transform.localEulerAngles = Vector3.zero;
        m_Separator.transform.localScale = Vector3.one;

        m_CountUpState = eCountUpState.STATE_COUNTING_UP;
    }

    /// <summary>
    /// Redraws the screen after the stored table changes while this page is open and no transition
    /// is running. No score is submitted during the redraw.
    /// </summary>
    public void RefreshAsScoresHaveChanged(int nAdditionalScores)
    {
        if (cMasterManager.GetInstance() &&
            cMasterManager.GetInstance().m_UIManager &&
            cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.LEADERBOARD_SCREEN) &&
            !cMasterManager.GetInstance().m_UIManager.IsTransitioning()
            )
        {
            m_BlockPostScore = true;
            // If new scores were added above the one being entered, shifting the index keeps the
            // highlight on the same score. An index of 0 or -1 is left unchanged.
            if (m_CurrentlyEnteringIndex > 0)
            {
                m_CurrentlyEnteringIndex += nAdditionalScores;
            }
            RefreshScores(false);
            m_BlockPostScore = false;
        }
    }

    /// <summary>
    /// Refreshes scores once the screen is initialised. It then positions the rank icon from the
    /// width of the final score text before resetting the label to zero for the count-up.
    /// </summary>
    public override void OnEnable()
    {
        if (m_bInitialised)
        {
            RefreshScores(true);
        }
        // When culture numbers are enabled, the "N0" format adds group separators using the
        // culture supplied by RalsaTro, so widths measured here match the later count-up text.
        if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
        {
            m_HighScoreText.text = m_PlayerScoreMultiplied.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
        }
        else
        {
            m_HighScoreText.text = m_PlayerScoreMultiplied.ToString();
        }

        // Forces the text to rebuild now so renderedWidth reflects the string just assigned, not
        // the previous one.
        m_HighScoreText.ForceMeshUpdate();

        Vector3 vRankIconPos = m_RankIcon.transform.localPosition;
        // The icon is placed half the text width plus 61 units left of centre. For example, a
        // rendered width of 200 gives an x of -100 - 61 = -161.
        vRankIconPos.x = -(m_HighScoreText.renderedWidth * 0.5f) - 61;
        m_RankIcon.transform.localPosition = vRankIconPos;

        // The count-up in Update starts from zero, so the measured final value is replaced
        // straight away.
        m_HighScoreText.text = "0";

        base.OnEnable();
    }

    /// <summary>
    /// Submits the run's score unless blocked, then shows either the name-entry excerpt or the full
    /// table and prepares the count-up. When bShowUpsight is true, Upsight is told about a new high
    /// score.
    /// </summary>
    private void RefreshScores(bool bShowUpsight)
	{
        cTweakablesManager tweakables = cMasterManager.GetInstance().m_TweakablesManager;

        // Update turns the play button back on only after the animation and any new-rank page are
        // finished.
        m_PlayButton.SetActive(false);

        // Only a real refresh with a game manager records the run. A redraw keeps the previous
        // m_PlayerScore values and index.
        if (cMasterManager.GetInstance().m_GameManager && !m_BlockPostScore)
        {
            cSaveDataComponent_Player.GetInstance().GetSaveData().UpdateAccumulatedScore();

            // Update the save data with this run and check the leaderboard
            cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.m_PlayerScoreUnranked = cMasterManager.GetInstance().m_GameManager.GetScore();

            m_PlayerScore = cMasterManager.GetInstance().m_GameManager.GetScore();

            // For example, a raw score of 1000 with a multiplier of 1.5 gives 1500.
            m_PlayerScoreMultiplied = Mathf.RoundToInt((float)m_PlayerScore * cMasterManager.GetInstance().m_ScoringManager.GetScoreMultiplier());

            cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.m_PlayerScore = m_PlayerScoreMultiplied;

            m_HighScoreText.text = "0";

            // TrySetHighScore's return value decides everything below: it selects the excerpt
            // layout, the highlighted row, and whether name entry appears.
            m_CurrentlyEnteringIndex = cSaveDataComponent_HighScores.GetInstance().TrySetHighScore(m_PlayerScoreMultiplied, true);

            cMasterManager.GetInstance().m_AchievementManager.PlacedOnLeaderboard(m_CurrentlyEnteringIndex);

        }

        if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
        {
            m_FullScoreText.text = m_PlayerScoreMultiplied.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
        }
        else
        {
            m_FullScoreText.text = m_PlayerScoreMultiplied.ToString();
        }

        // Only a position inside the table counts. Anything outside 0 to NUM_HIGH_SCORES minus one
        // shows the full table instead.
        m_bNewHighScore = (m_CurrentlyEnteringIndex >= 0 && m_CurrentlyEnteringIndex < cSaveDataComponent_HighScores.NUM_HIGH_SCORES);

        m_NameEntryLeaderboard.SetActive(m_bNewHighScore);
        m_NameEntryHolder.SetActive(m_bNewHighScore);
        m_HighScoreTextHolder.SetActive(m_bNewHighScore);
        m_FullLeaderboard.SetActive(!m_bNewHighScore);
        m_FullScoreTextHolder.SetActive(!m_bNewHighScore);
        // The new-best banner is independent of table placement and also shows when the score
        // equals the saved best.
        m_NewHighScoreText.SetActive(m_PlayerScoreMultiplied >= cSaveDataComponent_Player.GetInstance().GetSaveData().GetBestScore());

        if (m_bNewHighScore)
        {
            // Pre-fills the three letter buttons from the last name entered. The name must have at
            // least three characters for these Substring calls.
            string sName = cSaveDataComponent_HighScores.GetInstance().GetLastNameEntered();

            m_Letter1Button.SetCharacter(sName.Substring(0, 1));
            m_Letter2Button.SetCharacter(sName.Substring(1, 1));
            m_Letter3Button.SetCharacter(sName.Substring(2, 1));

            float fHalfY = m_LeaderboardTransform.rect.height * 0.5f;

            if (bShowUpsight)
            {
                Upsight.recordMilestoneEvent("new_highscore", null);
                Upsight.prepareBillboard("new_highscore");
            }

            // Y of excerpt row 1, one spacing below row 0's Awake position, measured from the
            // container edge.
            float fEntryY = m_NameEntryLeaderboardStartY + m_NameEntryLeaderboardSpacing + fHalfY;
            int nExtraIndex = 1;
            int nNewScoreIndex = m_CurrentlyEnteringIndex;

            // nNewScoreIndex is the excerpt row to highlight. Positions 0 to 2 map straight onto
            // rows 0 to 2, and deeper positions sit in the middle of the slice on row 2.
            if (nNewScoreIndex > 2)
            {
                nNewScoreIndex = 2;
            }

            // Position 9 goes on the last row: the slice start is capped at 7, so rows 1 to 3 show
            // positions 7, 8 and 9.
            if (m_CurrentlyEnteringIndex == 9)
            {
                nNewScoreIndex = 3;
            }

            m_LeaderboardEntries[0].m_ScoreIndex = 0;

            // From position 3 onward the slice no longer follows row 0 directly, so a separator
            // marks the skipped positions and pushes rows 1 to 3 down.
            bool bShowSeparator = m_CurrentlyEnteringIndex >= 3;

            m_Separator.SetActive(bShowSeparator);

            if (bShowSeparator)
            {
                fEntryY += m_NameEntryLeaderboardSeparatorSpace;
                // For example, position 5 gives a start of 4, so the rows show positions 0, 4, 5
                // and 6 and row 2 holds the new score. Position 9 gives min(7, 8) = 7.
                nExtraIndex = Mathf.Min(7, m_CurrentlyEnteringIndex - 1);
            }

            m_CurrentEntry = m_LeaderboardEntries[nNewScoreIndex];

            // Moves rows 1 to 3, assigns their table positions, and repaints each row. Row 0 keeps
            // its Awake position and always shows position 0.
            for (int i = 0; i < 4; i++)
            {
                if (i > 0)
                {
                    m_LeaderboardEntries[i].transform.localPosition = new Vector3(0.0f, fEntryY +(i - 1) * m_NameEntryLeaderboardSpacing, 0.0f);
                }
                
                // Without a separator nExtraIndex stays 1, so the rows show positions 0, 1, 2 and
                // 3.
                m_LeaderboardEntries[i].m_ScoreIndex = (i == 0) ? 0 : nExtraIndex + (i - 1);

                if (i == nNewScoreIndex)
                {
                    m_LeaderboardEntries[i].RefreshScore(m_ScoreTextColourNew, m_ScoreBannerColourNew, m_ScoreTextSizeNew);
                }
                else
                {
                    m_LeaderboardEntries[i].RefreshScore(m_ScoreTextColour, m_ScoreBannerColour, m_ScoreTextSize);
                }
            }

            // A zero or negative score skips the animation. Update then goes straight to the rank
            // check.
            if (m_PlayerScoreMultiplied > 0)
            {
                m_UpdatingScore = true;
            }
            else
            {
                m_UpdatingScore = false;
            }

            SetCountUpstate(eCountUpState.STATE_COUNTING_UP);
        }
        else
        {
            // Not placed: every full-table row is repositioned and repainted with the normal
            // style.
            float fFullHalfY = m_FullLeaderboardTransform.rect.height * 0.5f;

            for (int i = 0; i < cSaveDataComponent_HighScores.NUM_HIGH_SCORES; i++)
            {
                m_FullLeaderboardEntries[i].transform.localPosition = new Vector3(0.0f, m_FullLeaderboardStartY + m_FullLeaderboardSpacing * i + fFullHalfY, 0.0f);
                m_FullLeaderboardEntries[i].m_ScoreIndex = i;
                m_FullLeaderboardEntries[i].RefreshScore(m_ScoreTextColour, m_ScoreBannerColour, m_ScoreTextSize);
            }

            m_UpdatingScore = false;
            // Clearing the entry stops LateUpdate from writing letters into a row.
            m_CurrentEntry = null;
        }

        // Arms the one-off rank check that Update runs once m_UpdatingScore becomes false.
        m_WasUpdating = true;

        // Icons, label positions and analytics are changed only on a real submission, not on a
        // redraw.
        if (!m_BlockPostScore)
        {
            // A negative rank hides both icons and centres both labels at x = 0.
            if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() < 0)
            {
                m_RankIcon.gameObject.SetActive(false);
                m_FullRankIcon.gameObject.SetActive(false);
                m_HighScoreText.rectTransform.localPosition = new Vector2(0.0f, m_HighScoreText.rectTransform.localPosition.y);
                m_FullScoreText.rectTransform.localPosition = new Vector2(0.0f, m_FullScoreText.rectTransform.localPosition.y);

            }
            else {
                // The excerpt's rank icon stays hidden here. The count-up shows it when the raw
                // count completes or the multiplier stage starts.
                m_RankIcon.gameObject.SetActive(false);
                m_RankIcon.sprite = cMasterManager.GetInstance().m_ScoringManager.GetRankSprite();

                m_FullRankIcon.gameObject.SetActive(true);
                m_FullRankIcon.sprite = cMasterManager.GetInstance().m_ScoringManager.GetRankSprite();

                m_HighScoreText.rectTransform.localPosition = new Vector2(m_OriginalScoreX, m_HighScoreText.rectTransform.localPosition.y);
                m_FullScoreText.rectTransform.localPosition = new Vector2(m_OriginalFullScoreX, m_FullScoreText.rectTransform.localPosition.y);
            }

            cAnalyticsManager.GetInstance().TrackHighScoreEntry(m_bNewHighScore);
        }
    }

    /// <summary>
    /// Each frame this advances the count-up state machine while m_UpdatingScore is true. It then
    /// runs the rank check once, and after that keeps stopping the count sound and showing the play
    /// button whenever the new-rank page is not active.
    /// </summary>
    void Update()
    {
        if (m_UpdatingScore)
        {
            switch (m_CountUpState)
            {
                case eCountUpState.STATE_COUNTING_UP:
                    {
                        int nShownScore = 0;

                        // The timer is exactly 0 only on the first frame of a normal phase. A
                        // blocked redraw presets the timer, so it stays silent.
                        if (m_ScoreCountTimer == 0 &&
                            m_ScoreCountTime > 0)
                        {
                            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCORE_COUNTUP);
                        }

                        m_ScoreCountTimer += Time.deltaTime;

                        if (m_ScoreCountTime > 0)
                        {
                            // For example, a score of 500 counted over 2 seconds with 0.5 seconds
                            // elapsed gives a ratio of 0.25, so 125 is shown. The ratio is clamped
                            // so the value never passes the score.
                            float fRatio = Mathf.Min(m_ScoreCountTimer / m_ScoreCountTime, 1.0f);

                            nShownScore = Mathf.RoundToInt((float)cMasterManager.GetInstance().m_GameManager.GetScore() * fRatio);

                            // A rank of 0 or below ends the animation here, and only rank 0
                            // reveals the icon. A positive rank moves on to the multiplier stage.
                            if (fRatio >= 1.0f)
                            {
                                if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() <= 0)
                                {
                                    if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() == 0)
                                    {
                                        m_RankIcon.gameObject.SetActive(true);
                                    }
                                    SetCountUpstate(eCountUpState.STATE_DONE);
                                }
                                else
                                {
                                    SetCountUpstate(eCountUpState.STATE_SHOWING_MULTIPLIER);
                                }
                            }
                        }
                        else
                        {
                            // A zero count time, for example from a zero raw score, leaves
                            // nShownScore at 0 for this frame and changes state at once.
                            if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() <= 0)
                            {
                                if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() == 0)
                                {
                                    m_RankIcon.gameObject.SetActive(true);
                                }
                                SetCountUpstate(eCountUpState.STATE_DONE);
                            }
                            else
                            {
                                SetCountUpstate(eCountUpState.STATE_SHOWING_MULTIPLIER);
                            }
                        }

                        // The achievement manager receives the displayed value on every animated
                        // frame, not just the final one.
                        cMasterManager.GetInstance().m_AchievementManager.IncreasedScore(nShownScore);

                        if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                        {
                            m_HighScoreText.text = nShownScore.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
                        }
                        else
                        {
                            m_HighScoreText.text = nShownScore.ToString();
                        }
                    }
                    break;
                case eCountUpState.STATE_SHOWING_MULTIPLIER:
                    // Counts down the one-second pause set in SetCountUpstate, then starts the
                    // multiplier count-up.
                    if (m_ShowMultiplierDelayTimer > 0)
                    {
                        m_ShowMultiplierDelayTimer -= Time.deltaTime;

                        if (m_ShowMultiplierDelayTimer <= 0)
                        {
                            SetCountUpstate(eCountUpState.STATE_MULTIPLIER_COUNT_UP);
                        }
                    }
                    break;
                case eCountUpState.STATE_MULTIPLIER_COUNT_UP:
                    {
                        int nShownScore = 0;

                        if (m_ScoreCountTimer == 0 &&
                            m_ScoreCountTime > 0)
                        {
                            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCORE_COUNTUP);
                        }

                        m_ScoreCountTimer += Time.deltaTime;

                        if (m_ScoreCountTime > 0)
                        {
                            float fRatio = Mathf.Min(m_ScoreCountTimer / m_ScoreCountTime, 1.0f);

                            // Animates from the raw score to the multiplied one. For example, 1000
                            // to 1500 at a ratio of 0.5 shows 1000 + 250 = 1250.
                            nShownScore = m_PlayerScore + Mathf.RoundToInt(((float)m_PlayerScoreMultiplied - (float)m_PlayerScore) * fRatio);

                            if (fRatio >= 1.0f)
                            {
                                SetCountUpstate(eCountUpState.STATE_DONE);
                            }
                        }
                        else
                        {
                            SetCountUpstate(eCountUpState.STATE_DONE);
                        }

                        cMasterManager.GetInstance().m_AchievementManager.IncreasedScore(nShownScore);

                        if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                        {
                            m_HighScoreText.text = nShownScore.ToString("N0", RalsaTro.GetInstance().GetCultureInfo());
                        }
                        else
                        {
                            m_HighScoreText.text = nShownScore.ToString();
                        }
                    }
                    break;
            }
        }
        else if (m_WasUpdating)
        {
            // Runs once after the animation. If UpdateRank reports a change, the new-rank page
            // opens, and the play button waits until that page closes.
            if (cMasterManager.GetInstance().m_ScoringManager.UpdateRank())
            {
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.NEW_RANK_SCREEN);
                cMasterManager.GetInstance().m_AchievementManager.UpdateRankProgress();
                cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP, false);
            }

            m_WasUpdating = false;
        }
        else if (!m_WasUpdating &&
                 !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.NEW_RANK_SCREEN))
        {
            // Repeats each frame while no new-rank page is open, so the button stays shown and the
            // count sound stays stopped.
            cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP, false);
            m_PlayButton.SetActive(true);
        }
    }

    /// <summary>
    /// Copies the three chosen letters into the highlighted row every frame, so button changes
    /// appear in the table immediately. It does nothing unless a new high score has a current row.
    /// </summary>
    void LateUpdate()
    {
        if (m_bNewHighScore && m_CurrentEntry != null)
        {
            string sName = m_Letter1Button.GetCharacter() + m_Letter2Button.GetCharacter() + m_Letter3Button.GetCharacter();
            m_CurrentEntry.m_NameText.text = sName;
        }
    }

    /// <summary>
    /// Called to leave the screen. If the score did not place, it goes straight to results; if it
    /// did, the name must pass the profanity check before it is stored and saved.
    /// </summary>
    public void AttemptToContinue()
    {
        if (!m_bNewHighScore)
        {
            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RESULTS, true);
            m_CurrentlyEnteringIndex = -1;
        }
        else
        {
            string sName = m_Letter1Button.GetCharacter() + m_Letter2Button.GetCharacter() + m_Letter3Button.GetCharacter();
            // A rejected name opens the profanity popup and leaves the screen, index and entry
            // unchanged so the player can edit it.
            if (cMasterManager.GetInstance().m_ScoringManager.RunProfanityCheck(sName))
            {
                // The name is stored at the highlighted row's table position, which is the
                // position returned when the score was submitted.
                cSaveDataComponent_HighScores.GetInstance().SetLastNameEntered(m_CurrentEntry.m_ScoreIndex, sName);

                cSaveDataManager.GetInstance().SaveGame();

                m_CurrentlyEnteringIndex = -1;

                cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RESULTS, true);
            }
            else
            {
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.POPUP_PROFANITY_SCREEN);
            }
        }
    }

    /// <summary>
    /// Changes state and prepares that state's timing. For both count-up states it sets a duration
    /// proportional to the target value, capped by the tweakable maximum. DONE simply stops the
    /// animation.
    /// </summary>
    public void SetCountUpstate(eCountUpState state)
    {
        m_CountUpState = state;

        switch (m_CountUpState)
        {
            case eCountUpState.STATE_COUNTING_UP:
                {
                    cTweakablesManager tweakables = cMasterManager.GetInstance().m_TweakablesManager;

                    // For example, a raw score of 3000 with rate 1000 and multiplier 1 takes 3
                    // seconds; with a maximum of 2 it takes 2.
                    m_ScoreCountTime = (float)m_PlayerScore / (tweakables.m_LLamaPodScoreTimerRate * tweakables.m_ScoreMultiplier);

                    if (m_ScoreCountTime > tweakables.m_LLamaPodMaxScoreTimer)
                    {
                        m_ScoreCountTime = tweakables.m_LLamaPodMaxScoreTimer;
                    }
                    // During a blocked redraw the timer starts at the full duration, so the next
                    // Update reaches a ratio of 1 and finishes without replaying the animation or
                    // sound.
                    m_ScoreCountTimer = m_BlockPostScore ? m_ScoreCountTime : 0.0f;
                }
                break;
            case eCountUpState.STATE_SHOWING_MULTIPLIER:
                // A non-negative rank shows the excerpt's rank icon as the multiplier pause
                // begins, and the raw count sound is stopped.
                if (cMasterManager.GetInstance().m_ScoringManager.GetCurrentRank() >= 0)
                {
                    m_RankIcon.gameObject.SetActive(true);
                }
                cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP, false);
                m_ShowMultiplierDelayTimer = 1.0f;
                break;
            case eCountUpState.STATE_MULTIPLIER_COUNT_UP:
                {
                    cTweakablesManager tweakables = cMasterManager.GetInstance().m_TweakablesManager;

                    m_ScoreCountTime = (float)m_PlayerScoreMultiplied / (tweakables.m_LLamaPodScoreTimerRate * tweakables.m_ScoreMultiplier);

                    if (m_ScoreCountTime > tweakables.m_LLamaPodMaxScoreTimer)
                    {
                        m_ScoreCountTime = tweakables.m_LLamaPodMaxScoreTimer;
                    }
                    m_ScoreCountTimer = m_BlockPostScore ? m_ScoreCountTime : 0.0f;
                }
                break;
            case eCountUpState.STATE_DONE:
                // Clearing this flag moves Update to its one-off rank check on the next frame.
                m_UpdatingScore = false;
                break;
        }
    }
}
