/*
 * Turns a held pointer into repeated entries. A press gives one entry at once; holding over the
 * button repeats after m_fInitialRepeatDelay and then every m_fRepeatDelay. This runs on unscaled
 * time, so it still works when the time scale is zero. Callers poll HaveEntryClick, which consumes
 * the entry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class cRepeatableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler 
{
	bool m_bPointerOver;
	bool m_bButtonPressed;
	float m_fRepeatTimer;
	bool m_bHaveEntry;

	float m_fInitialRepeatDelay = 0.5f;
	float m_fRepeatDelay = 0.15f;

    void OnEnable()
	{
		m_fRepeatTimer = m_fInitialRepeatDelay;
		m_bHaveEntry = false;

		m_bPointerOver = false;
        m_bButtonPressed = false;
	}

	public void OnPointerDown(PointerEventData eventData) 
	{
		m_bButtonPressed = true;
		m_bHaveEntry = true;
		m_fRepeatTimer = m_fInitialRepeatDelay;
	}

	public void OnPointerUp(PointerEventData eventData) 
	{
		m_bButtonPressed = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_bPointerOver = true;
		if (m_bButtonPressed)
		{
			// Moving back over the button while still holding it makes the next Update fire an
			// entry at once.
			m_fRepeatTimer = 0;
		}
	}

	public void OnPointerExit(PointerEventData eventData) 
	{
		m_bPointerOver = false;
	}

	public bool IsPressed()
	{
		return m_bPointerOver && m_bButtonPressed;
	}

	void Update() 
	{
		if (IsPressed())
		{
			m_fRepeatTimer -= Time.unscaledDeltaTime;
			if (m_fRepeatTimer <= 0)
			{
				m_bHaveEntry = true;
				// Adding the delay instead of resetting the timer keeps the cadence steady. Held
				// for 0.8 s, entries come at 0, 0.5, 0.65 and 0.8 s.
				m_fRepeatTimer += m_fRepeatDelay;
			}
		}
		else
		{
			m_fRepeatTimer = m_fInitialRepeatDelay;
			m_bHaveEntry = false;
		}
	}

	public bool HaveEntryClick()
	{
		bool bResult = m_bHaveEntry;
		m_bHaveEntry = false;
		// An entry counts only if the button is still held and hovered when it is polled.
		return IsPressed() && bResult;
	}
}
