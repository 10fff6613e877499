/*
 * Holds the single persistent instance through which the managers are reached, and owns graphics
 * quality. In Awake it seeds the random generator, records the display resolution, applies the
 * saved or default quality, survives scene loads and publishes itself as the instance.
 * Sub-managers such as the input manager then store themselves into its public fields from their
 * own Awake, so this Awake has to run first. Other managers are fetched lazily from their own
 * GetInstance on first use. SetQualityLevel drives frame rate, light probes and resolution
 * together, and a scene-load callback reapplies the probe setting.
 */
using UnityEngine;
using ElneRex;
using System;

public class cMasterManager : MonoBehaviour {
	
	// The MasterManager singleton instance (accessible across all child classes)
	private static cMasterManager	m_Instance;

	// Sub-managers we need to initialise
	[HideInInspector]
	public cUIManager				m_UIManager;
	[HideInInspector]
	public cGameManager				m_GameManager;
	[HideInInspector]
	public cInputManager			m_InputManager;
	[HideInInspector]
	public cTweakablesManager		m_TweakablesManager;
	[HideInInspector]
	public cCharacterManager		m_CharacterManager;
	[HideInInspector]
	public cEnvironmentManager		m_EnvironmentManager;
	[HideInInspector]
	public cWeaponManager			m_WeaponManager;
	[HideInInspector]
	public cEnemyManager			m_EnemyManager;
	[HideInInspector]
	public cPickupManager			m_PickupManager;
	[HideInInspector]
	public cDifficultyManager 		m_DifficultyManager;
	[HideInInspector]
	public cCurrencyManager			m_CurrencyManager;
	[HideInInspector]
	public cFreeGiftManager         m_FreeGiftManager;
	[HideInInspector]
	public cPoolManager				m_PoolManager;
	[HideInInspector]
	public cTutorialManager			m_TutorialManager;
	[HideInInspector]
	public cScoringManager			m_ScoringManager;
	[HideInInspector]
	public cPriceManager			m_PriceManager;
	[HideInInspector]
	public UpsightInit				m_UpsightInitObject;
	[HideInInspector]
	public cAchievementManager		m_AchievementManager;
	[HideInInspector]
	public cTransitionScreen		m_TransitionScreen;
	[HideInInspector]
	public cOnlineChecker			m_OnlineChecker;
	[HideInInspector]
	public cScreenShotManager		m_ScreenShotManager;
	[HideInInspector]
	public cVOManager				m_VOManager;
	[HideInInspector]
	public cSpitScreenHolder		m_SpitScreenHolder;


	//ElneRex Managers ----------------------------------------------------------------------
	
	private cRateMeManager 					m_PrivateRateMeManager;
	/// <summary>
	/// Caches the instance on first read. Unity's null check also treats a destroyed object as
	/// null, so a missing or destroyed instance is fetched again on the next read.
	/// </summary>
	public cRateMeManager 					m_RateMeManager
	{
		get
		{ 
			if(m_PrivateRateMeManager == null)
			{
				m_PrivateRateMeManager = cRateMeManager.GetInstance();
			}
			return m_PrivateRateMeManager;
		}	
	}

	private cSaveDataComponent_Player 	m_PrivatePlayerSave;
	public cSaveDataComponent_Player 		m_PlayerSave
	{
		get 
		{
			if(m_PrivatePlayerSave == null)
			{
				m_PrivatePlayerSave = cSaveDataComponent_Player.GetInstance();
			}
			return m_PrivatePlayerSave;	
		}
	}

	private ElneRex.UI.cUIBackButtonManager m_PrivateBackButtonManager;
	public ElneRex.UI.cUIBackButtonManager 	m_BackButtonManager
	{
		get
		{
			if(m_PrivateBackButtonManager == null)
			{
				m_PrivateBackButtonManager = ElneRex.UI.cUIBackButtonManager.GetInstance();
			}
			return m_PrivateBackButtonManager;
		}
	}

	private ElneRex.RemoteData.cRemoteDataManager		 	m_PrivateRemoteDataManager;
	public ElneRex.RemoteData.cRemoteDataManager			m_RemoteDataManager
	{
		get
		{
			if(m_PrivateRemoteDataManager == null)
			{
				m_PrivateRemoteDataManager = ElneRex.RemoteData.cRemoteDataManager.GetInstance();
			}
			return m_PrivateRemoteDataManager;
		}
	}

	private cUserNotificationManager m_PrivateNotificationManager;
	public cUserNotificationManager m_NotificationManager
	{
		get
		{
			if(m_PrivateNotificationManager == null)
			{
				m_PrivateNotificationManager = cUserNotificationManager.GetInstance();
			}
			return m_PrivateNotificationManager;
		}
	}

	//---------------------------------------------------------------------------------------

	public enum eQuality
	{
		LOW = 0,
		MEDIUM,
		HIGH,
	}

	// The layers that the characters are drawn in
	public enum eUnityLayer
	{
		CHARACTER_MENU = 5,
		CHARACTER = 9,
	}

	/// <summary>
	/// Stays MEDIUM until Awake applies the saved or default level.
	/// </summary>
	eQuality				m_CurrentQuality = eQuality.MEDIUM;
	
