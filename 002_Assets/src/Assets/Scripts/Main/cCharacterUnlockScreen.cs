/*
 * Shows the result of a character unlock. Awake registers the component with the character
 * manager, SetUnlockedLlama writes the unlock message, and RelinquishCharacter releases whichever
 * llama object is held, either destroying it or handing it back to its source parent.
 */
using UnityEngine;
using I2.Loc;

public class cCharacterUnlockScreen : MonoBehaviour
{
    public GameObject   m_LlamaHolder;
    public TMPro.TextMeshProUGUI   m_UnlockedText;

    private cCharacterType.eCharacters m_UnlockedLlamaCharacter = 0;
    private    GameObject   m_UnlockedLlama;
    private    bool     m_OwnsLlama;

    private    bool         m_Duplicate;
    private string m_LlamaName;
    private Transform       m_LlamaSourceParent;

    private void    Awake()
    {
        // Registering here lets the character manager reach this screen without a scene lookup.
        cMasterManager.GetInstance().m_CharacterManager.m_CharacterUnlockScreen = this;
    }

    public void RelinquishCharacter()
    {
        if (m_UnlockedLlama)
        {
            // An owned llama is destroyed; a borrowed one is returned to its source parent
            // instead.
            if (m_OwnsLlama)
            {
                DestroyObject(m_UnlockedLlama);
            }
            else
            {
                m_UnlockedLlama.transform.SetParent( m_LlamaSourceParent );
                m_UnlockedLlama.transform.localPosition = Vector3.zero;
                m_UnlockedLlama.transform.localEulerAngles = Vector3.zero;
                // Zero scale hides the borrowed llama while it stays under its source parent.
                m_UnlockedLlama.transform.localScale = Vector3.zero;
            }

                m_UnlockedLlama   = null;
            m_OwnsLlama     = false;
        }
    }

    public void SetUnlockedLlama(cCharacterType.eCharacters character, bool isDuplicate)
    {
        m_LlamaName = cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(character);
        // A duplicate shows the fixed UNLUCKY text; otherwise the "[llama]" token in NEW_LLAMA is
        // replaced with the looked-up character name.
        if (isDuplicate == true)
        {
            m_UnlockedText.SetText(ScriptLocalization.UI_Gacha.UNLUCKY);
        }
        else
        {
            m_UnlockedText.SetText(ScriptLocalization.UI_Gacha.NEW_LLAMA.Replace("[llama]",m_LlamaName));
        }
    }

}
