/*
 * Runs the game's screen and run flow as a state machine. StartState sets m_State and, for each
 * state, shows and hides UI pages, restarts or starts the other managers, plays music and records
 * analytics events. Awake caches the manager references from cMasterManager, and Start enters
 * TITLE_SCREEN. Touch callbacks, page transition callbacks and application pause or focus events
 * all lead back into StartState or into the character controller, and several states call
 * StartState again for a follow-on state. Slow motion and tutorial time stops set a target time
 * scale, which Update eases Time.timeScale toward every frame, with the physics step scaled to
 * match.
 */
using ElneRex;
using ElneRex.SaveData;
using ElneRex.UI;
using UnityEngine;

public class cGameManager : MonoBehaviour
{
    /// <summary>
    /// NOT_SET is -1, so LOADING is 0 and is the value an unassigned eState field holds; NONE marks
    /// "no pending transition" in m_TransitionNextState.
    /// </summary>
    public enum eState
    {
        NOT_SET = -1,
        LOADING,
        TITLE_SCREEN,
        SETTINGS,
        CHARACTERS,
        WEAPONS,
        ACHIEVEMENTS,
        PLAYING,
        PAUSED,
        DYING,
        DEAD,
        RESULTS,
        FREE_GIFT,
        GACHA,
        CHARACTER_UNLOCKED,
        LEADERBOARD,
        RESTART,
        LLAMA_POD,
        EULA,
        PRIVACY,
        EULA_OR_PP,
        SUMMARY,
        FAQ,
        VELRORO_MORE_GAMES,
        VELRORO_SCREEN,
        REALLY_QUIT,
        NONE
    }

    /// <summary>
    /// Target time scale while slow motion is on; StartSlowMo makes it the value Update eases
    /// toward.
    /// </summary>
    public float m_SlowMo;
    /// <summary>
    /// Smoothing time passed to Mathf.SmoothDamp in Update; larger values make entering and leaving
    /// slow motion take longer in real time.
    /// </summary>
    public float m_SlowMoLerp;
    /// <summary>
    /// Not assigned before Start, so it still holds LOADING when the first StartState(TITLE_SCREEN)
    /// runs, which sends that first call down the full manager restart path.
    /// </summary>
    private eState m_State;
    /// <summary>
    /// Run score; reset on TITLE_SCREEN and RESTART, and it only grows while m_State is PLAYING.
    /// </summary>
    private int m_Score;
    [HideInInspector]
    public bool m_bNewHighScore;

	private cUIManager m_UIManager;
	private cInputManager m_InputManager;
	private cTweakablesManager m_TweakablesManager;
	private cCharacterManager m_CharacterManager;
	private cEnvironmentManager m_EnvironmentManager;
	private cWeaponManager m_WeaponManager;
	private cEnemyManager m_EnemyManager;
	private cPickupManager m_PickupManager;
	private cDifficultyManager m_DifficultyManager;
	private cCurrencyManager m_CurrencyManager;
    [HideInInspector]
    public cUI_3D_ObjectsPool m_UI_3D_ObjectsPool;
    private bool m_WaitingForVelroro;
    [HideInInspector]
    public bool m_TriggerGame;
    /// <summary>
    /// Counted up each time a run starts from the title, from a restart or from settings.
    /// </summary>
    public int m_iNumberOfRunsThisSession;

    private bool m_bIsTouching;
    public bool m_PauseOnLoseFocus = true;
    /// <summary>
    /// State to enter when ContinueFromTransition runs.
    /// </summary>
    private eState m_TransitionNextState = eState.NONE;

    /// <summary>
    /// Target time scale; Time.timeScale is eased toward it in Update instead of being set
    /// directly, except where a state snaps it.
    /// </summary>
    private float m_fTimeScale = 1f;
    /// <summary>
    /// SmoothDamp's velocity, kept between frames; SetTimeScale zeroes it whenever the target
    /// changes, so each new ease starts from rest.
    /// </summary>
    private float velocity = 0;
    /// <summary>
    /// Set when the continue page was shown for this run; LEADERBOARD reads it to decide whether
    /// the results music still has to be started.
    /// </summary>
    private bool m_bShowedContinueScreen = false;
    private AsyncOperation m_AsyncUnloadResources;

    /// <summary>
    /// Registers this object with cMasterManager and caches the other managers from it, so the
    /// master manager's fields need to be filled by the time this runs.
    /// </summary>
    void Awake()
    {
        cMasterManager.GetInstance().m_GameManager = this;
		transform.position = Vector3.zero;

		// instead of finding these scripts dynamically, cache it when Awake, which should always happen first.
		m_UIManager = cMasterManager.GetInstance().m_UIManager;
		m_InputManager = cMasterManager.GetInstance().m_InputManager;
		m_TweakablesManager = cMasterManager.GetInstance().m_TweakablesManager;
		m_CharacterManager = cMasterManager.GetInstance().m_CharacterManager;
		m_EnvironmentManager = cMasterManager.GetInstance().m_EnvironmentManager;
		m_WeaponManager = cMasterManager.GetInstance().m_WeaponManager;
		m_EnemyManager = cMasterManager.GetInstance().m_EnemyManager;
		m_PickupManager = cMasterManager.GetInstance().m_PickupManager;
		m_DifficultyManager = cMasterManager.GetInstance().m_DifficultyManager;
		m_CurrencyManager = cMasterManager.GetInstance().m_CurrencyManager;

        // The resume filter installed here is checked and reset in OnApplicationPause; registering
        // with cUnusualInterruptDetector goes with onUnusualInterrupt below, which pauses a
        // running game.
        cUpsightAppResumeFilter.Install();
        cUnusualInterruptDetector.AddRecipient(this);
	}