	//Resolution
	public Resolution m_OriginalResolution;
	bool bResolutionSet = false;

	void Awake()
	{
		// Setup scene manager
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += MyOnLevelWasLoaded;

		// Re-initialise position to 0.0f, 0.0f, 0.0f
		transform.position = Vector3.zero;
		
		// Initialise random seed
		UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

		// Screen.currentResolution here is the display's resolution before any SetResolution call
		// from this class.
		m_OriginalResolution = Screen.currentResolution;

		// Quality/Resolution Check
		if(UnityEngine.PlayerPrefs.HasKey("QualityLevel"))
		{
			// A stored value outside 0 to 2 is clamped, so the cast always yields a defined
			// eQuality; e.g. a stored 7 becomes HIGH.
			SetQualityLevel((eQuality)(Mathf.Clamp(UnityEngine.PlayerPrefs.GetInt("QualityLevel"),(int)eQuality.LOW,(int)eQuality.HIGH)));
		}else{
			SetupDefaultQuality();
		}

		// Ensure that our master manager doesn't get destroyed on scene reloads
		DontDestroyOnLoad(this.gameObject);

		// Assign singleton instance
		m_Instance = this;
	}

	// ----------------------------------------------------------------------------
	
	public static cMasterManager GetInstance()
	{
		// Returns null until cMasterManager's Awake has run.
		return m_Instance;
	}

	public void SetGamePaused(bool bPaused)
	{

	}

	public bool ShouldShowAdverts()
	{
		// Always returns false, whatever the state.
		return false;
	}

	// ----------------------------------------------------------------------------
	void SetupDefaultQuality()
	{
		SetQualityLevel(eQuality.MEDIUM);
	}

	public eQuality GetQualityLevel()
	{
		return m_CurrentQuality;
	}

	public void SetQualityLevel(eQuality newQuality)
	{
		// Stored first because DisableObjectsBasedOnQuality reads m_CurrentQuality rather than its
		// argument.
		m_CurrentQuality = newQuality;

		// The enum values 0 to 2 are used directly as Unity quality indices.
		QualitySettings.SetQualityLevel((int)newQuality);

		// 30 fps for low quality
		if(newQuality == eQuality.LOW)
		{
			Application.targetFrameRate = 30;
		}
		else{
			Application.targetFrameRate = 60;
		}

		DisableObjectsBasedOnQuality();

		ChangeResolutionBasedOnQuality();

        // Persisted so Awake restores this level on the next launch.
        PlayerPrefs.SetInt("QualityLevel", (int)newQuality);
        PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Static to match the sceneLoaded event it is subscribed to in Awake. Only the scene with
	/// build index 1 has its light probe groups switched, since probes loaded with a new scene
	/// start with their own enabled state.
	/// </summary>
	public static void MyOnLevelWasLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		if(scene.buildIndex == 1)
		{
			GetInstance().DisableObjectsBasedOnQuality();		
		}
	}

	public void DisableObjectsBasedOnQuality()
	{
		// Disable light volumes on low quality
		LightProbeGroup[] allProbes = FindObjectsOfType(typeof(LightProbeGroup)) as LightProbeGroup[];
		if(allProbes != null)
		{
			for(int i = 0; i < allProbes.Length; ++i)
			{
				// Probes are off only on LOW; MEDIUM and HIGH enable them.
				allProbes[i].enabled = (m_CurrentQuality == eQuality.LOW ? false : true );
			}
		}
	}


	void ChangeResolutionBasedOnQuality()
	{
		//We need to reduce resolution based on quality (except on iPhone)
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		// Starts from the recorded original resolution on each call, so switching levels
		// repeatedly does not compound reductions.
		Resolution tempResolution = m_OriginalResolution;

		//If our width is higher than the 1080 for HD displays
		//find out how many times our current resolution fits into 1080
		//then select a resolution that is half that.
		if(tempResolution.width > 1080)
		{
			// Integer division: widths 1081 to 2159 give 1 and are scaled by 0.75, while wider
			// ones are halved; e.g. 1440 becomes 1080 and 2560 becomes 1280.
			int halver = tempResolution.width / 1080;
			if(halver == 1)
			{
				tempResolution.width = (int)((float)tempResolution.width * 0.75f);
				tempResolution.height = (int)((float)tempResolution.height * 0.75f);
			}else{
				tempResolution.width = tempResolution.width / 2;
				tempResolution.height = tempResolution.height / 2;
			}

		}


		//Medium quality means we're going one step below their default resolution
		if(m_CurrentQuality == eQuality.MEDIUM)
		{
			// Applied on top of the previous step; e.g. 2560x1440 at MEDIUM goes to 1280x720 and
			// then 960x540, while HIGH keeps 1280x720.
			tempResolution.width = (int)((float)tempResolution.width * 0.75f);
			tempResolution.height = (int)((float)tempResolution.height * 0.75f);
		}
		else if(m_CurrentQuality == eQuality.LOW)
		{
			tempResolution.width = tempResolution.width / 2;
			tempResolution.height = tempResolution.height / 2;
		}

		// Full screen is always requested.
		Screen.SetResolution(tempResolution.width,tempResolution.height,true);


	}
	
	// ----------------------------------------------------------------------------
}
