using System.Collections.Generic;
using UnityEngine;

// The game camera, the play area on the ground (the y = 0 plane the llama, enemies and pickups move on),
// the conversions between screen and ground positions, and the scenery (cEnvironment children) shown.
public class cEnvironmentManager : MonoBehaviour
{
	public enum eEnvironmentType
	{
		DEFAULT,		// Always available; characters that unlock no scenery of their own name this
	}

	public Camera m_Camera;
	public float m_fBoundsMargin = 0.25f;		// How far off screen (in screen sizes) objects may go before leaving the play area

	[HideInInspector] public Vector2 m_From;	// Play area corners on the ground: x and z
	[HideInInspector] public Vector2 m_To;
	[HideInInspector] public Vector3 m_Left;	// Ground points below the middle of each screen edge
	[HideInInspector] public Vector3 m_Right;
	[HideInInspector] public Vector3 m_Top;
	[HideInInspector] public Vector3 m_Bottom;

	cEnvironment[] m_Environments;
	List<cEnvironment> m_AvailableEnvironments = new List<cEnvironment>();
	cEnvironment m_CurrentEnvironment;

	void Awake()
	{
		cMasterManager.GetInstance().m_EnvironmentManager = this;
		// Includes inactive children, since every scenery but one is kept inactive.
		m_Environments = GetComponentsInChildren<cEnvironment>(true);
		// Must run before Restart, which picks from the available list.
		UpdateAvailableEnvironments(eEnvironmentType.DEFAULT);
		Restart();
	}

	// The default scenery plus the one the equipped character brings
	public void UpdateAvailableEnvironments(eEnvironmentType characterEnvironment)
	{
		m_AvailableEnvironments.Clear();
		for (int i = 0; i < m_Environments.Length; ++i)
		{
			if (m_Environments[i].m_Type == eEnvironmentType.DEFAULT || m_Environments[i].m_Type == characterEnvironment)
				m_AvailableEnvironments.Add(m_Environments[i]);
		}
	}

	// Shows one of the available sceneries, at rest
	public void Restart()
	{
		for (int i = 0; i < m_Environments.Length; ++i)
			m_Environments[i].gameObject.SetActive(false);
		// Needs at least one available scenery; one of type DEFAULT is always listed if it exists.
		m_CurrentEnvironment = m_AvailableEnvironments[Random.Range(0, m_AvailableEnvironments.Count)];
		m_CurrentEnvironment.gameObject.SetActive(true);
		m_CurrentEnvironment.SetSpeedX(0f);
		UpdateBounds();
	}

	// The screen may have changed size (quality settings) since the scenery was set up
	public void OnGameStart()
	{
		UpdateBounds();
	}

	public cEnvironment GetCurrentEnvironment()
	{
		return m_CurrentEnvironment;
	}

	public Vector2 GetScreenPosition(Vector3 worldPosition)
	{
		return m_Camera.WorldToScreenPoint(worldPosition);
	}

	// Where the camera ray through the screen position meets the ground
	public Vector3 GetWorldPosition(Vector2 screenPosition)
	{
		Ray ray = m_Camera.ScreenPointToRay(screenPosition);
		// Ground hit at t = origin.y / direction.y. From height 10 with direction y of -0.5, t is
		// -20, so origin - direction * t moves 20 along the ray to y 0.
		return ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
	}

	void UpdateBounds()
	{
		float fW = Screen.width, fH = Screen.height, fMin = -m_fBoundsMargin, fMax = 1f + m_fBoundsMargin;
		m_Left = GetWorldPosition(new Vector2(0f, fH * 0.5f));
		m_Right = GetWorldPosition(new Vector2(fW, fH * 0.5f));
		m_Top = GetWorldPosition(new Vector2(fW * 0.5f, fH));
		m_Bottom = GetWorldPosition(new Vector2(fW * 0.5f, 0f));
		m_From = new Vector2(float.MaxValue, float.MaxValue);
		m_To = new Vector2(float.MinValue, float.MinValue);
		// The four screen corners pushed out by the margin: bit 0 of i picks left or right, i < 2
		// the bottom. With a margin of 0.25 and a width of 1000, x runs from -250 to 1250 pixels.
		for (int i = 0; i < 4; ++i)
		{
			Vector3 ground = GetWorldPosition(new Vector2((i % 2 == 0 ? fMin : fMax) * fW, (i < 2 ? fMin : fMax) * fH));
			// Min and max across all four corners, because the camera's view of the ground need
			// not be a rectangle. The y of each Vector2 holds world z.
			m_From = new Vector2(Mathf.Min(m_From.x, ground.x), Mathf.Min(m_From.y, ground.z));
			m_To = new Vector2(Mathf.Max(m_To.x, ground.x), Mathf.Max(m_To.y, ground.z));
		}
	}
}
