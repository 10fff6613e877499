using UnityEngine;
using TMPro;

// Base class for updating UI text elements in a generic way
// You would simply need to create a class that extends from it
// and update the method: SetText()
public class cTextUpdater : cScreenInitialiser
{
    // All the possible types of text
    public enum eText
    {
        NOT_SET,

        HUD_SCORE,
        HUD_HIGH_SCORE,
        HUD_COINS,
        RESULTS_SCORE,
        RESULTS_HIGH_SCORE,
        RESULTS_COINS,
        GACHA_COST,

        // End marker
        COUNT
    }

    // Which type of text this is
    public eText m_TextType = eText.NOT_SET;

    // Reference to actual text component
    private TextMeshProUGUI m_Text;

    // Reference to the game manager
    private cGameManager m_GameManager;

    // Reference to the save data
    private cSaveDataComponent_Player m_PlayerSaveData;

    // Whether to update after it has been started and initialized
    public bool m_bUpdateEnabled = true;

    // Whether this text should be accessed from the UI Manager
    public bool m_bAccesFromManager = false;

    // Whether this text should be refreshed when the page it is part of starts a transition
    public bool m_bRefreshOnPageTransition = false;

    // All done before start
    private void Awake()
    {
        // Cache text
        m_Text = GetComponent<TextMeshProUGUI>();

        // Are we set up correctly?
        if (m_TextType == eText.NOT_SET)
        {
            Debug.LogWarning("Text type not set!" + gameObject.name, gameObject);
            return;
        }

        // Register into the UI Manager
        if (m_bAccesFromManager)
        {
            cMasterManager.GetInstance().m_UIManager.RegisterText(m_TextType, this);
        }

        // Register with UI Manager if we need to update it when the page transitions
        if (m_bRefreshOnPageTransition)
        {
            cMasterManager.GetInstance().m_UIManager.RegisterTextToRefresh(this);
        }
    }

    // Initial setup, required for the script to get disabled when we need to and also for a frame to be available
    void Start()
    {
        // Get refs
        m_GameManager = cMasterManager.GetInstance().m_GameManager;
        m_PlayerSaveData = cMasterManager.GetInstance().m_PlayerSave;

        // Disable to save CPU time if we only want to update in certain circumstances
        this.enabled = m_bUpdateEnabled;

        // Refresh data
        if (m_bRefreshOnPageTransition)
        {
            Update();
        }
    }

    public override void OnEnable()
    {
        // Only if we have initialised ourselves and it's not the first time!
        if (m_bInitialised)
        {
            Update();
        }

        // Call parent
        base.OnEnable();
    }

    // Call the functions to set the text
    public void Update()
    {
        // Different update technique depending on the type of text
        switch (m_TextType)
        {
            case eText.HUD_SCORE:
                {
                    if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                    {
                        m_Text.SetText(cMasterManager.GetInstance().m_GameManager.GetScore().ToString("N0", ElneRex.RalsaTro.GetInstance().GetCultureInfo()));
                    }
                    else
                    {
                        m_Text.SetText(cMasterManager.GetInstance().m_GameManager.GetScore().ToString());
                    }

                    break;
                }

            case eText.RESULTS_SCORE:
                {
                    if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                    {
                        // Don't forget the score multipler! It will be 1 by default but we need to multiply by it when we store the score anyway            	
                        m_Text.SetText((Mathf.RoundToInt(cMasterManager.GetInstance().m_GameManager.GetScore() * cMasterManager.GetInstance().m_ScoringManager.GetScoreMultiplier())).ToString("N0", ElneRex.RalsaTro.GetInstance().GetCultureInfo()));
                    }
                    else
                    {
                        // Don't forget the score multipler! It will be 1 by default but we need to multiply by it when we store the score anyway            	
                    	m_Text.SetText((Mathf.RoundToInt(cMasterManager.GetInstance().m_GameManager.GetScore() * cMasterManager.GetInstance().m_ScoringManager.GetScoreMultiplier())).ToString());
                    }

                    break;
                }

            case eText.HUD_HIGH_SCORE:
            case eText.RESULTS_HIGH_SCORE:
                {
                    if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                    {
                        m_Text.SetText(cSaveDataComponent_Player.GetInstance().GetBestScore().ToString("N0", ElneRex.RalsaTro.GetInstance().GetCultureInfo()));
                    }
                    else
                    {
                        m_Text.SetText(cSaveDataComponent_Player.GetInstance().GetBestScore().ToString());
                    }

                    break;
                }

            case eText.HUD_COINS:
            case eText.RESULTS_COINS:
                {
                    if (cMasterManager.GetInstance().m_TweakablesManager.m_bFontCultureNumbers)
                    {
                        m_Text.SetText(cSaveDataComponent_Player.GetInstance().GetCurrency().ToString("N0", ElneRex.RalsaTro.GetInstance().GetCultureInfo()));
                    }
                    else
                    {
                        m_Text.SetText(cSaveDataComponent_Player.GetInstance().GetCurrency().ToString());
                    }

                    break;
                }

            case eText.GACHA_COST:
                {
                    // Replace the [Amount] placeholder with our current gacha cost
                    string kFinalText = m_Text.text;
                    kFinalText = kFinalText.Replace("[amount]", cMasterManager.GetInstance().m_TweakablesManager.m_GachaCost.ToString());

                    // Update
                    m_Text.SetText(kFinalText);

                    break;
                }
        }
    }

    // Gets called from the UI Manager when we update some text directly, this usually happens
    // when something is deciding what to write into the text.
    // This is a faster call than Update(), which is called over and over again.
    public void UpdateText(string text)
    {
        m_Text.SetText(text);
    }
}
