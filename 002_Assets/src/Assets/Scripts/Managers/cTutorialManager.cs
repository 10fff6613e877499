using UnityEngine;

public class cTutorialManager : MonoBehaviour
{
	public enum eTutorialIndex
	{
		TUTORIAL_NONE = -1,						// Set at point where no active tutorials are running
		TUTORIAL_GAMEPLAY_BASICS = 0,			// Teaches player to move and dodge and to fire a bomb (the post launch bomb that clears the field)
		TUTORIAL_LLAMAPOD,						// Teaches the player about the pod. How it works and the rewards for shooting it.
		TUTORIAL_CHANGE_CHARACTER,				// Teaches the player how and wher to change characters
		TUTORIAL_WEAPON_STORE,					// Teaches how and where to buy weapon upgrades
		TUTORIAL_GACHA,							// Teaches player how and when to get tokens from the gacha machine
		TUTORIAL_BURGLAR,						// Tells the player about the enemy spawners
	};

	public enum eGamePlayBasicsState
	{
		STATE_MOVING_WAIT = 0,					// Indicates where the player should move and when to fire the bomb
		STATE_MOVING_END,						// Shows dancing enemies to shoot
		STATE_BOMB_BEGIN,						// Prompts player to press bomb button
		STATE_BOMB_WAIT_FOR_CHARGE,				// Waits for the bomb to charge up
		STATE_BOMB_WAIT_TO_TRIGGER,				// Waits for player to fire bomb
		STATE_BOMB_END,							// Post bomb shot screen. Tells player about the bomb.
		STATE_WEAPON_PICKUP_WAIT,				// Shows an arrow pointing at a weapon pickup
		STATE_WEAPON_PICKUP_END,				// Congratulates player on learning the basics so far
		STATE_NONE,								// used to reset the tutorial
	};

	public enum eLlamaPodState
	{
		STATE_LLAMAPOD_WAIT_FOR_INPUT = 0,		// Waits for player to destroy llamapod
		STATE_LLAMAPOD_END,						// Collect you rewards screen
		STATE_NONE,								// Used to reset tutorial
	};

	public enum eWeaponStoreState
	{
		STATE_WAIT_FOR_BUTTON = 0,				// Waits for player to adknowledge the weapon screen is avaliable
		STATE_END,								// Hides the prompt and completes the tutorial
		STATE_NONE,								// Resets the tutorial
	};

	public enum eCharacterStoreState
	{
		STATE_WAIT_FOR_BUTTON = 0,				// Waits for player to adknowledge the Character screen is avaliable
		STATE_END,								// Hides the prompt and completes the tutorial
		STATE_NONE,								// Resets the tutorial
	};

	public enum eGachaState
	{
		STATE_GACHA_WAIT = 0,					// Waits for player to go to the gacha screen
		STATE_GACHA_SCREEN,						// Waits for player to collect the reward from the gacha machine
		STATE_GACHA_END,						// Completes the tutorial
		STATE_NONE,								// Resets tutorial
	};

	public enum eBurglarState
	{
		STATE_WAIT = 0,							// Tells player about the eggs and the enemy spawners
		STATE_END,								// Completes the tutorial
		STATE_NONE,								// Resets the tutorial
	};

	public GameObject m_FirstSet;													// The enemy set that bounces up and down
	public GameObject m_SecondSet;													// The formation set

	private cMasterManager m_MasterManager;
	private float m_Timer;															// General timer used for the tutorials
	private bool m_PickedUpPowerUp;													// Has the player picked up a weapon. Used in the gameplay basics tutorial
	private bool m_CollectedGacha;													// Has the player collected the reward from the gacha machine. Used in the gacha tutorial.
	private bool m_ContinueLlamaPod;
	
	// State variables for the various tutorials
	private eTutorialIndex m_CurrentTutorial = eTutorialIndex.TUTORIAL_NONE;
	private eGamePlayBasicsState m_CurrentGameplayBasicsState = eGamePlayBasicsState.STATE_NONE;
	private eLlamaPodState m_CurrentLlamaPodState = eLlamaPodState.STATE_NONE;
	private eGachaState m_CurrentGachaState = eGachaState.STATE_NONE;
	private eWeaponStoreState m_CurrentWeaponStoreState = eWeaponStoreState.STATE_NONE;
	private eCharacterStoreState m_CurrentCharacterStoreState = eCharacterStoreState.STATE_NONE;
	private eBurglarState m_CurrentBuglarState = eBurglarState.STATE_NONE;

