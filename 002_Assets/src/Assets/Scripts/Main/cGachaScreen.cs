/*
 * Runs the costume prize screen through four states: intro animation, idle until collect is
 * pressed, the purchase animation, then complete. Update polls the animator to move from INTRO to
 * IDLE and from PURCHASING to COMPLETE. ButtonWasPressed moves IDLE to PURCHASING or leaves the
 * screen, and SetState shows or hides the buttons for each state. A collect picks a character,
 * forcing a locked one after m_MaxLosses duplicates in a row, charges the cost, and updates save
 * data, achievements, tutorial and analytics. It also parents a UI-layer copy of the character to
 * the gift, which TransferLlamaToUnlockedScreen later destroys.
 */
using UnityEngine;
using I2.Loc;

public class cGachaScreen : cScreenInitialiser
{
    private enum    eState
    {
        STATE_INTRO,
        STATE_IDLE,
        STATE_PURCHASING,
        STATE_COMPLETE,
    }

    public GameObject       m_BackButton;
    public GameObject       m_PlayButton;
    public GameObject       m_CollectButton;

    public TMPro.TextMeshProUGUI    m_CollectPriceText;

    public GameObject       m_GiftAttachPoint;
    public GameObject       m_GiftAttachOffset;
    /// <summary>
    /// Together with m_GiftMaxScaleZ, bounds the attach point's local z, which Update maps onto
    /// 0..1.
    /// </summary>
    public float            m_GiftMinScaleZ = 1.0f;
    public float            m_GiftMaxScaleZ = 2.93f;

    public Animator         m_GachaAnimator;

    /// <summary>
    /// Changed only through SetState, so the visible buttons always match this value.
    /// </summary>
    private eState                  m_State = eState.STATE_INTRO;
    /// <summary>
    /// Set while a touch that began inside the box area is held; CheckForTap uses it on release.
    /// </summary>
    private bool                    m_PressedOnBox;

    /// <summary>
    /// Number of duplicate results in a row after which a collect first tries to hand out a locked
    /// character.
    /// </summary>
    public int                      m_MaxLosses = 5;

    private cCharacterType.eCharacters m_GachaCharacter;
    private GameObject                  m_GachaLlama;
    [HideInInspector]
    public bool                     m_Duplicate;

    /// <summary>
    /// Full-path hashes compared with AnimatorStateInfo.nameHash, so the layer prefix must match
    /// the animator controller.
    /// </summary>
    static private int  ms_IdleState = Animator.StringToHash("Base Layer.WobbleLoop");
    static private int  ms_SurpriseState = Animator.StringToHash("Base Layer.Suprise");
    private void    Awake()
    {
        // Registers this screen with the character manager so that other code can reach it.
        cMasterManager.GetInstance().m_CharacterManager.m_GachaScreen = this;
    }

    public override void OnEnable()
    {
        if( m_bInitialised ) 
        {
            m_Duplicate = false;
            m_PressedOnBox = false;
            SetState(eState.STATE_INTRO);

            if( cMasterManager.GetInstance().m_TutorialManager.IsTutorialActive( cTutorialManager.eTutorialIndex.TUTORIAL_GACHA))
            {
                // The back button stays hidden during the gacha tutorial, so the player cannot
                // leave before collecting.
                m_BackButton.SetActive(false);
            }
            else
            {
                m_BackButton.SetActive(true);
            }
        }

        base.OnEnable();
    }

    // Update is called once per frame
    private void    Update()
    {
        float minZ = m_GiftMinScaleZ;
        float maxZ = m_GiftMaxScaleZ;
        float curZ = m_GiftAttachPoint.transform.localPosition.z;

        // Normalises z between the two limits, e.g. min 1, max 2.93 and z 1.965 give 0.5, then
        // clamps it to 0..1.
        float anim = (curZ - minZ) / (maxZ - minZ);
        anim = Mathf.Clamp01(anim);

        switch (m_State)
        {
            case eState.STATE_INTRO :
                AnimatorStateInfo    animState = m_GachaAnimator.GetCurrentAnimatorStateInfo(0);

                    // Moves to IDLE only once the intro has settled into the wobble loop with no
                    // transition running.
                    if( animState.nameHash == ms_IdleState && !m_GachaAnimator.IsInTransition(0))    
                    {
                        SetState(eState.STATE_IDLE);
                    }
                break;

            case eState.STATE_IDLE :
                break;

            case eState.STATE_PURCHASING :
                AnimatorStateInfo    suprise = m_GachaAnimator.GetCurrentAnimatorStateInfo(0);
                // normalizedTime >= 1 means the surprise clip has played through at least once.
                if( suprise.nameHash == ms_SurpriseState && suprise.normalizedTime>=1.0f && !m_GachaAnimator.IsInTransition(0))    
                {
                    SetState(eState.STATE_COMPLETE);
                }
                break;

            case eState.STATE_COMPLETE :
                break;
        }
    }

