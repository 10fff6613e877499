using System.Collections.Generic;
using UnityEngine;

// This script is placed on every page we have in every game

// You will want to make your own script dedicated to each of the individual pages you have
// For example:
// - For the HUD page you would need to update the coin, best score and current score variable
//   using the variables from cGameManager and cSaveDataComponent_Player
// - For the results page you would need to set the score variables and display the amount of coins earned this round 
public class cPage : MonoBehaviour
{
    // All the possible pages we can have
    public enum ePage
    {
        TITLE_SCREEN,
        HUD_SCREEN,
        WEAPON_NAME_SCREEN,
        RESULTS_SCREEN,
        CHARACTER_STORE_SCREEN,
        WEAPON_STORE_SCREEN,
        CONTINUE_SCREEN,
        CONTINUE_VIDEO_SCREEN,
        INCOMING_BOSS_SCREEN,
        GACHA_SCREEN,
        CHARACTER_UNLOCK_SCREEN,
        LEADERBOARD_SCREEN,
        NEW_RANK_SCREEN,
        LLAMA_POD_SCREEN,
        FREE_GIFT_SCREEN,
        SETTINGS_SCREEN,
        CREDITS_SCREEN,
        ACHIEVEMENTS_SCREEN,
        TUTORIAL_MOVING_SCREEN,
        TUTORIAL_BOMB_SCREEN,
        TUTORIAL_BOMB_SECOND_SCREEN,
        TUTORIAL_WEAPON_SCREEN,
        TUTORIAL_BURGLAR,
        PAUSE_SCREEN,
        POPUP_OUTOFCOIN_SCREEN,
        TRANSITION_SCREEN,
        EULA_SCREEN,
        PRIVACY_SCREEN,
        EULA_OR_PRIVACY_SCREEN,
        POPUP_PROFANITY_SCREEN,
        POPUP_REPLACE_WEAPON_SCREEN,
        ACHIEVEMENT_POPUP,
        SUMMARY_SCREEN,        
        FAQ_SCREEN,
        PLEASE_WAIT_POPUP,
        INTERNET_OFFLINE_POPUP,
		VELRORO_SCREEN,
        SCREENSHOT_SCREEN,
        TUTORIAL_LLAMAPOD,
        TUTORIAL_GACHA,
        TUTORIAL_WEAPON_STORE,
        TUTORIAL_CHARACTER_STORE,
        POPUP_REALLY_QUIT_SCREEN,
    }

    // Which page this is
    public ePage m_Page = ePage.TITLE_SCREEN;

    // Page
    private GameObject m_PageObject;

    // Animator
    private Animator m_Animator;
    private bool m_bIsTransitioningIN = false;
    private bool m_bIsTransitioningOUT = false;

    // Buttons handling
    private bool m_bButtonsActive = false;
    
    // Buttons dictionary/enum reference
    private Dictionary<cButton.eButton, cButton> m_ButtonReferences = new Dictionary<cButton.eButton, cButton>();

    // Sliders dictionary/enum reference
    private Dictionary<cSlider.eSlider, cSlider> m_SliderReferences = new Dictionary<cSlider.eSlider, cSlider>();

    // Buttons references
    private cButton[] m_Buttons;

    // Sliders references
    private cSlider[] m_Sliders;

    // Reference to the UI Manager
    private cUIManager m_UIManager;

    // Tracking variables
    private int m_nShownCount = 0;

    void Awake()
    {
        // Store reference for this place
        m_UIManager = cMasterManager.GetInstance().m_UIManager;

        // Register this page
        m_UIManager.RegisterPage(m_Page, this);

        // Store page
        this.m_PageObject = this.transform.GetChild(0).gameObject;

        // Store animator
        this.m_Animator = GetComponent<Animator>();

        if(this.m_Animator)
        {
            this.m_Animator.enabled = false;
        }

        // Setup all the references for the buttons in this page
        SetupButtonReferences();

        // Setup all the references for the sliders in this page
        SetupSlidersReferences();

        // Ensure each page is in the correct state when we load them
        this.m_PageObject.SetActive(true);
        this.m_PageObject.SetActive(false);

        // Finally disable this page to save time, Unity will still process the children so we must disable our parent
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        // Check if we are already displayed, if we are don't reset things
        // Also, don't transition in when we are transitioning out
        if (this.m_PageObject.activeInHierarchy && !this.m_bIsTransitioningOUT)
        {
            return;
        }

        // Notify that the page is starting it's transition in
        cMasterManager.GetInstance().m_GameManager.PageTransitionInStarted(this.m_Page);

        // Enable this page
        this.m_PageObject.SetActive(true);

        // Disable button interaction from within this page
        this.SetButtonsInteractable(false);

        // Disable sliders interaction from within this page too
        this.SetSlidersInteractable(false);

        // If we have an animator
        if (this.m_Animator)
        {
            // Ensure the animator is enabled
            this.m_Animator.enabled = true;

            // Trigger the transition
            this.m_Animator.SetTrigger("TransitionIn");

            // Setup the flags for the transition events
            this.m_bIsTransitioningIN = true;
            this.m_bIsTransitioningOUT = false;
        }

        // Increase the shown count
        this.m_nShownCount++;

        if(m_Page == ePage.HUD_SCREEN)
        {
	        UnityEngine.Input.multiTouchEnabled = true;
        }
        else
        {
            UnityEngine.Input.multiTouchEnabled = false;
        }

        // Refresh all the text
        m_UIManager.RefreshText();

        // In case we don't have an animator, call the transition in complete instantly
        if (this.m_Animator == null)
        {
            this.m_bIsTransitioningIN = true;
            this.TransitionInComplete();
        }
    }