	void Awake()
	{
		m_MasterManager = cMasterManager.GetInstance();
		m_MasterManager.m_TutorialManager = this;
	}

	void Update()
	{
		if(m_CurrentTutorial == eTutorialIndex.TUTORIAL_NONE)
		{
			return;
		}

		switch(m_CurrentTutorial)
		{
			case eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS:
			{
				UpdateGameplayBasicsTutorial();
			}
			break;

			case eTutorialIndex.TUTORIAL_LLAMAPOD:
			{
				UpdateLlamaPodTutorial();
			}
			break;

			case eTutorialIndex.TUTORIAL_GACHA:
			{
				UpdateGachaTutorial();
			}
			break;

			case eTutorialIndex.TUTORIAL_WEAPON_STORE:
			{
				UpdateWeaponStoreState();
			}
			break;

			case eTutorialIndex.TUTORIAL_CHANGE_CHARACTER:
			{
				UpdateCharacterStoreState();
			}
			break;

			case eTutorialIndex.TUTORIAL_BURGLAR:
			{
				UpdateBurglarState();
			}
			break;
		}
	}

	// This function will setup a tutorial if the tutorial has never been shown before
	public bool ActivateTutorial(eTutorialIndex index)
	{
		if(m_CurrentTutorial != eTutorialIndex.TUTORIAL_NONE)
		{
			return false;
		}

		if(IsTutorialCompleted(index))
		{
			return false;
		}

		m_CurrentTutorial = index;

		switch(m_CurrentTutorial)
		{
			case eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS:
			{
				SetGameplayBasicsState(eGamePlayBasicsState.STATE_MOVING_WAIT);
			}
			break;

			case eTutorialIndex.TUTORIAL_LLAMAPOD:
			{
				SetLlamaPodState(eLlamaPodState.STATE_LLAMAPOD_WAIT_FOR_INPUT);
			}
			break;

			case eTutorialIndex.TUTORIAL_GACHA:
			{
				SetGachaState(eGachaState.STATE_GACHA_WAIT);
			}
			break;

			case eTutorialIndex.TUTORIAL_WEAPON_STORE:
			{
				SetWeaponStoreState(eWeaponStoreState.STATE_WAIT_FOR_BUTTON);
			}
			break;

			case eTutorialIndex.TUTORIAL_CHANGE_CHARACTER:
			{
				SetCharacterStoreState(eCharacterStoreState.STATE_WAIT_FOR_BUTTON);
			}
			break;
			case eTutorialIndex.TUTORIAL_BURGLAR:
			{

				SetBurglarState(eBurglarState.STATE_WAIT);
			}
			break;
		}

		return true;
	}

	// Sets all the tutorial states to none and all related variables to 0
	public void CancelCurrentTutorial()
	{
		m_CurrentTutorial = eTutorialIndex.TUTORIAL_NONE;
		SetGameplayBasicsState(eGamePlayBasicsState.STATE_NONE);
		SetLlamaPodState(eLlamaPodState.STATE_NONE);
		SetGachaState(eGachaState.STATE_NONE);
		SetWeaponStoreState(eWeaponStoreState.STATE_NONE);
		SetCharacterStoreState(eCharacterStoreState.STATE_NONE);
		SetBurglarState(eBurglarState.STATE_NONE);
	}
	