    private void    SetState( eState newState)
    {
        switch( newState)
        {
            case eState.STATE_INTRO :
                m_PlayButton.SetActive(false);
                m_CollectButton.SetActive(false);
                break;

            case eState.STATE_IDLE :
                m_PlayButton.SetActive(false);
                m_CollectButton.SetActive(true);
                m_CollectPriceText.text = cMasterManager.GetInstance().m_TweakablesManager.m_GachaCost.ToString();
                break;

            case eState.STATE_PURCHASING :
                m_CollectButton.SetActive(false);
                // Back stays hidden through the whole purchase animation and is only shown again
                // at COMPLETE.
                m_BackButton.SetActive(false);
                break;

            case eState.STATE_COMPLETE :
                m_PlayButton.SetActive(true);
                m_BackButton.SetActive(true);
                break;
        }

        m_State = newState;
    }

    /// <summary>
    /// Depth-first walk that sets the layer on the object and on every descendant.
    /// </summary>
    private void    SetLayerRecursively( GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for( int i=0;i < t.childCount; i++) 
            SetLayerRecursively( t.GetChild(i).gameObject, layer);
    }
    public void		ButtonWasPressed( cButton.eButton button)
    {
        // Collect is only accepted in IDLE, so extra taps during the purchase animation are
        // ignored.
        if( button == cButton.eButton.GACHA_COLLECT && m_State == eState.STATE_IDLE)
        {
            cSaveDataComponent_Player.cSaveDataPlayer   playerSave = cMasterManager.GetInstance().m_PlayerSave.GetSaveData();

            cCharacterManager   characterManager = cMasterManager.GetInstance().m_CharacterManager;

            // Counts duplicates in a row: it rises on each duplicate and goes back to 0 on each
            // new unlock. With m_MaxLosses 5, the sixth collect after five duplicates draws from
            // locked characters.
            int lostCount = playerSave.GetLostGachaCount();
            if( lostCount >= m_MaxLosses)
            {
                // Force the unlocking of any locked character first
                m_GachaCharacter = characterManager.GetRandomCharacter( cCharacterManager.eRandom.LOCKED, cCharacterType.eCharacters.LLAMA);
                // A LLAMA result, the same value passed as the second argument, triggers a second
                // draw from all characters.
                if( m_GachaCharacter == cCharacterType.eCharacters.LLAMA)
                {
                    // Pick any item
                    m_GachaCharacter = characterManager.GetRandomCharacter( cCharacterManager.eRandom.ALL, cCharacterType.eCharacters.LLAMA);
                }
            }
            else
            { 
                m_GachaCharacter = characterManager.GetRandomCharacter( cCharacterManager.eRandom.ALL, cCharacterType.eCharacters.LLAMA);
            }

            m_GachaLlama = GameObject.Instantiate( characterManager.GetCharacter(m_GachaCharacter));
            m_GachaLlama.SetActive(true);
            cObjectDeath    death = m_GachaLlama.GetComponent<cObjectDeath>();    // Might be NULL
            // Death and inertia behaviours are switched off so the display copy stays put.
            if( death != null) death.enabled = false;
            cInertialObject inertial = m_GachaLlama.GetComponent<cInertialObject>();
            if (inertial) inertial.enabled = false;

            SetLayerRecursively( m_GachaLlama, LayerMask.NameToLayer("UI"));

            // Must be read before SetCharacterUnlockedAndSeen below, which would otherwise make
            // every result look like a duplicate.
            m_Duplicate = playerSave.IsCharacterUnlocked((int)m_GachaCharacter);

            // Reduce coins
            playerSave.AddCurrency( -cMasterManager.GetInstance().m_TweakablesManager.m_GachaCost);
            playerSave.IncreaseRunStat( cSaveDataComponent_Player.eStats.COINS_SPENT, cMasterManager.GetInstance().m_TweakablesManager.m_GachaCost);
            cMasterManager.GetInstance().m_AchievementManager.CoinsSpent();
            if( m_Duplicate)
            {
                playerSave.SetLostGachaCount(lostCount+1);
            }
            else
            {
                characterManager.EquipCharacter( m_GachaCharacter);
                cMasterManager.GetInstance().m_VOManager.PlayLlamaVO(cVOManager.eLlamaVOType.CHARACTER_EQUIP, 3.0f);
                cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM, false);
                cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_CHARACTER_TO_SEE, true);
                playerSave.SetLostGachaCount(0);
            }