    public void Hide(bool bInstant = false)
    {
        // Check if we are already transitioning out, in that case don't do it again
        // Also, if we aren't displayed don't bother doing a transition out
        if (this.m_PageObject.activeInHierarchy == false || this.m_bIsTransitioningOUT)
        {
            return;
        }

        // Notify that the page is starting it's transition out
        cMasterManager.GetInstance().m_GameManager.PageTransitionOutStarted(this.m_Page);

        // If we have an animator
        if (this.m_Animator && !bInstant)
        {
            // Ensure the animator is enabled
            this.m_Animator.enabled = true;

            // Trigger the transition
            this.m_Animator.SetTrigger("TransitionOut");

            // Setup the flags for the transition events
            this.m_bIsTransitioningOUT = true;
        }
        else
        {
            // Notify this page has completed the transition
            this.TransitionOutComplete();
        }

        // Stop transitioning IN
        this.m_bIsTransitioningIN = false;
    }

    public void TransitionInComplete()
    {
        // Only do this once
        if (m_bIsTransitioningIN)
        {
            // Allow the buttons to be clickable
            this.SetButtonsInteractable(true);

            // Allow the sliders to be clickable too
            this.SetSlidersInteractable(true);

            // Notify that the page is finished it's transition in
            cMasterManager.GetInstance().m_GameManager.PageTransitionInEnded(this.m_Page);

            this.m_bIsTransitioningIN = false;
        }
    }

    public void TransitionOutComplete()
    {
        // Disable animator to stop us being called, all done
        if (this.m_Animator)
        {
            this.m_Animator.enabled = false;
        }

        // Notify that the page is finished it's transition out
        cMasterManager.GetInstance().m_GameManager.PageTransitionOutEnded(this.m_Page);

        // Clear flag
        this.m_bIsTransitioningOUT = false;

        // And finally hide the page when it will instantly distappear, we don't want this
        // when we have transitions in/out
        if(this.m_PageObject)
        {
            this.m_PageObject.SetActive(false);
        }
    }

    public bool IsInTransition()
    {
        return this.m_bIsTransitioningIN || this.m_bIsTransitioningOUT;
    }

    public bool IsPageActive()
    {
        if (this.m_PageObject)
        {
            return this.m_PageObject.activeInHierarchy;
        }

        return false;
    }

    public int GetShownCount()
    {
        return this.m_nShownCount;
    }

    public Animator GetAnimator()
    {
        return m_Animator;
    }

    public cButton TryGetButton(cButton.eButton type)
    {
        if (m_ButtonReferences.ContainsKey(type))
        {
            return m_ButtonReferences[type];
        }

        return null;
    }

    public cSlider TryGetSlider(cSlider.eSlider type)
    {
        if (m_SliderReferences.ContainsKey(type))
        {
            return m_SliderReferences[type];
        }

        return null;
    }

    public void SetButtonsInteractable(bool bInteractable)
    {
         if (m_Buttons == null)
            {
                return;
            }

        for (int i = 0, nCount = m_Buttons.Length; i < nCount; ++i)
        {
            if(m_Buttons[i] != null)
            {
                m_Buttons[i].SetInteractable(bInteractable);
            }
        }

        // Save flag regardless
        m_bButtonsActive = bInteractable;
    }

    private void SetSlidersInteractable(bool bInteractable)
    {
        if (m_Sliders == null)
        {
            return;
        }

        for (int i = 0, nCount = m_Sliders.Length; i < nCount; ++i)
        {
            if (m_Sliders[i] != null)
            {
                m_Sliders[i].SetInteractable(bInteractable);
            }
        }
    }

    private void SetupButtonReferences()
    {
        // Get all the buttons in this page
        m_Buttons = GetComponentsInChildren<cButton>(true);

        for (int i = 0, nCount = m_Buttons.Length; i < nCount; ++i)
        {
            cButton button = m_Buttons[i];

            // Only care about the ones that are globally accessible only
            if (button.m_bAccessButtonGlobally == false)
            {
                continue;
            }

            // Add it to the dictionary
            if (m_ButtonReferences.ContainsKey(button.m_Button) == false)
            {
                m_ButtonReferences.Add(button.m_Button, button);
            }
        }

        // Disable buttons by default
        SetButtonsInteractable(false);
    }

    private void SetupSlidersReferences()
    {
        // Get all the sliders in this page
        m_Sliders = GetComponentsInChildren<cSlider>(true);

        for (int i = 0, nCount = m_Sliders.Length; i < nCount; ++i)
        {
            cSlider slider = m_Sliders[i];

            // Only care about the ones that are globally accessible only
            if (slider.m_bAccessSliderGlobally == false)
            {
                continue;
            }

            // Add it to the dictionary
            if (m_SliderReferences.ContainsKey(slider.m_Slider) == false)
            {
                m_SliderReferences.Add(slider.m_Slider, slider);
            }
        }

        // Disable sliders by default
        SetSlidersInteractable(false);
    }
}