	// Returns true if any tutorial is running the the index matches the tutorial running.
	public bool IsTutorialActive(eTutorialIndex index)
	{
		switch(index)
		{
			case eTutorialIndex.TUTORIAL_GAMEPLAY_BASICS:
			{
				if(m_CurrentGameplayBasicsState != eGamePlayBasicsState.STATE_NONE)
				{
					return true;
				}
			}
			break;

			case eTutorialIndex.TUTORIAL_LLAMAPOD:
			{
				if(m_CurrentLlamaPodState != eLlamaPodState.STATE_NONE)
				{
					return true;
				}
			}
			break;

			case eTutorialIndex.TUTORIAL_GACHA:
			{
				if(m_CurrentGachaState != eGachaState.STATE_NONE)
				{
					return true;
				}
			}
			break;

			case eTutorialIndex.TUTORIAL_WEAPON_STORE:
			{
				if(m_CurrentWeaponStoreState != eWeaponStoreState.STATE_NONE)
				{
					return true;
				}
			}
			break;

			case eTutorialIndex.TUTORIAL_CHANGE_CHARACTER:
			{
				if(m_CurrentCharacterStoreState != eCharacterStoreState.STATE_NONE)
				{
					return true;
				}
			}
			break;

			case eTutorialIndex.TUTORIAL_BURGLAR:
			{
				if(m_CurrentBuglarState != eBurglarState.STATE_NONE)
				{
					return true;
				}
			}
			break;
		}

		return false;
	}

	// Returns true if the tutorial is blocking the player from firing weapons/bombs
	public bool IsBlockingShooting()
	{
		return (m_CurrentGameplayBasicsState == eGamePlayBasicsState.STATE_BOMB_WAIT_FOR_CHARGE) || (m_CurrentGameplayBasicsState == eGamePlayBasicsState.STATE_BOMB_WAIT_TO_TRIGGER);
	}

	// Returns if the tutorial at index has been completed.
	public bool IsTutorialCompleted(eTutorialIndex index)
	{
		return m_MasterManager.m_PlayerSave.GetSaveData().GetHasCompletedTutorial((int)index);
	}

	// Sets the tutorial index has having been completed and saves
	private void CompleteTutorial(eTutorialIndex index)
	{
		m_MasterManager.m_PlayerSave.GetSaveData().SetHasCompletedTutorial((int)index, true);
		m_CurrentTutorial = eTutorialIndex.TUTORIAL_NONE;
	}

	// Returns the state of the Gameplay Basics Tutorial
	public eGamePlayBasicsState GetCurrentGamePlayBasicsState()
	{
		return m_CurrentGameplayBasicsState;
	}
	
	// Flag used to let the tutorial know that the player has picked up the newly spawns powerup
	public void PickedUpPowerUp()
	{
		if(m_CurrentGameplayBasicsState == eGamePlayBasicsState.STATE_WEAPON_PICKUP_WAIT)
		{
			m_PickedUpPowerUp = true;
		}
	}

	// Sets the Gameplay Basics Tutorial State
	private void SetGameplayBasicsState(eGamePlayBasicsState state)
	{
		m_CurrentGameplayBasicsState = state;

		switch(state)
		{
			case eGamePlayBasicsState.STATE_MOVING_WAIT:
			{
				m_Timer = 0.0f;
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_MOVING_SCREEN);
			}
			break;

			case eGamePlayBasicsState.STATE_MOVING_END:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_MOVING_SCREEN", "Has moved");

				// Spawn enemies
				if(m_FirstSet)
				{
					m_MasterManager.m_EnemyManager.SpawnParticularSet(m_FirstSet);
				}

				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_MOVING_SCREEN, false);
				m_Timer = 1.0f;
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_BEGIN:
			{
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_BOMB_SCREEN);
				m_Timer = 1.0f;
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_WAIT_FOR_CHARGE:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_BOMB_SCREEN", "Has lifted finger");

