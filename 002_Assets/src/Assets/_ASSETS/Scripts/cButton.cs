/*
 * Turns clicks on uGUI buttons, and optionally the device back key, into game actions chosen by a
 * serialized eButton value. Awake hooks ButtonPressed to the sibling Button's onClick, and
 * OnEnable/OnDisable add and remove the object from the back-button manager so that
 * BackButtonPressed can forward to the same handler. ButtonPressed runs one switch case, which
 * calls into the singleton managers reached through cMasterManager to change game state, show or
 * hide pages, spend currency or record analytics, and then requests a positive or negative click
 * sound. A static field shared by every instance records which state the privacy/EULA menu was
 * opened from, so that a different button can later return there.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRex.UI;

public class cButton : MonoBehaviour, IUIBackButtonListener 
{
	/// <summary>
	/// Unity stores serialized enums as integers, so inserting or reordering entries shifts the
	/// meaning of values already set on buttons in scenes and prefabs; new entries belong just
	/// before COUNT.
	/// </summary>
	public enum eButton
	{
		NOT_SET = 0,
		HUD_BOMB,
		HUD_PAUSE,
		RESULTS_RETRY,
		RESULTS_GACHA,
		RESULTS_FREE_GIFT,
		RESULTS_ACHIEVEMENTS,
		RESULTS_PHOTO,
		FREE_GIFT_COLLECT,
		FREE_GIFT_PLAY,
		GACHA_COLLECT,
		GACHA_PLAY,
		LEADERBOARD_PLAY,
		CHARACTER_UNLOCKED_PLAY,
		ACHIEVEMENTS_PLAY,
		TITLE_SETTINGS,
		TITLE_CHARACTERS,
		TITLE_WEAPONS,
		SETTINGS_BACK,
		CHARACTERS_PLAY,
		CHARACTERS_BACK,
		WEAPONS_PLAY,
		WEAPONS_BACK,
		CONTINUE_YES,
		CONTINUE_NO,
		WEAPONS_BUY,
		PAUSE_QUIT,
		PAUSE_RESTART,
		PAUSE_RESUME,
		LLAMA_POD_COLLECT,
		LLAMA_POD_PLAY,
		NOCOINS_POPUP_EXIT,
		NOCOINS_POPUP_CONTINUE,
		SETTINGS_VELRORO,
		SETTINGS_SOUND,
		SETTINGS_HOW_TO_PLAY,
		SETTINGS_CREDITS,
		SETTINGS_PRIVACY,
		CREDITS_BACK,
		TITLE_EULA,
		EULA_BACK,
		PRIVACY_BACK,
		TITLE_PRIVACY,
		RANK_CONTINUE,
		EULA_OR_PP_BACK,
		EULA_OR_PP_EULA,
		EULA_OR_PP_PRIVACY,
		PROFANITY_OK,
		REPLACE_WEAPON_OK,
		REPLACE_WEAPON_NO,
		REPLACE_WEAPON_BACK,
		EULA_OR_PP_SUMMARY,
		EULA_OR_PP_FAQ,
		CONTINUE_VIDEO,
		TITLE_VELRORO,
		VELRORO_BACK,
		PLEASE_WAIT_BACK,
		NO_INTERNET_BACK,
		SCREENSHOT_BACK,
		SCREENSHOT_SAVE,
		RESULTS_NO_GACHA,
		GACHA_BACK,
		FREE_GIFT_BACK,
		LLAMA_POD_BACK,
		CHARACTER_SELECT_LEFT,
		CHARACTER_SELECT_RIGHT,
		WEAPON_STORE_LEFT,
		WEAPON_STORE_RIGHT,
		SETTINGS_UNLOCK_ALL_CHARS,
		TUTORIAL_LLAMAPOD_CONTINUE,
		REALLY_QUIT_NO,
		REALLY_QUIT_YES,

		/// <summary>
		/// Explicit values start at NOT_SET = 0 and the rest follow one by one, so COUNT equals the
		/// number of entries above it.
		/// </summary>
		COUNT,
	}
	
	/// <summary>
	/// Chooses which switch case ButtonPressed runs; left as NOT_SET, a press only logs an error
	/// and plays the positive sound.
	/// </summary>
	public eButton m_Button = eButton.NOT_SET;
	/// <summary>
	/// When false, Awake attaches nothing, so ButtonPressed runs only if something else calls it.
	/// </summary>
	public bool m_bAutoAddListener = true;
	/// <summary>
	/// Gates both back-button registration and BackButtonPressed; changing it while the object is
	/// enabled leaves registration out of step with the flag.
	/// </summary>
	public bool m_RespondToBackButton = false;
	public bool m_bAccessButtonGlobally = false;
	/// <summary>
	/// Filled on the first SetInteractable call and reused afterwards.
	/// </summary>
	UnityEngine.UI.Button m_ButtonComponent = null;
	/// <summary>
	/// Static, so it is shared by every cButton: the privacy buttons on the title and settings
	/// screens write it, and EULA_OR_PP_BACK reads it to go back to whichever screen opened the
	/// menu. It starts as TITLE_SCREEN.
	/// </summary>
	private static cGameManager.eState m_PreEulaState = cGameManager.eState.TITLE_SCREEN;
	
	/// <summary>
	/// GetComponent&lt;Button&gt;() must find a Button on the same object when auto-add is on, or
	/// the AddListener call fails.
	/// </summary>
	void Awake()
	{
		if (m_bAutoAddListener)
		{
			GetComponent<Button>().onClick.AddListener(ButtonPressed);
		}
	}
	
	/// <summary>
	/// Registration follows the enabled state, so only active buttons are offered the back key.
	/// </summary>
	void OnEnable()
	{
		RegisterBackButton();
	}
	
	void OnDisable()
	{
		DeregisterBackButton();
	}

    /// <summary>
    /// Does nothing if the flag is off or the master manager has no back-button manager yet.
    /// </summary>
    public void RegisterBackButton()
    {
        if (m_RespondToBackButton && cMasterManager.GetInstance().m_BackButtonManager != null)
        {
            cMasterManager.GetInstance().m_BackButtonManager.RegisterBackButton(this);
        }
    }

    public void DeregisterBackButton()
    {
        if (m_RespondToBackButton && cMasterManager.GetInstance().m_BackButtonManager != null)
        {
            cMasterManager.GetInstance().m_BackButtonManager.DeRegisterBackButton(this);
        }
    }
	
	/// <summary>
	/// Returns true when the back key was handled here, false when this button declines.
	/// </summary>
	public bool BackButtonPressed()
	{
		// Declines when the flag is off, when the object is inactive in the hierarchy, or when the
		// game state's integer value is not above NOT_SET.
		if (m_RespondToBackButton && gameObject.activeInHierarchy && (int)(cMasterManager.GetInstance().m_GameManager.GetState()) > (int)(cGameManager.eState.NOT_SET))
		{	
			ButtonPressed();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up the Button only once and keeps it, so later calls avoid another GetComponent.
	/// </summary>
	public void SetInteractable(bool bInteractable)
	{
		if(m_ButtonComponent == null)
		{
			m_ButtonComponent = GetComponent<UnityEngine.UI.Button>();
		}
		m_ButtonComponent.interactable = bInteractable;
	}

	/// <summary>
	/// Runs the action for m_Button, then requests a click sound whose kind depends on
	/// playPositiveSound.
	/// </summary>
	public void ButtonPressed()
	{
		bool playPositiveSound = true;
	
		// Values with no case here, such as TITLE_EULA or RESULTS_NO_GACHA, do nothing but fall
		// through to the positive sound.
		switch(m_Button)
		{
		case eButton.HUD_BOMB:
		{
			cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.FireBomb();
			break;
		}
		case eButton.HUD_PAUSE:
		{
			// Pause is only entered from PLAYING; in any other state the press just plays the
			// sound.
			if (cMasterManager.GetInstance().m_GameManager.GetState() == cGameManager.eState.PLAYING)
			{	
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.PAUSED);
			}
			break;
		}
		case eButton.RESULTS_RETRY:
		{
			// The results-screen buttons act only while the results screen allows input; otherwise
			// the press is swallowed apart from the sound.
			if (cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.AllowInput())
			{
				cMasterManager.GetInstance().m_CharacterManager.CheckForRandomCharacter();
				cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);

				// A result of zero or less means a gift is ready; leaving by retry then records
				// the gift as not collected (false), while RESULTS_FREE_GIFT records true.
				int timeTillNextGift = cMasterManager.GetInstance().m_FreeGiftManager.GetTimeTillNextFreeGift();
				if ( timeTillNextGift <= 0 ) 
				{
					cAnalyticsManager.GetInstance().TrackFreeGiftCollected(false);
				}
			}
			break;
		}
		case eButton.RESULTS_GACHA:
		{
			if (cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.AllowInput())
			{
				cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.GACHA);
			}
			break;
		}
		case eButton.RESULTS_FREE_GIFT:
		{
			if (cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.AllowInput())
			{
				cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.FREE_GIFT);
				cAnalyticsManager.GetInstance().TrackFreeGiftCollected(true);
			}
			break;
		}
		case eButton.RESULTS_ACHIEVEMENTS:
		{
			if (cMasterManager.GetInstance().m_UIManager.m_ResultsScreen.AllowInput())
			{
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.ACHIEVEMENTS);
			}
			break;
		}
		case eButton.FREE_GIFT_COLLECT:
		{
			// Collecting is left to the gift screen, which receives the button value so it can
			// tell which button was pressed.
			cMasterManager.GetInstance().m_FreeGiftManager.m_GiftScreen.ButtonWasPressed(m_Button);
			break;
		}
		case eButton.FREE_GIFT_PLAY:
		case eButton.FREE_GIFT_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.RESULTS);
			break;
		}
		case eButton.LLAMA_POD_COLLECT:
		{
			cMasterManager.GetInstance().m_FreeGiftManager.m_LlamaPodScreen.ButtonWasPressed(m_Button);
			break;
		}
		case eButton.LLAMA_POD_PLAY:
		case eButton.LLAMA_POD_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RESULTS);
			break;
		}
		// All three gacha buttons go to the gacha screen, which tells them apart by the value
		// passed in.
		case eButton.GACHA_COLLECT:
		case eButton.GACHA_PLAY:
		case eButton.GACHA_BACK:
		{
			cMasterManager.GetInstance().m_CharacterManager.m_GachaScreen.ButtonWasPressed(m_Button);
			break;
		}
		case eButton.LEADERBOARD_PLAY:
		{
			cMasterManager.GetInstance().m_ScoringManager.m_LeaderboardScreen.AttemptToContinue();
			break;
		}
		case eButton.CHARACTER_UNLOCKED_PLAY:
		{
			cMasterManager.GetInstance().m_CharacterManager.CheckForRandomCharacter();
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			break;
		}
		case eButton.ACHIEVEMENTS_PLAY:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RESULTS);
			break;
		}
		case eButton.TITLE_SETTINGS:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.SETTINGS);
			break;
		}
		case eButton.TITLE_CHARACTERS:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.CHARACTERS);
			break;
		}
		case eButton.TITLE_WEAPONS:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.WEAPONS);
			break;
		}
		case eButton.SETTINGS_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			playPositiveSound = false;
			break;
		}
		case eButton.CHARACTERS_PLAY:
		{
			cMasterManager.GetInstance().m_CharacterManager.EquipCharacter(cMasterManager.GetInstance().m_CharacterManager.m_CharacterStoreScreen.GetCurrentCharacter());
			cAnalyticsManager.GetInstance().TrackCostumeChange();
			cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.CHARACTER_EQUIP);
		
			// m_TriggerGame is set before the transition call, so it is already true when
			// TransitionToState(TITLE_SCREEN) runs.
			cMasterManager.GetInstance().m_GameManager.m_TriggerGame = true;
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			break;
		}
		case eButton.CHARACTERS_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			playPositiveSound = false;
			break;
		}
		case eButton.WEAPONS_PLAY:
		{
			cMasterManager.GetInstance().m_GameManager.m_TriggerGame = true;
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			break;
		}
		case eButton.WEAPONS_BACK:
		{
			// Records a milestone event and prepares a billboard under the same placement name
			// before going back to the title screen; this is one of the three buttons that play
			// the negative sound.
			Upsight.recordMilestoneEvent("shop_screen_back_button");
			Upsight.prepareBillboard("shop_screen_back_button");
			playPositiveSound = false;
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
			break;
		}
		case eButton.WEAPONS_BUY:
		{
			// Buying goes straight through only when no starter weapon is set and the shown weapon
			// is free; in every other case the replace-weapon popup asks first.
			bool bWeaponIsFree = cMasterManager.GetInstance().m_WeaponManager.m_WeaponStoreScreen.IsWeaponFree();
			if (cMasterManager.GetInstance().m_WeaponManager.GetStarterWeapon() != cWeaponManager.eWeapons.NOT_SET || !bWeaponIsFree)
			{
				// The popup's new-purchase flag is true only when the current starter weapon is
				// SINGLE_SPIT; with any other starter it is false.
				cMasterManager.GetInstance().m_WeaponManager.m_ReplaceWeaponScreen.m_NewPurchaseMessage = cMasterManager.GetInstance().m_WeaponManager.GetStarterWeapon() == cWeaponManager.eWeapons.SINGLE_SPIT;
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.POPUP_REPLACE_WEAPON_SCREEN);
			}
			else
			{
				// Free weapon with no starter weapon set: bought at once without the popup.
				cMasterManager.GetInstance().m_WeaponManager.m_WeaponStoreScreen.BuyWeapon();
			}
			break;
		}
		case eButton.CONTINUE_VIDEO:
		{
			cContinueScreen.HandleYesButton();
			break;
		}
		case eButton.CONTINUE_YES:
		{
			// Example: 120 coins against a price of 100 passes, leaving 20 and resuming play; 50
			// coins fails and only opens the out-of-coins popup, with nothing charged.
			int coins = cSaveDataComponent_Player.GetInstance().GetCurrency();
			int coinPrice = cMasterManager.GetInstance().m_PriceManager.GetItemPrice(cPriceManager.ePriceItem.PRICE_CONTINUE);
			if (coins >= coinPrice)
			{
				// Currency is taken by adding the negative price, then the spend is added to the
				// run stats and the achievement manager is told about coins spent and about a
				// continue being used.
				cSaveDataComponent_Player.GetInstance().AddCurrency(-coinPrice);
				cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.COINS_SPENT, coinPrice);
				cMasterManager.GetInstance().m_AchievementManager.CoinsSpent();
				// The purchase sound is requested here, and the positive button sound is still
				// requested after the switch.
				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.PURCHASE_SOUND);
				cMasterManager.GetInstance().m_AchievementManager.UseAContinue();
				cSaveDataComponent_Player.GetInstance().GetSaveData().IncreaseRunStat(cSaveDataComponent_Player.eStats.USED_CONTINUE);

				// Music is updated before PLAYING starts, so the state change happens with the
				// in-game music already set.
				cMasterManager.GetInstance().m_GameManager.UpdateInGameMusic(true);
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.PLAYING);
			}
			else
			{
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.POPUP_OUTOFCOIN_SCREEN);
			}
			break;
		}
		case eButton.CONTINUE_NO:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.LEADERBOARD);
			break;
		}
		case eButton.PAUSE_QUIT:
		{
			// Run stats are committed before leaving, so progress from the abandoned run is kept;
			// the restart case does the same.
			cSaveDataComponent_Player.GetInstance().GetSaveData().CommitRunStatsToSaveData();
			cMasterManager.GetInstance().m_CharacterManager.CheckForRandomCharacter();

			// An active gameplay-basics tutorial is cancelled so it does not carry into the next
			// screen or run.
			if (cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
            {
                cMasterManager.GetInstance().m_TutorialManager.CancelCurrentTutorial();
            }

			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);		

			// After the state change all sounds stop and in-game sounds are unpaused, clearing the
			// pause left over from the pause menu.
			cAudioManager.GetInstance().StopAllSounds();
			cAudioManager.GetInstance().PauseIngameSounds(false);
			break;
		}
		case eButton.PAUSE_RESTART:
		{
			cSaveDataComponent_Player.GetInstance().GetSaveData().CommitRunStatsToSaveData();

			if (cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive(cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS))
            {
                cMasterManager.GetInstance().m_TutorialManager.CancelCurrentTutorial();
            }

			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RESTART);
			cAudioManager.GetInstance().StopAllSounds();
			cAudioManager.GetInstance().PauseIngameSounds(false);
			break;
		}
		case eButton.PAUSE_RESUME:
		{
			// Resume is ignored while the UI is transitioning or the transition page is showing.
			if (!cMasterManager.GetInstance().m_UIManager.IsTransitioning() && !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN))
			{
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.PLAYING);
			}
			break;
		}
		case eButton.NOCOINS_POPUP_EXIT:
		case eButton.NOCOINS_POPUP_CONTINUE:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_OUTOFCOIN_SCREEN, false);
			break;
		}
		case eButton.SETTINGS_VELRORO:
		{
            //Open the VELRORO screen
            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.VELRORO_SCREEN);

            //record event
            cAnalyticsManager.GetInstance().TrackSettingsEvent("velroro");
			break;
		}
		case eButton.TITLE_VELRORO:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.VELRORO_MORE_GAMES);
			break;
		}
		case eButton.SETTINGS_SOUND:
		{
			// One switch drives both music and effects from the music flag alone. Example:
			// music-disabled false gives disablePrefs true, so both flags become true, music and
			// sounds are turned off and "mute"; pressing again turns both back on and records
			// "unmute".
			bool disablePrefs = !cMasterManager.GetInstance().m_PlayerSave.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_MUSIC);
			
			cMasterManager.GetInstance().m_PlayerSave.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_MUSIC, disablePrefs);
			cMasterManager.GetInstance().m_PlayerSave.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_SFX, disablePrefs);
			cAudioManager.GetInstance().ToggleMusicGlobal(!disablePrefs);
			cAudioManager.GetInstance().ToggleSoundsGlobal(!disablePrefs);
			
			cAnalyticsManager.GetInstance().TrackSettingsEvent(disablePrefs ? "mute" : "unmute");
			break;
		}
		case eButton.SETTINGS_HOW_TO_PLAY:
		{
			// Marks the gameplay-basics tutorial as not completed before entering PLAYING, so the
			// tutorial can run again.
			cMasterManager.GetInstance().m_PlayerSave.GetSaveData().SetHasCompletedTutorial((int)cTutorialManager.eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS, false);
			cMasterManager.GetInstance().m_GameManager.TransitionToState(cGameManager.eState.PLAYING);
			
			cAnalyticsManager.GetInstance().TrackSettingsEvent("replay tutorial");
			break;
		}
		case eButton.SETTINGS_CREDITS:
		{
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CREDITS_SCREEN);
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN, false);
			
			cAnalyticsManager.GetInstance().TrackSettingsEvent("credits");
			break;
		}
		case eButton.SETTINGS_PRIVACY:
		{
			// Records SETTINGS as the return target before opening the privacy/EULA menu.
			m_PreEulaState = cGameManager.eState.SETTINGS;
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.EULA_OR_PP);
			
			cAnalyticsManager.GetInstance().TrackSettingsEvent("privacy");
			break;
		}
		case eButton.CREDITS_BACK:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CREDITS_SCREEN, false);
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.SETTINGS_SCREEN);
			break;
		}
		case eButton.TITLE_PRIVACY:
		{
			m_PreEulaState = cGameManager.eState.TITLE_SCREEN;
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.EULA_OR_PP);
			break;
		}
		// Closing the EULA or privacy page returns to the menu without touching m_PreEulaState, so
		// the menu's own back button still returns to where it was first opened from.
		case eButton.EULA_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.EULA_OR_PP);
			break;
		}
		case eButton.PRIVACY_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.EULA_OR_PP);
			break;
		}	
		case eButton.EULA_OR_PP_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(m_PreEulaState);
			break;
		}	
		case eButton.EULA_OR_PP_EULA:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.EULA);
			break;
		}	
		case eButton.EULA_OR_PP_PRIVACY:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.PRIVACY);
			break;
		}		
		case eButton.EULA_OR_PP_SUMMARY:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.SUMMARY);
			break;
		}	
		case eButton.EULA_OR_PP_FAQ:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.FAQ);
			break;
		}	
		case eButton.RANK_CONTINUE:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.NEW_RANK_SCREEN, false);
		
			break;
		}	
		
		case eButton.PROFANITY_OK:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_PROFANITY_SCREEN, false);
			break;
		}

		case eButton.REPLACE_WEAPON_NO:
		case eButton.REPLACE_WEAPON_BACK:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_REPLACE_WEAPON_SCREEN, false);
			break;
		}

		case eButton.REPLACE_WEAPON_OK:
		{
			// The popup is hidden first, then the weapon currently shown in the store is bought.
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_REPLACE_WEAPON_SCREEN, false);
			cMasterManager.GetInstance().m_WeaponManager.m_WeaponStoreScreen.BuyWeapon();
			break;
		}

		case eButton.VELRORO_BACK:
		{
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.SETTINGS);
			break;
		}
		
		case eButton.PLEASE_WAIT_BACK:
		{
			// Destroys the billboard under this placement name before closing the popup and going
			// to the title screen.
			Upsight.destroyBillboard("more_nick_click");
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.PLEASE_WAIT_POPUP, false);
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
			break;
		}

		case eButton.NO_INTERNET_BACK:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.INTERNET_OFFLINE_POPUP, false);
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
			break;
		}

		case eButton.RESULTS_PHOTO:
		{
			// Shows the screenshot page and hides results; the back and save buttons reverse this,
			// and save first calls SaveToCameraRoll.
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.SCREENSHOT_SCREEN);
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.RESULTS_SCREEN, false);
			break;
		}

		case eButton.SCREENSHOT_BACK:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.SCREENSHOT_SCREEN, false);
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);
			break;
		}

		case eButton.SCREENSHOT_SAVE:
		{
			cMasterManager.GetInstance().m_ScreenShotManager.SaveToCameraRoll();
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.SCREENSHOT_SCREEN, false);
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);
			break;
		}

		case eButton.CHARACTER_SELECT_LEFT:
		case eButton.CHARACTER_SELECT_RIGHT:
		{
			cMasterManager.GetInstance().m_CharacterManager.m_CharacterStoreScreen.ButtonPressed(m_Button);
			break;
		}

		case eButton.WEAPON_STORE_LEFT:
		case eButton.WEAPON_STORE_RIGHT:
		{
			cMasterManager.GetInstance().m_WeaponManager.m_WeaponStoreScreen.ButtonPressed(m_Button);
			break;
		}

		case eButton.SETTINGS_UNLOCK_ALL_CHARS:
		{
			// Acts only when the app's bundle identifier contains the checked substring at a
			// position above zero; otherwise the press just plays the sound.
			if (Application.bundleIdentifier.IndexOf(".elnerex.") > 0)
			{
				cSaveDataComponent_Player.GetInstance().GetSaveData().SetAllCharactersUnlockedAndSeen();
			}
			break;
		}

		case eButton.TUTORIAL_LLAMAPOD_CONTINUE:
		{
			cMasterManager.GetInstance().m_TutorialManager.ContinueLlamaPodTutorial();
			break;		
		}
		
		// An unconfigured button reports its GameObject name in the error log so it can be found
		// in the scene.
		case eButton.NOT_SET:
		{
			Debug.LogError("Button not set! " + this.gameObject.name);
			break;
		}

		case eButton.REALLY_QUIT_YES:
		{
			// The game is saved before the popup is hidden and before Application.Quit is called.
			ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_REALLY_QUIT_SCREEN, false);
			cAndroidActivityLifecycleMonitor.Uninstall();
			Application.Quit();
			break;
		}

		case eButton.REALLY_QUIT_NO:
		{
			cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.POPUP_REALLY_QUIT_SCREEN, false);
			cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
			break;
		}
		}
		
		// Only SETTINGS_BACK, CHARACTERS_BACK and WEAPONS_BACK clear playPositiveSound; every
		// other value, including those with no case, requests the positive sound.
		if (playPositiveSound)
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.POSITIVE_BUTTON_PRESS);
		else
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.NEGATIVE_BUTTON_PRESS);
	}
}
