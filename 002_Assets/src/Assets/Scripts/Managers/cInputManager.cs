using UnityEngine;

public class cInputManager : MonoBehaviour, ITweakable {

	// So that external scripts know if we're currently recieving any input
	bool	m_bPressed;

	/// <summary>
	/// The limits are fractions of the screen size, not pixels: a bottom x of 0.1 on a 1080-wide
	/// screen clamps x to at least 108.
	/// </summary>
	public Vector2	m_BottomInputLimit;
	public Vector2	m_TopInputLimit;

	// ----------------------------------------------------------------------------

	void Awake()
	{
		// Assign instance to master manager
		cMasterManager.GetInstance().m_InputManager = this;

		// Re-initialise position to 0.0f, 0.0f, 0.0f
		transform.position = Vector3.zero;
	}
	
	void Start()
	{
		// Register with Tweakables manager (should now be set on the master manager)
		cMasterManager.GetInstance().m_TweakablesManager.RegisterForTweakablesUpdate(this);
		UpdateTweakables();
	}

	void Update()
	{
		// Process our input
		ProcessTouchInput();
	}
	
	// ----------------------------------------------------------------------------

	bool IsPositionOverUIObject(Vector2 Position)
	{
		// Raycast UI objects
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = Position;
        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> results = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, results);
		// Only hits carrying a Button count, so other UI elements under the position do not block
		// game input.
		for(int i = 0; i < results.Count; ++i)
		{
			if(results[i].gameObject.GetComponent<UnityEngine.UI.Button>() != null)
			{
				return true;
			}
		}
		return false;
	}

	void ProcessTouchInput()
	{
		// Check for touch screen input
		if(Input.touchCount > 0)
		{
			// Get first touch input
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
			{
				// A touch that begins on a Button never sets m_bPressed, so its later moves and
				// its end are never passed to the game manager.
				if(!IsPositionOverUIObject(touch.position))
				{
					cMasterManager.GetInstance().m_GameManager.OnTouchBegin(touch.position);
					m_bPressed = true;	
				}
			}
			else if(m_bPressed)
			{
				// Only touch 0 is tracked. Stationary is forwarded as a move, so the game manager
				// gets a position every frame while the touch is held.
				if( touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					cMasterManager.GetInstance().m_GameManager.OnTouchMove(touch.position);	
				}
				else if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					cMasterManager.GetInstance().m_GameManager.OnTouchEnd(touch.position);
					m_bPressed = false;
				}
			}
		}
		// Otherwise cancel any touch still in progress
		else if (m_bPressed)
		{
			// If the touch list empties while still pressed, the gesture is reported as a cancel
			// rather than an end.
			cMasterManager.GetInstance().m_GameManager.OnTouchCancel();
			m_bPressed = false;
		}
	}

	void ProcessTap()
	{
	}

	// ----------------------------------------------------------------------------
	
	//Grab the tweakable values all in one go whenever a set has changed
	public void UpdateTweakables()
	{
	}
	
	// ----------------------------------------------------------------------------

	public bool IsPressed()
	{
		return m_bPressed;
	}

	public Vector2 GetLimitedPosition(Vector2 Position)
	{
		Vector2 limited = Position;

		// Apply limits
		if(limited.x < m_BottomInputLimit.x * Screen.width)
		{
			limited.x = m_BottomInputLimit.x * Screen.width;
		}
		else if(limited.x > m_TopInputLimit.x * Screen.width)
		{
			limited.x = m_TopInputLimit.x * Screen.width;
		}
		if(limited.y < m_BottomInputLimit.y * Screen.height)
		{
			limited.y = m_BottomInputLimit.y * Screen.height;
		}
		else if(limited.y > m_TopInputLimit.y * Screen.height)
		{
			limited.y = m_TopInputLimit.y * Screen.height;
		}

		return limited;
	}

	// ----------------------------------------------------------------------------
}
