/*
 * Controls one slot of a name entry. The up and down repeat buttons step the slot through
 * m_CharacterArray, wrapping at both ends, and the label shows the current character. Update polls
 * the buttons each frame and swaps the sprite while one is held.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cNameEntryButton : MonoBehaviour
{
	cRepeatableButton m_ButtonUp;
	cRepeatableButton m_ButtonDown;
	Image m_ButtonImage;
	TextMeshProUGUI m_ButtonLetter;

	public Sprite m_SpriteUp;
	public Sprite m_SpriteDown;

	public int m_Index;

	int m_CurrentCharacter;
	int m_CharacterCount = 1;
	int m_FirstCharacter = 65;

	string m_CharacterArray = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.";

	void Awake()
	{
		// The children must be named exactly ButtonUp, ButtonDown, Image and InitialValue, or
		// these lookups fail.
		m_ButtonUp = transform.FindChild("ButtonUp").GetComponent<cRepeatableButton>();
		m_ButtonDown = transform.FindChild("ButtonDown").GetComponent<cRepeatableButton>();
		m_ButtonImage = transform.FindChild("Image").GetComponent<Image>();
		m_ButtonLetter = transform.FindChild("InitialValue").GetComponent<TextMeshProUGUI>();

		// The count comes from the string, so adding characters to the array needs no other
		// change.
		m_CharacterCount = m_CharacterArray.Length;
	}

	void Update()
	{
		if(m_ButtonUp.IsPressed())
		{
			m_ButtonImage.overrideSprite = m_SpriteUp;
		}
		else if(m_ButtonDown.IsPressed())
		{
			m_ButtonImage.overrideSprite = m_SpriteDown;
		}
		else
		{
			m_ButtonImage.overrideSprite = null;
		}

		if(m_ButtonUp.HaveEntryClick())
		{
			m_CurrentCharacter = m_CurrentCharacter < m_CharacterCount - 1 ? m_CurrentCharacter + 1 : 0;
		}
		if(m_ButtonDown.HaveEntryClick())
		{
			// For example, a down step at index 0 wraps to the last character, '.'.
			m_CurrentCharacter = m_CurrentCharacter > 0 ? m_CurrentCharacter - 1 : m_CharacterCount - 1;
		}
		m_ButtonLetter.text = m_CharacterArray[m_CurrentCharacter].ToString();
	}

	public string GetCharacter()
	{
		return m_CharacterArray[m_CurrentCharacter].ToString();
	}

	public void SetCharacter(string strChar)
	{
		m_CurrentCharacter = m_CharacterArray.IndexOf(strChar);
		// An unknown character falls back to index 0, the first character in the array.
		if(m_CurrentCharacter < 0)
		{
			m_CurrentCharacter = 0;
		}
		m_ButtonLetter.text = m_CharacterArray[m_CurrentCharacter].ToString();
	}
}
