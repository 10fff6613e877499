/*
 * Sends gameplay analytics events to ADBMobile from a single instance that persists across scenes.
 * Awake picks that instance and builds the version string and the key prefix from the suite name.
 * Each Track method then fills a dictionary of string values under prefixed keys, adds the app
 * version, and passes it to ADBMobile.TrackState under the same state name, "event16". Some
 * methods read the save data and master manager singletons at call time, so those must already
 * exist when the method is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class cAnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Read only once, in Awake, so changing it after Awake does not change the keys that are sent.
	/// </summary>
	public string m_SuiteName = "example-suite";

	/// <summary>
	/// Built in Awake: for example, a suite name of "example-suite" gives "example-suite.", so a
	/// key becomes "example-suite.pageName".
	/// </summary>
	private string m_SuiteNamePrefix;
	private string m_VersionString;

	/// <summary>
	/// Holds the first instance that ran Awake, and stays null until then.
	/// </summary>
	private static cAnalyticsManager m_Instance = null;
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static cAnalyticsManager GetInstance()
	{
		return m_Instance;
	}

	void Awake()
	{
		// Set this as the instance unless one already exists
		if(m_Instance == null)
		{
			m_Instance = this;

			// Don't destroy when loading new scenes
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Remove this instance
			Destroy(this);
			// Returning here means a duplicate never overwrites the prefix and version fields,
			// which only the kept instance sets.
			return;
		}

		m_VersionString = "Version " + Application.version; 
		// An empty suite name gives an empty prefix, so keys are sent bare, for example
		// "pageName", with no leading dot.
		m_SuiteNamePrefix = (m_SuiteName.Length == 0) ? string.Empty : m_SuiteName + "."; 
	}

	public void TrackLevelStart()
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		// Dictionary.Add throws on a repeated key, so each key may be added only once per event.
		analParams.Add(m_SuiteNamePrefix + "pageName", "Level Start");
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 
		
		// Every method uses this same state name, so events are told apart only by their
		// parameters, such as pageName.
		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackLevelSummary()
	{
		// The save data is fetched once here and reused for the stat reads below.
		cSaveDataComponent_Player.cSaveDataPlayer save = cSaveDataComponent_Player.GetInstance().GetSaveData();

		int levelScore = cMasterManager.GetInstance().m_GameManager.GetScore();
		string fatalHitName = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.GetWhatKilledMeName();
		// PREVIOUS_RUN_STAT reads give this stat for the run that just ended, not a running total.
		int bossesDefeated = save.GetStatAsInt(cSaveDataComponent_Player.eStats.BOSSES_DEFEATED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT);
		cWeaponManager.eWeapons startingPowerUp = cMasterManager.GetInstance().m_CharacterManager.m_CharacterController.m_StartedWithWeapon;
		int powerUpCollected = save.GetStatAsInt(cSaveDataComponent_Player.eStats.POWERUP_COLLECTED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );
		int powerUpMissed = save.GetStatAsInt(cSaveDataComponent_Player.eStats.POWERUP_MISSED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );
		int llamageddonActivate = save.GetStatAsInt(cSaveDataComponent_Player.eStats.LLAMABOMB_FIRED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );
		// Unlike the other stats, this one reads the stored SAVE_STAT value rather than the
		// previous run's value.
		int llamaPodsCollected = save.GetStatAsInt( cSaveDataComponent_Player.eStats.LLAMAPOD_COLLECTED, cSaveDataComponent_Player.eStatType.SAVE_STAT );
		int cashHeld = cSaveDataComponent_Player.GetInstance().GetSaveData().GetCurrency();
		int numberOfContinues = save.GetStatAsInt( cSaveDataComponent_Player.eStats.USED_CONTINUE, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );
		int clamburglarAppeared = save.GetStatAsInt( cSaveDataComponent_Player.eStats.CLAMBURGLAR_APPEARED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );
		int clamburglarDefeated = save.GetStatAsInt( cSaveDataComponent_Player.eStats.CLAMBURGLAR_DEFEATED, cSaveDataComponent_Player.eStatType.PREVIOUS_RUN_STAT );

		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "pageName", "Level Summary");
		// Numbers are sent as strings through ToString, for example a score of 1200 becomes
		// "1200".
		analParams.Add(m_SuiteNamePrefix + "levelScore", levelScore.ToString());
		analParams.Add(m_SuiteNamePrefix + "fatalHitName", fatalHitName);
		analParams.Add(m_SuiteNamePrefix + "bossesDefeated", bossesDefeated.ToString());
		analParams.Add(m_SuiteNamePrefix + "startingPowerUp", startingPowerUp.ToString());
		analParams.Add(m_SuiteNamePrefix + "powerUpCollected", powerUpCollected.ToString());
		analParams.Add(m_SuiteNamePrefix + "powerUpMissed", powerUpMissed.ToString());
		analParams.Add(m_SuiteNamePrefix + "llamageddonActivate", llamageddonActivate.ToString());
		analParams.Add(m_SuiteNamePrefix + "llamaPodsCollected", llamaPodsCollected.ToString());
		analParams.Add(m_SuiteNamePrefix + "cashHeld", cashHeld.ToString());
		analParams.Add(m_SuiteNamePrefix + "numberOfContinues", numberOfContinues.ToString());
		analParams.Add(m_SuiteNamePrefix + "clamburglarAppeared", clamburglarAppeared.ToString());
		analParams.Add(m_SuiteNamePrefix + "clamburglarDefeated", clamburglarDefeated.ToString());
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackHighScoreEntry(bool bNewHighScore)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		// This boolean is sent as capitalised "True" or "False".
		analParams.Add(m_SuiteNamePrefix + "highScoreEntered", bNewHighScore ? "True" : "False");
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackFreeGiftCollected(bool bFreeGiftCollected)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "freeGiftCollected", bFreeGiftCollected ? "True" : "False");
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackCostumeChange()
	{
		int currency = cSaveDataComponent_Player.GetInstance().GetSaveData().GetCurrency();
		int characterIndex = cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacterIndex();
		// The equipped index is cast straight to the enum, so its name is sent; an index with no
		// named member is sent as its number.
		cCharacterType.eCharacters costumeName = (cCharacterType.eCharacters)characterIndex;
		// This count comes from the save data, while TrackCostumePurchase takes it from the
		// character manager.
		int costumesUnlocked = cSaveDataComponent_Player.GetInstance().GetSaveData().GetUnlockedCharacterCount();

		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "costumeName", costumeName.ToString());
		analParams.Add(m_SuiteNamePrefix + "pageName", "Costume Change");
		analParams.Add(m_SuiteNamePrefix + "cashHeld", currency.ToString());
		analParams.Add(m_SuiteNamePrefix + "costumesUnlocked", costumesUnlocked.ToString());
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackAchievementUnlocked(string strAchievement)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "achievementUnlocked", strAchievement );
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackSettingsEvent(string strSetting)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "settingsEvent", strSetting );
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackTutorial(string strPageName, string strUserAction)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		// The page name comes from the caller, not a fixed string as in the other page events.
		analParams.Add(m_SuiteNamePrefix + "pageName", strPageName );
		analParams.Add(m_SuiteNamePrefix + "tutorialInteraction", strUserAction );
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackWeaponPurchase(cWeaponManager.eWeapons weapon, bool bFree)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();
		analParams.Add(m_SuiteNamePrefix + "startingPowerUpPurchased", weapon.ToString() );
		// This boolean is sent in lowercase, "true" or "false", unlike the capitalised values
		// above.
		analParams.Add(m_SuiteNamePrefix + "llamaPodGift", bFree ? "true" : "false" );
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}

	public void TrackCostumePurchase(cCharacterType.eCharacters character, bool bDuplicate)
	{
		Dictionary<string, object> analParams = new Dictionary<string, object>();

		analParams.Add(m_SuiteNamePrefix + "costumeName", character.ToString());
		analParams.Add(m_SuiteNamePrefix + "pageName", "Costume Purchase");
		// The flag is inverted: a duplicate purchase reports newCostume as "false", and a first
		// purchase reports "true".
		analParams.Add(m_SuiteNamePrefix + "newCostume", bDuplicate ? "false" : "true");

		// Read after the purchase has been handled by the caller, so the count may already include
		// this costume.
		int costumesUnlocked = cMasterManager.GetInstance().m_CharacterManager.GetUnlockedCharacterCount();
		analParams.Add(m_SuiteNamePrefix + "costumesUnlocked", costumesUnlocked.ToString());
		analParams.Add(m_SuiteNamePrefix + "appVersion", m_VersionString); 

		ADBMobile.TrackState("event16", analParams);
	}
}