				// Second batch of enemies
				if(m_SecondSet)
				{
					m_MasterManager.m_EnemyManager.SpawnParticularSet(m_SecondSet);
				}
			}
			break;
			
			case eGamePlayBasicsState.STATE_BOMB_WAIT_TO_TRIGGER:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BOMB_SCREEN, false);
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_BOMB_SECOND_SCREEN);
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_END:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_BOMB_SCREEN", "Has launched bomb");

				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BOMB_SECOND_SCREEN, false);
				m_Timer = 2.0f;
			}
			break;

			case eGamePlayBasicsState.STATE_WEAPON_PICKUP_WAIT:
			{
				m_MasterManager.m_PickupManager.SpawnParticularPickup(cPickupManager.ePickups.WEAPON);
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_WEAPON_SCREEN);
			}
			break;

			case eGamePlayBasicsState.STATE_WEAPON_PICKUP_END:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_WEAPON_SCREEN", "Has picked up weapon");

				SetGameplayBasicsState(eGamePlayBasicsState.STATE_NONE);
				CompleteTutorial(m_CurrentTutorial);
			}
			break;

			case eGamePlayBasicsState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_MOVING_SCREEN, false);
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BOMB_SCREEN, false);
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BOMB_SECOND_SCREEN, false);
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_WEAPON_SCREEN, false);
				m_PickedUpPowerUp = false;
				m_Timer = 0.0f;
			}
			break;
		}
	}
	
	// Updates the Gameplay Basics state machine
	private void UpdateGameplayBasicsTutorial()
	{
		if(m_MasterManager.m_GameManager.GetState() == cGameManager.eState.DYING)
		{
			CancelCurrentTutorial();
			return;
		}

		switch(m_CurrentGameplayBasicsState)
		{
			case eGamePlayBasicsState.STATE_MOVING_WAIT:
			{
				// Waits for player to move
				if((m_MasterManager.m_GameManager.GetTimeScale() >= 1.0f) && (m_MasterManager.m_GameManager.IsTouching()))
				{
					m_Timer += Time.deltaTime;
				}
				if(m_Timer > 1.5f)
				{
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_MOVING_END);
				}
			}
			break;

			case eGamePlayBasicsState.STATE_MOVING_END:
			{
				// Wait until all enemies are destroyed or the timer elapses
				m_Timer -= Time.deltaTime;
				if(m_Timer <= 0.0f)
				{
					m_Timer = 0.0f;
					if(m_MasterManager.m_EnemyManager.GetActiveEnemies() <= 0)
					{
						SetGameplayBasicsState(eGamePlayBasicsState.STATE_BOMB_BEGIN);
					}
				}
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_BEGIN:
			{
				// Pauses the game after a delay
				if(m_Timer > 0.0f)
				{
					m_Timer -= Time.deltaTime;
					if(m_Timer <= 0.0f)
					{
						m_Timer = 0.0f;
						m_MasterManager.m_GameManager.TutorialPauseTime(true);
					}
				}

				// Waits for the game to be paused and the player to lift their finger
				if((m_MasterManager.m_GameManager.GetTimeScale() < 1.0f) && (!m_MasterManager.m_GameManager.IsTouching()))
				{
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_BOMB_WAIT_FOR_CHARGE);
				}
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_WAIT_FOR_CHARGE:
			{
				// Waits for player to charge the bomb
				if(m_MasterManager.m_CharacterManager.m_CharacterController.IsBombCharged())
				{
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_BOMB_WAIT_TO_TRIGGER);
				}
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_WAIT_TO_TRIGGER:
			{
				// Lets player trigger a bomb
				if(!m_MasterManager.m_CharacterManager.m_CharacterController.IsBombCharged())
				{
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_BOMB_END);
				}
			}
			break;

			case eGamePlayBasicsState.STATE_BOMB_END:
			{
				// Waits a moment before moving on to the weapon pickup
				m_Timer -= Time.deltaTime;
				if(m_Timer <= 0.0f)
				{
					m_Timer = 0.0f;
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_WEAPON_PICKUP_WAIT);
				}
			}
			break;

			case eGamePlayBasicsState.STATE_WEAPON_PICKUP_WAIT:
			{
				// Waits for the player to pickup the power up
				if(m_PickedUpPowerUp)
				{
					SetGameplayBasicsState(eGamePlayBasicsState.STATE_WEAPON_PICKUP_END);
					m_PickedUpPowerUp = false;
				}
				else
				{
					if(!m_MasterManager.m_PickupManager.IsPickupActive())
					{
						m_MasterManager.m_PickupManager.SpawnParticularPickup(cPickupManager.ePickups.WEAPON);
					}
				}
			}
			break;
		}
	}

	// Returns the state of the llamapod tutorial
	public eLlamaPodState GetCurrentLlamaPodState()
	{
		return m_CurrentLlamaPodState;
	}

	// Allows the player to click to continue past the llamapod tutorial
	public void ContinueLlamaPodTutorial()
	{
		if(m_CurrentLlamaPodState == eLlamaPodState.STATE_LLAMAPOD_WAIT_FOR_INPUT)
		{
			m_ContinueLlamaPod = true;
		}
	}

	// Sets the state of the Llama Pod Tutorial
	public void SetLlamaPodState(eLlamaPodState state)
	{
		m_CurrentLlamaPodState = state;

		switch(m_CurrentLlamaPodState)
		{
			case eLlamaPodState.STATE_LLAMAPOD_WAIT_FOR_INPUT:
			{
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_LLAMAPOD);
				m_Timer = 1.5f;
				m_ContinueLlamaPod = false;
			}
			break;

			case eLlamaPodState.STATE_LLAMAPOD_END:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_RESULTS_LLAMAPOD", "Has Tapped to continue");
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_LLAMAPOD, false);
				CompleteTutorial(m_CurrentTutorial);
			}
			break;

			case eLlamaPodState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_LLAMAPOD, false);
				m_ContinueLlamaPod = false;
			}
			break;
		}
	}

	// Updates the Llama Pod Tutorial
	public void UpdateLlamaPodTutorial()
	{
		switch(m_CurrentLlamaPodState)
		{
			case eLlamaPodState.STATE_LLAMAPOD_WAIT_FOR_INPUT:
			{
				if(m_Timer > 0.0f)
				{
					m_Timer -= Time.deltaTime;
					if(m_Timer < 0.0f)
					{
						m_Timer = 0.0f;
					}
				}
				else
				{
					if(m_ContinueLlamaPod)
					{
						SetLlamaPodState(eLlamaPodState.STATE_LLAMAPOD_END);
					}
				}
			}
			break;
		}
	}

	// Used to let the tutorial know the player has collected the reward for the gacha machine
	public void SetGachaCollected()
	{
		if(m_CurrentGachaState == eGachaState.STATE_GACHA_SCREEN)
		{
			m_CollectedGacha = true;
		}
	}

	// Sets the state of the Gacha Tutorial
	public void SetGachaState(eGachaState state)
	{
		m_CurrentGachaState = state;

		switch(m_CurrentGachaState)
		{
			case eGachaState.STATE_GACHA_WAIT:
			{
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_GACHA);
				m_CollectedGacha = false;
			}
			break;

			case eGachaState.STATE_GACHA_SCREEN:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_RESULTS_GACHA", "Gone to the gacha screen.");
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_GACHA, false);
			}
			break;

			case eGachaState.STATE_GACHA_END:
			{
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_RESULTS_GACHA", "Activated the gacha.");
				CompleteTutorial(m_CurrentTutorial);
				SetGachaState(eGachaState.STATE_NONE);

			}
			break;

			case eGachaState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_GACHA, false);
				m_CollectedGacha = false;
			}
			break;
		}
	}

	// Updates the Gacha Tutorial
	public void UpdateGachaTutorial()
	{
		switch(m_CurrentGachaState)
		{
			case eGachaState.STATE_GACHA_WAIT:
			{
				if(cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.GACHA_SCREEN))
				{
					SetGachaState(eGachaState.STATE_GACHA_SCREEN);
				}
			}
			break;

			case eGachaState.STATE_GACHA_SCREEN:
			{
				if(m_CollectedGacha)
				{
					SetGachaState(eGachaState.STATE_GACHA_END);
				}
			}
			break;
		}
	}

	// Returns the state of the weapon store tutorial
	public eWeaponStoreState GetCurrentWeaponStoreState()
	{
		return m_CurrentWeaponStoreState;
	}

	// Sets the state of the weapon store tutorial
	public void SetWeaponStoreState(eWeaponStoreState state)
	{
		m_CurrentWeaponStoreState = state;

		switch(state)
		{
			case eWeaponStoreState.STATE_WAIT_FOR_BUTTON:
			{
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_WEAPON_STORE);
			}
			break;

			case eWeaponStoreState.STATE_END:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_WEAPON_STORE, false);
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_WEAPON_STORE", "Has tapped to enter the weapon store");

				CompleteTutorial(eTutorialIndex.TUTORIAL_WEAPON_STORE);
				SetWeaponStoreState(eWeaponStoreState.STATE_NONE);
			}
			break;

			case eWeaponStoreState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_WEAPON_STORE, false);
			}
			break;
		}
	}

	// Updates the weapon store tutorial
	public void UpdateWeaponStoreState()
	{
		switch(m_CurrentWeaponStoreState)
		{
			case eWeaponStoreState.STATE_WAIT_FOR_BUTTON:
			{
				if(m_MasterManager.m_UIManager.IsPageActive(cPage.ePage.WEAPON_STORE_SCREEN))
				{
					SetWeaponStoreState(eWeaponStoreState.STATE_END);
				}
			}
			break;

			case eWeaponStoreState.STATE_END:
			{
			}
			break;
		}
	}

	// Returns the state of the character store tutorial
	public eCharacterStoreState GetCurrentCharacterStoreState()
	{
		return m_CurrentCharacterStoreState;
	}

	// Sets the state of the character store tutorial
	public void SetCharacterStoreState(eCharacterStoreState state)
	{
		m_CurrentCharacterStoreState = state;

		switch(state)
		{
			case eCharacterStoreState.STATE_WAIT_FOR_BUTTON:
			{
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_CHARACTER_STORE);
			}
			break;

			case eCharacterStoreState.STATE_END:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_CHARACTER_STORE, false);
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_CHARACTER_STORE", "Has tapped to enter the character store");

				CompleteTutorial(eTutorialIndex.TUTORIAL_CHANGE_CHARACTER);
				SetCharacterStoreState(eCharacterStoreState.STATE_NONE);
			}
			break;

			case eCharacterStoreState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_CHARACTER_STORE, false);
			}
			break;
		}
	}

	// Updates the character store tutorial
	public void UpdateCharacterStoreState()
	{
		switch(m_CurrentCharacterStoreState)
		{
			case eCharacterStoreState.STATE_WAIT_FOR_BUTTON:
			{
				if(m_MasterManager.m_UIManager.IsPageActive(cPage.ePage.CHARACTER_STORE_SCREEN))
				{
					SetCharacterStoreState(eCharacterStoreState.STATE_END);
				}
			}
			break;
		}
	}

	// Returns the state of the burglar tutorial
	public eBurglarState GetCurrentBurglarState()
	{
		return m_CurrentBuglarState;
	}

	// Sets the state of the burglar tutorial
	public void SetBurglarState(eBurglarState state)
	{
		m_CurrentBuglarState = state;

		switch(m_CurrentBuglarState)
		{
			case eBurglarState.STATE_WAIT:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.WEAPON_NAME_SCREEN, false);
				m_MasterManager.m_UIManager.ShowPage(cPage.ePage.TUTORIAL_BURGLAR);
				m_Timer = 4.1f;
				m_MasterManager.m_GameManager.TutorialPauseTime(true);
			}
			break;

			case eBurglarState.STATE_END:
			{
				m_MasterManager.m_GameManager.TutorialPauseTime(false);
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BURGLAR, false);
				cAnalyticsManager.GetInstance().TrackTutorial("TUTORIAL_BURGLAR", "Has read the instructions");

				CompleteTutorial(eTutorialIndex.TUTORIAL_BURGLAR);
				SetBurglarState(eBurglarState.STATE_NONE);
			}
			break;

			case eBurglarState.STATE_NONE:
			{
				m_MasterManager.m_UIManager.HidePage(cPage.ePage.TUTORIAL_BURGLAR, false);
			}
			break;
		}
	}

	// Updates the burglar tutorial
	public void UpdateBurglarState()
	{
		switch(m_CurrentBuglarState)
		{
			case eBurglarState.STATE_WAIT:
			{
				if(m_Timer > 0.0f)
				{
					if(!cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.PAUSE_SCREEN))
					{
						m_Timer -= Time.unscaledDeltaTime;
					}

					if(m_Timer <= 0.0f)
					{
						SetBurglarState(eBurglarState.STATE_END);
					}
				}
			}
			break;
		}
	}
};