            // Marks the character unlocked and seen for duplicates too.
            playerSave.SetCharacterUnlockedAndSeen((int)m_GachaCharacter);

            cCharacterType  characterType = m_GachaLlama.GetComponent<cCharacterType>();
            if( characterType!=null)
            {
                playerSave.SetEnvironmentUnlocked( (int)characterType.m_UnlockEnvironment, true);
            }

            cMasterManager.GetInstance().m_TutorialManager.SetGachaCollected();

            // Let the analytics know we've collected the costume
            cMasterManager.GetInstance().m_AchievementManager.UnlockedCharacter(m_Duplicate);

            // Show the llama animation
            m_GachaLlama.transform.SetParent( m_GiftAttachOffset.transform, false);
            // Resets the copy to the attach offset's origin, rotation and unit scale so that it
            // follows the gift animation.
            m_GachaLlama.transform.localPosition = Vector3.zero;
            m_GachaLlama.transform.localEulerAngles = Vector3.zero;
            m_GachaLlama.transform.localScale = Vector3.one;

            // Starts the animation that Update watches for the surprise state.
            m_GachaAnimator.SetTrigger("Trigger");

            SetState(eState.STATE_PURCHASING);

            cAnalyticsManager.GetInstance().TrackCostumePurchase( m_GachaCharacter, m_Duplicate);

            cMasterManager.GetInstance().m_CharacterManager.m_CharacterUnlockScreen.SetUnlockedLlama(m_GachaCharacter, m_Duplicate);
        }
        else if( button == cButton.eButton.GACHA_PLAY)
        {
            // Play and back are handled in any state; only their visibility restricts them.
            cMasterManager.GetInstance().m_GameManager.TransitionToState( cGameManager.eState.TITLE_SCREEN);
        }
        else if( button == cButton.eButton.GACHA_BACK)
        {
            cMasterManager.GetInstance().m_GameManager.TransitionToState( cGameManager.eState.RESULTS);
        }
    }

    public void     TransferLlamaToUnlockedScreen()
    {
        // Destroys the display copy made by the last collect.
        DestroyObject( m_GachaLlama);
    }

    private bool    CheckForTap()
    {
        Camera  camera = cMasterManager.GetInstance().m_UIManager.m_UICamera;

        float	halfHeight = camera.orthographicSize;
                // The tap area is 90% of the camera's half-width on each side and 75% of its
                // half-height above and below centre. With orthographicSize 5 and aspect 0.5625
                // that is |x| < 2.53 and -3.75 < y < 3.75.
                float   halfWidth = halfHeight * camera.aspect * 0.90f;
        float maxHeight = halfHeight * 0.75f;
                float   minHeight = -halfHeight * 0.75f;

    	if ( Input.touchCount == 0)
    	{
    		return false;
    	}

    	// Only the first touch is considered.
    	Touch	touch = Input.GetTouch(0);

    	if ( touch.phase == TouchPhase.Began ||
    		 touch.phase == TouchPhase.Moved ||
    		 touch.phase == TouchPhase.Stationary)
    	{
    		Ray	ray= camera.ScreenPointToRay(touch.position);
    		// Subtracting the camera position gives the touch offset from the view centre, which
    		// is compared with the area bounds.
    		ray.origin -= camera.transform.position;

            m_PressedOnBox = (Mathf.Abs(ray.origin.x)< halfWidth && ray.origin.y < maxHeight && ray.origin.y>minHeight);
    	}
    	else if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
    	{
            // Returns true only when the touch both started inside the area and ends inside it; a
            // release outside yields false.
            if ( m_PressedOnBox)
            {
    		    Ray	ray= camera.ScreenPointToRay(touch.position);
    		    ray.origin -= camera.transform.position;

                return (Mathf.Abs(ray.origin.x)< halfWidth && ray.origin.y < maxHeight && ray.origin.y>minHeight);
            }
    	}

    	return false;
    }

}