	void Start()
	{
		cMasterManager.GetInstance().m_CharacterManager.CheckForRandomCharacter();
		StartState(eState.TITLE_SCREEN);
	}

	void Update()
	{       
		// While PAUSED the scale is forced to 0 every frame, overriding the eased value. After
		// PAUSED ends, easing resumes from 0 toward m_fTimeScale unless the new state sets
		// Time.timeScale itself.
		if( m_State == eState.PAUSED )
		{
			Time.timeScale = 0;
		}
		else
		{
			// Uses unscaled delta time, so the ease keeps moving even when the scale is near 0;
			// with a max speed of 1000, m_SlowMoLerp effectively decides the pace.
			Time.timeScale = Mathf.SmoothDamp(Time.timeScale, m_fTimeScale, ref velocity, m_SlowMoLerp, 1000f, Time.unscaledDeltaTime);
		}

		// Scales the physics step with time to keep about 50 physics steps per real second: at
		// scale 0.5 the step is 0.01 s, and 0.5 game seconds per real second divided by 0.01 gives
		// 50.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	// Return the current state of the game.
	public eState GetState()
	{
		return m_State;
	}

    /// <summary>
    /// Returns true on every path.
    /// </summary>
    public bool StartState(eState state, bool bShowPage = true)
    {
		// When ProcessState returns true, the request is handled there: m_State is not changed and
		// StartState returns true at once.
		if(Extra.Wrapper.ProcessState(state) == true)
			return true;

		// m_State is updated before the switch, so any StartState call made inside a case sees the
		// state being entered here as its oldState.
		eState oldState = m_State;
		m_State = state;

		switch( m_State)
		{
			case eState.TITLE_SCREEN:
			{
				cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.TITLE_LOOP, true, 0.5f); 
				m_Score = 0;

				// Leave the page that led here for the title (the title's own tutorials stay); the results page at once, so that
				// it gives the llama back before the llama restarts below
				foreach (cPage.ePage Page in System.Enum.GetValues(typeof(cPage.ePage)))
				{
					if (Page != cPage.ePage.TITLE_SCREEN && Page != cPage.ePage.TRANSITION_SCREEN && Page != cPage.ePage.TUTORIAL_CHARACTER_STORE && Page != cPage.ePage.TUTORIAL_WEAPON_STORE)
					{
						m_UIManager.HidePage(Page, Page == cPage.ePage.RESULTS_SCREEN);
					}
				}
				m_UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);

                // Returning from these menus only re-shows the title. Any other source, including
                // the initial LOADING state, resets every gameplay manager and the character.
                if (oldState == eState.SETTINGS || oldState == eState.CHARACTERS || oldState == eState.WEAPONS || oldState == eState.VELRORO_MORE_GAMES || oldState == eState.EULA_OR_PP || oldState == eState.REALLY_QUIT)
				{
					//Cancel / Back out - don't break
				}
				else
				{
					m_DifficultyManager.Restart();
					m_EnvironmentManager.Restart();
					m_EnemyManager.Restart();
					m_WeaponManager.Restart();
					m_PickupManager.Restart();   
					m_CurrencyManager.Restart();
					m_CharacterManager.m_CharacterController.Restart(false, true);
    				m_bShowedContinueScreen = false;

					if (oldState == eState.RESULTS)
					{
						cMasterManager.GetInstance().m_CharacterManager.m_CharacterUnlockScreen.RelinquishCharacter();
					}

					if (oldState == eState.GACHA)
					{
						cMasterManager.GetInstance().m_CharacterManager.m_CharacterUnlockScreen.RelinquishCharacter();
					}

					if (oldState == eState.CHARACTERS)
					{
						cMasterManager.GetInstance().m_CharacterManager.m_CharacterStoreScreen.SetLayerRecursively(m_CharacterManager.m_CharacterController.gameObject, (int)cMasterManager.eUnityLayer.CHARACTER);
					}

					if( oldState == eState.RESULTS || oldState == eState.GACHA)
					{
						ElneRex.cUserNotificationManager.GetInstance().SetPermissionGranted();
					}
				}

				// WEAPONS is in the back-out list above, so this is the only reset the character
				// gets when returning from the weapon store.
				if( oldState == eState.WEAPONS )
				{
					m_CharacterManager.m_CharacterController.Restart(false, true);
				}

				// SETTINGS, CHARACTERS and WEAPONS deactivate the character object; entering the
				// title always reactivates it.
				m_CharacterManager.m_CharacterController.gameObject.SetActive(true);

				// Snaps both the target and the live time scale to 1, so no slow-motion ease
				// carries over into the title.
				SetTimeScale(1.0f);
				Time.timeScale = m_fTimeScale;
				m_bNewHighScore = false;
				cSaveData SaveData = cSaveDataManager.GetInstance().GetSaveComponentById(cSaveDataComponent_Player.SAVE_ID).GetSaveData();

                cScoringManager ScoringManager = cMasterManager.GetInstance().m_ScoringManager;
				ScoringManager.CheckForScoreBeaten();

                // Enters PLAYING right away with TITLE_SCREEN as its oldState, so PLAYING runs its
                // from-title start steps; the break skips the tutorial checks below.
                if (m_TriggerGame)
                {
                    StartState(eState.PLAYING, m_TriggerGame);
                    m_TriggerGame = false;
                    break;
                }

                // Tutorials chain by death count. After at least one death, with the gacha
                // tutorial done, the change-character tutorial is activated. After at least two
                // deaths, with that one done, the weapon store tutorial is activated. For example,
                // 2 deaths with gacha done but change-character not done activates only the
                // change-character tutorial.
                int iTotalDeaths = SaveData.GetTotaLlamaDeaths();

				//Tutorials
				if (iTotalDeaths > 0)
				{
					if (cMasterManager.GetInstance().m_TutorialManager.IsTutorialCompleted(cTutorialManager.eTutorialIndex.TUTORIAL_GACHA))
					{
                        cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_CHANGE_CHARACTER);
					}
				}

				if (iTotalDeaths > 1)
				{
					if (cMasterManager.GetInstance().m_TutorialManager.IsTutorialCompleted(cTutorialManager.eTutorialIndex.TUTORIAL_CHANGE_CHARACTER))
					{
                        cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_WEAPON_STORE);
					}
				}
			}
			break;

			case eState.RESTART:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.PAUSE_SCREEN, false);
				UIManager.HidePage(cPage.ePage.INCOMING_BOSS_SCREEN, false);
				UIManager.HidePage(cPage.ePage.WEAPON_NAME_SCREEN, true);

				// Same manager reset as a full return to the title, except that the character
				// controller gets false as its second argument here.
				m_Score = 0;
				m_DifficultyManager.Restart();
				m_EnvironmentManager.Restart();
				m_EnemyManager.Restart();
				m_WeaponManager.Restart();
				m_PickupManager.Restart();
				m_CurrencyManager.Restart();
				m_CharacterManager.m_CharacterController.Restart(false, false);
    			m_bShowedContinueScreen = false;

				SetTimeScale(1.0f);
				Time.timeScale = m_fTimeScale;
				m_bNewHighScore = false;

				// The finger is checked before PLAYING starts. With a finger down the run begins
				// shooting; with none it begins facing 180 in slow motion, matching what
				// StopTouching does on release.
				bool bIsTouched = false;
				if(Input.touchCount > 0)
				{
					Touch touch = Input.GetTouch(0);
					if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
					{
						bIsTouched = true;
					}
				}

				// The nested call sees oldState RESTART and runs PLAYING's restart branch:
				// tutorial, music, OnGameStart, analytics and the run count.
				StartState(eState.PLAYING, true);

				if(!bIsTouched)
				{
					m_CharacterManager.m_CharacterController.SetRequiredAngle(180);
					StartSlowMo();
				}
				else
				{
					m_CharacterManager.m_CharacterController.StartShooting();
				}
			}
			break;

			case eState.PLAYING:
			{
				cAudioManager.GetInstance().PauseIngameSounds(false);

				// Starting from the title runs the full start sequence. Coming back from RESTART,
				// PAUSED, CHARACTERS or SETTINGS plays the game-start voice line instead; coming
				// from DEAD plays the continue line below.
				if (oldState == eState.TITLE_SCREEN)
				{
					cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN, false);

					cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS);

					m_CharacterManager.m_CharacterController.OnGameStart();
					m_EnemyManager.OnGameStart();
					m_EnvironmentManager.OnGameStart();

					cPage TitleScreenPage = cMasterManager.GetInstance().m_UIManager.GetPage(cPage.ePage.TITLE_SCREEN);
					// Switches the title page's animator to unscaled time, so slow motion does not
					// slow its outgoing animation.
					TitleScreenPage.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

					cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.GAMEPLAY_LOOP_1, true, 0.15f);

					cScoringManager ScoringManager = cMasterManager.GetInstance().m_ScoringManager;
                    if (ScoringManager.AllowVideoContinueForLanguage())
                    {
                        Upsight.recordMilestoneEvent("play_video", null);
                    }

					cAnalyticsManager.GetInstance().TrackLevelStart();
					m_iNumberOfRunsThisSession++;
				}
				else if (oldState != eState.DEAD)
				{
					cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.GAME_START);
				}

				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.HUD_SCREEN);
				// Follow-up steps by origin, run once the HUD page is shown.
				switch( oldState )
				{
					case eState.RESTART:
                    {
                        cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS);

                        cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.GAMEPLAY_LOOP_1, true, 0.15f);

						m_CharacterManager.m_CharacterController.OnGameStart();
						m_EnemyManager.OnGameStart();
						m_EnvironmentManager.OnGameStart();

                        cAnalyticsManager.GetInstance().TrackLevelStart();
						m_iNumberOfRunsThisSession++;
					}
					break;

					case eState.PAUSED:
					{
						cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.PAUSE_SCREEN, false);

						Time.timeScale = m_fTimeScale;
					}
					break;

					case eState.CHARACTERS:
					{
						cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_STORE_SCREEN, false);

						Time.timeScale = m_fTimeScale;
					}
					break;

					// Reached when play resumes from DEAD, that is, from the continue page: the
					// character restarts in place and the enemies pick up through OnContinueGame.
					case eState.DEAD:
					{
						cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CONTINUE_SCREEN, false);

						Time.timeScale = m_fTimeScale;

						// Restart the character controller without hiding the character!
						m_CharacterManager.m_CharacterController.Restart(true, true);
						m_EnemyManager.OnContinueGame();

                        cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.CONTINUE, 0.5f);
					}
					break;

					// Starting a run from settings repeats the from-title start steps and also
					// re-enables the character that SETTINGS deactivated.
					case eState.SETTINGS:
					{
                        m_CharacterManager.m_CharacterController.Restart(false, true);
                        m_CharacterManager.m_CharacterController.gameObject.SetActive(true);

						cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN, false);

						cMasterManager.GetInstance().m_TutorialManager.ActivateTutorial(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS);

						m_CharacterManager.m_CharacterController.OnGameStart();
						m_EnemyManager.OnGameStart();

						cPage TitleScreenPage = cMasterManager.GetInstance().m_UIManager.GetPage(cPage.ePage.TITLE_SCREEN);
						TitleScreenPage.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

						cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.GAMEPLAY_LOOP_1, true, 0.15f);

						cScoringManager ScoringManager = cMasterManager.GetInstance().m_ScoringManager;
						if (ScoringManager.AllowVideoContinueForLanguage())
						{
							Upsight.recordMilestoneEvent("play_video", null);
						}

						cAnalyticsManager.GetInstance().TrackLevelStart();
						m_iNumberOfRunsThisSession++;
					}
					break;
				}
			}
			break;

			// Sound pauses, any held shot is released as if the finger had lifted, and the HUD
			// gives way to the pause page; Update then holds the time scale at 0.
			case eState.PAUSED:
			{
				cAudioManager.GetInstance().PauseIngameSounds(true);

				StopTouching();

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.HUD_SCREEN, false);

				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.PAUSE_SCREEN);
			}
			break;

			case eState.DYING:
			{ 
                cEnemyManager EnemyManager = cMasterManager.GetInstance().m_EnemyManager;
                cBossBattle CurrentBossBattle = EnemyManager.GetCurrentBossBattle();
                if (CurrentBossBattle)
                {
                    cMasterManager.GetInstance().m_VOManager.PlayBossVO(cVOManager.eBossVOType.PLAYER_DEFEATED);
					cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.GAMEPLAY_BOSS_STING);
                }
                else
                {
                    // Picks one of three death stings by difficulty: difficulty 1 gives offset 0
                    // (STING_1), 2 gives 1, and 3 or more is capped at 2. This relies on the sting
                    // entries being consecutive in cAudioManager.eMusic.
                    int iDiffTempo = Mathf.Min(2, cMasterManager.GetInstance().m_DifficultyManager.GetDifficulty() - 1);
                    cAudioManager.GetInstance().PlayMusic((cAudioManager.eMusic)(((int)cAudioManager.eMusic.GAMEPLAY_LOOP_STING_1) + iDiffTempo));
                    cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.DEATH);
                }

				cCharacterController CC = m_CharacterManager.m_CharacterController;
				CC.Kill();
				EnemyManager.OnDying();

				Camera Camera = m_EnvironmentManager.m_Camera;
				cCameraShake CameraShake = Camera.GetComponent<cCameraShake>();
				CameraShake.Shake(cCameraShake.eType.PLAYER_DEATH);
				cMasterManager.GetInstance().m_ScreenShotManager.TakeScreenShot();

				// Sets the target scale back to 1, so the death plays out at normal speed.
				StopSlowMo();
                break;
			}

			case eState.DEAD:
			{
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.HUD_SCREEN, false);

				RalsaTro.GetInstance().LogProductAction(1);

				// Save game data so progress is not lost if we quit at the continue screen
				cSaveDataManager.GetInstance().SaveGame();

				if (!cMasterManager.GetInstance().m_TutorialManager.IsTutorialCompleted(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
				{
					// If we haven't completed this later tutorial, get that finished before we stop
					cMasterManager.GetInstance().m_TutorialManager.CancelCurrentTutorial();
					// Goes through the transition page; RESTART only starts when
					// ContinueFromTransition is called.
					TransitionToState(eState.RESTART);
				}
				else
				{
					cScoringManager ScoringManager = cMasterManager.GetInstance().m_ScoringManager;
					float fScoreMultiplier = ScoringManager.GetScoreMultiplier();
					cSaveDataComponent_Player SaveDataPlayer = cSaveDataComponent_Player.GetInstance();

                    // Continue threshold example: with a first continue price amount of 50 and a
                    // tweakable multiplier of 10, the run needs 500 points, and its USED_CONTINUE
                    // run stat must still be 0.
                    int score_multiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;
					// The OR keeps a high-score flag that was already set earlier in this run.
					m_bNewHighScore = SaveDataPlayer.TrySetBestScore(m_Score, fScoreMultiplier) || m_bNewHighScore;

                    // If there's enough in the score, then we can display the continue page,
                    // otherwise it's leaderboard time!
                    if (m_Score >= cMasterManager.GetInstance().m_PriceManager.m_ContinueLevels[0].amount * score_multiplier
                        && cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsInt(cSaveDataComponent_Player.eStats.USED_CONTINUE, cSaveDataComponent_Player.eStatType.RUN_STAT) < 1)
                    {
                        // Only the page is shown and m_State stays DEAD. A later
                        // StartState(PLAYING) runs the continue branch from DEAD;
                        // StartState(LEADERBOARD) ends the run.
                        m_bShowedContinueScreen = true;
                        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CONTINUE_SCREEN);
                    }
                    else
                    {
                        // Nested call; LEADERBOARD sees oldState DEAD.
                        StartState(eState.LEADERBOARD);
                    }
				}
			}
			break;

			case eState.LEADERBOARD:
			{
				Upsight.recordMilestoneEvent("level_end_screen", null);
				Upsight.prepareBillboard("level_end_screen");

				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.CONTINUE_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.LEADERBOARD_SCREEN);

				cMasterManager.GetInstance().m_EnemyManager.OnDead();
                int score_multiplier = cMasterManager.GetInstance().m_TweakablesManager.m_ScoreMultiplier;
				// The continue page was shown but didn't use the continue so we need ot init the results audio 
				// here since we didn't show the results page
                if (cSaveDataComponent_Player.GetInstance().GetSaveData().GetStatAsInt(cSaveDataComponent_Player.eStats.USED_CONTINUE, cSaveDataComponent_Player.eStatType.RUN_STAT) >= 1 || !m_bShowedContinueScreen) {
					cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.RESULTS_STING);
					cAudioManager.GetInstance().QueueMusic(cAudioManager.eMusic.TITLE_LOOP);
				}

				// Commits this run's stats to save data after the check above has read the run's
				// USED_CONTINUE stat.
				cSaveDataComponent_Player.GetInstance().GetSaveData().CommitRunStatsToSaveData();

				cAnalyticsManager.GetInstance().TrackLevelSummary();
			}
			break;

			case eState.RESULTS:
			{
				// The results voice line plays only when arriving from the leaderboard. Returning
				// from the gift, gacha, achievements or pod pages hides whichever of them is up.
				if (oldState == eState.LEADERBOARD)
				{
					cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.RESULTS);
				}

				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.LEADERBOARD_SCREEN, false);
				UIManager.HidePage(cPage.ePage.FREE_GIFT_SCREEN, false);
				UIManager.HidePage(cPage.ePage.GACHA_SCREEN, false);
				UIManager.HidePage(cPage.ePage.ACHIEVEMENTS_SCREEN, false);
				UIManager.HidePage(cPage.ePage.LLAMA_POD_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);

			}
			break;

			// Each of these sub-screens takes the place of the results page, and RESULTS hides
			// them again on return.
			case eState.FREE_GIFT:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.RESULTS_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.FREE_GIFT_SCREEN);
			}
			break;

			case eState.LLAMA_POD:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.RESULTS_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.LLAMA_POD_SCREEN);
			}
			break;

			case eState.GACHA:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.RESULTS_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.GACHA_SCREEN);
			}
			break;

			case eState.CHARACTER_UNLOCKED:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.GACHA_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_SCREEN);
			}
			break;

			case eState.ACHIEVEMENTS:
				{
					cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
					UIManager.HidePage(cPage.ePage.RESULTS_SCREEN, false);
					UIManager.ShowPage(cPage.ePage.ACHIEVEMENTS_SCREEN);
				}
				break;

			// Hides each page from which settings is reached and deactivates the character.
			case eState.SETTINGS:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.TITLE_SCREEN, false);
				UIManager.HidePage(cPage.ePage.EULA_OR_PRIVACY_SCREEN, false);
				UIManager.HidePage(cPage.ePage.VELRORO_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.SETTINGS_SCREEN);


				m_CharacterManager.m_CharacterController.gameObject.SetActive(false);

				break;
			}

			// The character is hidden while the store is open; its page's transition-out handler
			// puts the chosen character back.
			case eState.CHARACTERS:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.TITLE_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.CHARACTER_STORE_SCREEN);

				m_CharacterManager.m_CharacterController.gameObject.SetActive(false);
			
                break;
			}

			case eState.WEAPONS:
			{
				Upsight.recordMilestoneEvent("enter_shop_screen", null);
				Upsight.prepareBillboard("enter_shop_screen");

				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.TITLE_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.WEAPON_STORE_SCREEN);

				m_CharacterManager.m_CharacterController.gameObject.SetActive(false);

				break;
			}

			case eState.EULA:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.EULA_OR_PRIVACY_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.EULA_SCREEN);
				break;
			}

			case eState.PRIVACY:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.EULA_OR_PRIVACY_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.PRIVACY_SCREEN);
				break;
			}

			case eState.SUMMARY:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.EULA_OR_PRIVACY_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.SUMMARY_SCREEN);
				break;
			}

			case eState.FAQ:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.EULA_OR_PRIVACY_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.FAQ_SCREEN);
				break;
			}
			
			// Hub page reached from the title, from settings and from each legal or FAQ page, so
			// it hides all of them.
			case eState.EULA_OR_PP:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.TITLE_SCREEN, false);
				UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN, false);
				UIManager.HidePage(cPage.ePage.EULA_SCREEN, false);
				UIManager.HidePage(cPage.ePage.PRIVACY_SCREEN, false);
				UIManager.HidePage(cPage.ePage.SUMMARY_SCREEN, false);
				UIManager.HidePage(cPage.ePage.FAQ_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.EULA_OR_PRIVACY_SCREEN);
				break;
			}

			// Shows only a wait popup; TITLE_SCREEN treats this state as a back-out and skips the
			// reset.
			case eState.VELRORO_MORE_GAMES:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
		    	UIManager.ShowPage(cPage.ePage.PLEASE_WAIT_POPUP);
				break;
			}

			case eState.VELRORO_SCREEN:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN, false);
				UIManager.ShowPage(cPage.ePage.VELRORO_SCREEN);
				break;
			}

			// Shown on top of the current page without hiding it; while the popup is up,
			// OnTouchBegin ignores touches.
			case eState.REALLY_QUIT:
			{
				cUIManager UIManager = cMasterManager.GetInstance().m_UIManager;
				UIManager.ShowPage(cPage.ePage.POPUP_REALLY_QUIT_SCREEN);
				break;
			}
		}

        //Check screens 
        if (oldState == eState.TITLE_SCREEN)
        {
            // Leaving the title clears the start and resume billboards, also when TITLE_SCREEN
            // hands off to PLAYING through the nested call.
            Upsight.destroyBillboard("app_start");
            Upsight.destroyBillboard("app_resume");
        }

        return true;
    }

    void TryToggleReplayKitRecording(bool bEnabled)
    {
        cMasterManager MasterManager = cMasterManager.GetInstance();
        var SaveComponent = MasterManager.m_PlayerSave;
        cSaveData SaveData = SaveComponent.GetSaveData();
        bool bPlayerHasEnabled = SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT);

        if (bPlayerHasEnabled)
        {
            ElneRex.RalsaTro RalsaTro = ElneRex.RalsaTro.GetInstance();
            if (RalsaTro.IsReplayKitAvailable() && RalsaTro.IsReplayKitRecording() != bEnabled)
            {
                if (bEnabled)
                {
					RalsaTro.ReplayKitStartRecording(true);
                }
                else 
                {
					RalsaTro.ReplayKitStopRecording();
                }
            }
        }
    }

    /// <summary>
    /// Runs after a page has finished hiding and moves or hands back the llama model that page
    /// held.
    /// </summary>
    public void PageTransitionOutEnded(cPage.ePage page)
    {
        switch (page)
        {

            case cPage.ePage.GACHA_SCREEN:
                {
                    // The unlock screen follows the gacha unless the state has gone back to
                    // RESULTS; the llama moves to the unlock screen in both cases.
                    if (m_State != eState.RESULTS)
                        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_SCREEN);
                    cMasterManager.GetInstance().m_CharacterManager.m_GachaScreen.TransferLlamaToUnlockedScreen();
                }
                break;

            case cPage.ePage.CHARACTER_STORE_SCREEN:
                {
                    // Hands back the store's preview characters, then restarts the controller with
                    // the chosen character before the environments are worked out again from its
                    // unlock environment.
                    m_CharacterManager.m_CharacterStoreScreen.RelinquishCharacters();
                    m_CharacterManager.m_CharacterController.Restart(false, true);

                    // Recalculate which environments are available (environments load character stuff like intros / outros)
                    cMasterManager.GetInstance().m_EnvironmentManager.UpdateAvailableEnvironments( cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_CharacterType.m_UnlockEnvironment );
                    cMasterManager.GetInstance().m_EnvironmentManager.Restart();
                }
                break;

            case cPage.ePage.CHARACTER_UNLOCK_SCREEN:
                {
                    cMasterManager.GetInstance().m_CharacterManager.m_CharacterUnlockScreen.RelinquishCharacter();
                }
                break;

            case cPage.ePage.LLAMA_POD_SCREEN:
                {
                    cMasterManager.GetInstance().m_FreeGiftManager.m_LlamaPodScreen.OnPageClosed();
                }
                break;

            case cPage.ePage.RESULTS_SCREEN:
                {
                    cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.RelinquishCharacter();
                }
                break;
        }
    }


    //Handle losing application / device focus
    void OnApplicationPause(bool paused)
    {
        // Called with true when the app goes to the background: a running game pauses, then
        // progress is saved.
        if (paused)
        {
            evaluateLossOfFocus();

            //Save current game progress when pausing the app
            ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();
        }
        else
        {
            // On resume, the milestone and billboard are recorded only when the title page is up
            // and the state is TITLE_SCREEN; the filter is reset on every resume.
            if (cMasterManager.GetInstance() && cMasterManager.GetInstance().m_UIManager && cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN))
            {
                if (m_State == eState.TITLE_SCREEN)
                {
                    if (cUpsightAppResumeFilter.Pass()) //Ignore resumes from the more interruptive sources
                    {
                        Upsight.recordMilestoneEvent("app_resume", null);
                        Upsight.prepareBillboard("app_resume");
                    }
                }
            }
            cUpsightAppResumeFilter.Reset();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus pauses a running game as well; regaining focus does not resume it here.
        if (!hasFocus)
        {
            evaluateLossOfFocus();
        }
    }

    // Method called on unusual interrupts
    void onUnusualInterrupt()
    {
        evaluateLossOfFocus();
    }

    /// <summary>
    /// Acts only in PLAYING. It releases the touch first, so the aim and slow motion are set before
    /// the pause. The calls go through the master manager's game manager, which Awake set to this
    /// object.
    /// </summary>
    private void evaluateLossOfFocus()
    {
        if (cMasterManager.GetInstance() && cMasterManager.GetInstance().m_GameManager)
        {
            if (cMasterManager.GetInstance().m_GameManager.GetState() == eState.PLAYING)
            {
                StopTouching();
                cMasterManager.GetInstance().m_GameManager.StartState(eState.PAUSED);
            }
        }
    }

    /// <summary>
    /// Installs the title back-button handler each time the title page starts to appear;
    /// PageTransitionOutStarted swaps in a no-op when the title leaves.
    /// </summary>
    public void PageTransitionInStarted(cPage.ePage page)
    {
        //Set back button override, if applicable
        switch (page)
        {
            case cPage.ePage.TITLE_SCREEN:
				{
					cUIBackButtonManager.OnBackButtonPressed = OnTitleScreenBackButtonPressed;
				}
                break;
        }
    }

    /// <summary>
    /// Ignored during a transition. In TITLE_SCREEN it opens the quit popup. In a state that leaves
    /// the title page showing, such as REALLY_QUIT or VELRORO_MORE_GAMES, it returns to the title,
    /// and because both are back-outs, nothing is reset.
    /// </summary>
    private void OnTitleScreenBackButtonPressed()
    {
        if (!cMasterManager.GetInstance().m_UIManager.IsTransitioning())
		{
			//Check we're on title screen to enable back button-press detection
			if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN)
				&& !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN))
			{
				//If already on main title screen
				if (m_State == eState.TITLE_SCREEN)
				{
                    StartState(eState.REALLY_QUIT);
				}
				else
				{
					StartState(eState.TITLE_SCREEN);
				}
			}
		}
    }

    public void PageTransitionOutStarted(cPage.ePage page)
    {
        switch( page )
        {
			case cPage.ePage.TITLE_SCREEN:
				{
					//Stop back button detection on title - detection starts again when title fades back in
					cUIBackButtonManager.OnBackButtonPressed = (() => {  });
				}
				break;

			case cPage.ePage.RESULTS_SCREEN:
			{
				// Stops the score count-up sound as soon as the results page starts leaving.
				cAudioManager.GetInstance().StopSound(cAudioManager.eSound.SCORE_COUNTUP);
			}
			break;

			case cPage.ePage.EULA_SCREEN:
			{
				// Each legal and FAQ page closes its active view as soon as it starts hiding.
				cEULAScreen.CloseActiveView();
			}
			break;

			case cPage.ePage.PRIVACY_SCREEN:
			{
				cPrivacyPolicyScreen.CloseActiveView();
                break;
			}

			case cPage.ePage.SUMMARY_SCREEN:
			{
                cSummaryOfChangesScreen.CloseActiveView();
                break;
            }

			case cPage.ePage.FAQ_SCREEN:
			{
                cArbitrationFAQScreen.CloseActiveView();
                break;
            }
        }
    }

    public void PageTransitionInEnded(cPage.ePage page)
    {

    }

    /// <summary>
    /// m_bIsTouching is set only at the end, so the early returns (transition, quit popup, blocking
    /// tutorial) leave it as it was.
    /// </summary>
    public void OnTouchBegin(Vector2 Position)
    {
        // always ignore touches during transition
        if (m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN))
        {
            return;
		}
		
		if (m_UIManager.IsPageActive(cPage.ePage.POPUP_REALLY_QUIT_SCREEN))
		{
			return;
		}

        switch (m_State)
        {
		    case eState.TITLE_SCREEN:
		    {
				    //Handle tutorial conditions like locking shooting
                    cMasterManager MasterManager = cMasterManager.GetInstance();
				    cTutorialManager TutorialManager = MasterManager.m_TutorialManager;
				    if (TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_WEAPON_STORE) || TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_CHANGE_CHARACTER))
				    {
					    //No start on menu
					    return;
				    }

                    // make sure we are able to start actual game first
                    if (StartState(eState.PLAYING))
                    {
					    m_CharacterManager.m_CharacterController.StartShooting();
                    }
		    }
		    break;

		    case eState.PLAYING:
		    {
				    //Handle tutorial conditions like locking shooting
                    cMasterManager MasterManager = cMasterManager.GetInstance();
				    cTutorialManager TutorialManager = MasterManager.m_TutorialManager;
				    if (TutorialManager.IsBlockingShooting())
				    {
					    //No aiming or shooting
					    return;
				    }

				    //Limit touch point to be inside valid area
				    Position = m_InputManager.GetLimitedPosition(Position);

				    m_CharacterManager.m_CharacterController.OnTouchMove(Position, true);

				    m_CharacterManager.m_CharacterController.StartShooting();
                    // Aim angle 0 while the finger is held; StopTouching sets 180 on release.
                    m_CharacterManager.m_CharacterController.SetRequiredAngle(0);

				    // Touching ends slow motion, and releasing starts it again.
				    StopSlowMo();
                    break;
		    }
        }

        m_bIsTouching = true;
    }

    public void OnTouchMove(Vector2 Position)
    {

        // Only aims; shooting stays as OnTouchBegin left it.
        switch (m_State)
        {
		    case eState.PLAYING:
		    {
				    //Handle tutorial conditions like locking shooting
				    cTutorialManager TutorialManager = cMasterManager.GetInstance().m_TutorialManager;
				    if (TutorialManager.IsBlockingShooting())
				    {
					    //No aiming or shooting
					    return;
				    }

				    //Limit touch point to be inside valid area
				    Position = m_InputManager.GetLimitedPosition(Position);

				    m_CharacterManager.m_CharacterController.OnTouchMove(Position);
                    break;
		    }
        }
    }

    /// <summary>
    /// Stops firing. Unless a boss sequence is busy or the character is celebrating, it also turns
    /// the aim to 180 and eases into slow motion.
    /// </summary>
    private void StopTouching()
    {
        m_CharacterManager.m_CharacterController.StopShooting();
        if (!m_EnemyManager.IsBossBusy() && !m_CharacterManager.m_CharacterController.IsCelebrating())
        {
            m_CharacterManager.m_CharacterController.SetRequiredAngle(180);
            StartSlowMo();
        }
    }

    public void OnTouchEnd(Vector2 Position)
    {
        // Cleared before the state check, so it resets in every state.
        m_bIsTouching = false;

        switch (m_State)
        {
		    case eState.PLAYING:
		    {
				    //Handle tutorial conditions like locking shooting
				    cTutorialManager TutorialManager = cMasterManager.GetInstance().m_TutorialManager;
				    // A blocking tutorial breaks out here, so StopTouching is skipped and no slow
				    // motion starts.
				    if (TutorialManager.IsBlockingShooting())
				    {
					    //No aiming or shooting
					    break;
				    }

				    //Limit touch point to be inside valid area
				    Position = m_InputManager.GetLimitedPosition(Position);

				    // The last position is applied before release, so the final aim matches where
				    // the finger lifted.
				    m_CharacterManager.m_CharacterController.OnTouchMove(Position);
				    StopTouching();
                    break;
		    }
        }
    }

    public void OnTouchCancel()
    {
        // Unlike OnTouchEnd, a cancelled touch only stops firing: no final aim, no turn to 180 and
        // no slow motion.
        m_bIsTouching = false;

        switch (m_State)
        {
		    case eState.PLAYING:
		    {
				    m_CharacterManager.m_CharacterController.StopShooting();
                    break;
		    }
        }
    }

    public int GetScore()
    {
        return m_Score;
    }

    public void IncrementScore( int Score )
    {
        // Points scored outside PLAYING, for example while DYING, are dropped. The enemy manager
        // gets the increment and the achievement manager the new total.
        if( m_State != eState.PLAYING )
            return;

        m_Score += Score;

		m_EnemyManager.OnScoreChange(Score);
        cMasterManager.GetInstance().m_AchievementManager.IncreasedScore(m_Score);
    }

    public float GetTimeScale()
    {
        return m_fTimeScale;
    }

	public void StartSlowMo()
	{
	    // The enter sound plays only when the target actually changes, so repeated calls while
	    // already slowed stay silent; Update does the gradual change.
	    if( m_fTimeScale != m_SlowMo )
	    {
	        SetTimeScale( m_SlowMo );
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.ENTER_SLO_MO);
	    }
	}

	public void StopSlowMo()
	{
	    // Same as StartSlowMo: the exit sound plays only when the target moves back to 1.
	    if( m_fTimeScale != 1.0f )
	    {
	        SetTimeScale(1.0f);
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.EXIT_SLO_MO);
	    }
	}

	public void TutorialPauseTime(bool pauseTime)
	{
		// Sets the target to 0 or 1; unlike PAUSED, Update eases toward it rather than snapping.
		if(pauseTime)
		{
			SetTimeScale(0);
		}
		else
		{
			SetTimeScale(1);
		}
	}

    public void Activate3DUIObject(cUI_3D_Object.eType type, float fElapsedTime)
    {
        m_UI_3D_ObjectsPool.GetObject(type).Show(fElapsedTime);
    }

    public void TransitionToState(eState state)
    {
        // Only the target is stored here; the state starts in ContinueFromTransition, which then
        // sets the pending value back to NONE.
        m_TransitionNextState = state;
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.SCREEN_TRANSITION_IN, 0.15f);
		cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.TRANSITION_SCREEN);
    }

    public void ContinueFromTransition()
    {
        StartState(m_TransitionNextState);
        m_TransitionNextState = eState.NONE;
    }

    public void UpdateInGameMusic(bool levelUp)
    {
        // With a boss battle running, the boss loop plays. Otherwise the queue is cleared and the
        // loop is picked by difficulty: difficulty 2 gives GAMEPLAY_LOOP_1 + 1, and 3 or more
        // gives + 2. On level up the sting plays first and the loop is queued after it.
        cBossBattle bb = m_EnemyManager.GetCurrentBossBattle();

        if (bb != null)
        {
			cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.GAMEPLAY_BOSS_LOOP, true, 0.75f);
        }
        else
        {
            cAudioManager.eMusic levelUpSting = cAudioManager.eMusic.LEVEL_UP_STING;
            int iDifficultyTemp = Mathf.Min(2, cMasterManager.GetInstance().m_DifficultyManager.GetDifficulty() - 1);
            cAudioManager.eMusic gameplayLoop = (cAudioManager.eMusic)(((int)cAudioManager.eMusic.GAMEPLAY_LOOP_1) + iDifficultyTemp);

            cAudioManager AudioManager = cAudioManager.GetInstance();
            AudioManager.ClearQueue();

			if (levelUp)
			{

				AudioManager.PlayMusic(levelUpSting);
				AudioManager.QueueMusic(gameplayLoop);
			}
			else
			{
				AudioManager.PlayMusic(gameplayLoop);
			}
        }
    }

    public bool IsTouching()
    {
        return m_bIsTouching;
    }

    private void SetTimeScale(float timeScale)
    {
        // velocity is reset only on a real change, so repeated calls with the same target do not
        // restart an ease in progress.
        if (m_fTimeScale != timeScale)
        {
            m_fTimeScale = timeScale;
            velocity = 0;
        }
    }

    public ICoinMagnet GetCoinMagnet()
    {
        // Coins go to a clamburglar that is present, alive and not exiting; otherwise they go to
        // the player's character controller.
        cEnemyManager EnemyManager = cMasterManager.GetInstance().m_EnemyManager;
        cClamburglarBehaviour Clamburglar = EnemyManager.GetCurrentClamburglar();
        if (Clamburglar != null && !Clamburglar.IsDead() && !Clamburglar.IsExiting())
        {
            return Clamburglar;
        }
        else
        {
            cCharacterManager CharacterManager = cMasterManager.GetInstance().m_CharacterManager;
            cCharacterController CharacterController = CharacterManager.m_CharacterController;
            return CharacterController;
        }
    }

}
