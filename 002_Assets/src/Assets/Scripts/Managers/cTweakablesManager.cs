using UnityEngine;

public class cTweakablesManager : MonoBehaviour
{
	const string m_RemoteCRCName = "tweakables";

	[Header("Font Options")]
	public bool m_bFontCultureNumbers = false;					// Decides if the text should be converted to culture specific numbers (Arabic vs Regular)

	[Header("Game settings")]
	public float m_fContinueScreenTime = 3.0f; 					// The amont of seconds after losing a life before the continue comPage appears.
	public int m_ScoreMultiplier = 10;							// On game complete the score times the number of lives is multiplied by this

	[Header("Gacha")]
	public int m_GachaCost = 100;								// Each spin on the gachapon costs this

	[Header("Llama Pod")]
	public int m_LlamaPodScoreTarget = 120;						// Score is this much when the llamapod is hit
	public int m_LlamaPodScoreIncrement = 60;					// The score is increased by this much with every llamapod bonus collected.
	public float m_LLamaPodScoreTimerRate = 20.0f;				// If the llama pod is left alive the score increases this per second 
	public float m_LLamaPodMaxScoreTimer = 2.0f;				// Each time the score is updated a timer is set to this, the score won't update after the timer is elapsed

	[Header("Weapons")]
	public int m_WeaponPurchaseDuration = 120;					// The amount of seconds a purchased weapon lasts

	[Header("Llamabomb button")]
	public float m_LlamaBombCoolDownTime = 10.0f;
	public float m_LlamaBombReminderTime = 10.0f;
	public float m_LlamaBombReminderShowTime = 1.5f;

	[Header("Weapon Indicator Time")]
	public float m_WeaponIndicatorTime = 3.0f;
	public float m_weaponIndicatorFlashTime = 0.1f;

	private System.Collections.Generic.List<ITweakable> m_TweakablesToUpdate = new System.Collections.Generic.List<ITweakable>();

	void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
		cMasterManager.GetInstance().m_TweakablesManager = this;
	}

	void Start()
	{
		ElneRex.RemoteData.cRemoteDataManager.RegisterComponent(onRemoteDataProcessed, m_RemoteCRCName);
	}

	void OnDestroy()
	{
		ElneRex.RemoteData.cRemoteDataManager.UnregisterComponent(onRemoteDataProcessed);
	}

	public void RegisterForTweakablesUpdate(ITweakable usingTweakable)
	{
		m_TweakablesToUpdate.Add(usingTweakable);
		usingTweakable.UpdateTweakables();
	}

	public void UpdateTweakables()
	{
		int iSize = m_TweakablesToUpdate.Count;
		for(int i = 0; i < iSize; ++i)
		{
			m_TweakablesToUpdate[i].UpdateTweakables();
		}
	}

	private void onRemoteDataProcessed(ElneRex.RemoteData.cRemoteData remoteData, string crcName)
	{
		if(string.Compare(crcName, m_RemoteCRCName) == 0)
		{
			System.Xml.XmlNode tweaks = remoteData.GetNodeFromXML(crcName, null);

			m_fContinueScreenTime = remoteData.GetFloatFromXml("continueScreenTime", tweaks, m_fContinueScreenTime);
			m_GachaCost = remoteData.GetIntFromXml("gachaCost", tweaks, m_GachaCost);
			m_LlamaPodScoreTarget = remoteData.GetIntFromXml("llamaPodScoreTarget", tweaks, m_LlamaPodScoreTarget);
			m_LLamaPodScoreTimerRate = remoteData.GetFloatFromXml("llamaPodScoreTimerRate", tweaks, m_LLamaPodScoreTimerRate);
			m_LLamaPodMaxScoreTimer = remoteData.GetFloatFromXml("llamaPodMaxScoreTimer", tweaks, m_LLamaPodMaxScoreTimer);
			m_WeaponPurchaseDuration = remoteData.GetIntFromXml("weaponPurchaseDuration", tweaks, m_WeaponPurchaseDuration);


			UpdateTweakables();
		}
	}
};
