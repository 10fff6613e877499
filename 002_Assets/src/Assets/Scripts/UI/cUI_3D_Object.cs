/*
 * Flies a pooled UI object, such as a reward coin, from a source to a target over m_fAnimationTime
 * seconds. The pool calls Initialise once when it creates the object. A caller then calls a Show
 * overload to place and start it. Update moves and scales it along a Bezier spline, or along a
 * curve-shaped slerp with a sideways sine wobble. When the timer ends, coin types report the
 * collection, and the object returns to its original parent, is deactivated and is pushed back
 * into the pool.
 */
using UnityEngine;

public class cUI_3D_Object : MonoBehaviour 
{
	cUI_3D_ObjectSetup 		m_ObjectSetup;
	cUI_3D_ObjectsPool 		m_ObjectsPool;
	cGameManager 			m_GameManager;

	public enum eType
	{
		NOT_SET,
		GIFT_BOX_COIN,
		LLAMA_POD_COIN,
		GATCHA_COIN
	};
	public eType m_Type;

	RectTransform 			m_TargetRectTransform;
	RectTransform			m_SourceRectTransfrom;

	public float			m_fAnimationTime = 0.5f;
	/// <summary>
	/// This is never assigned after creation, so the slerp path always ends at the zero anchored
	/// position of the current parent.
	/// </summary>
	Vector3					m_TargetVectorPosiiton= new Vector3();
	public AnimationCurve	m_PositionCurve;
    public AnimationCurve   m_ZPositionCurve;
	public AnimationCurve	m_ScaleCurve;
	public AnimationCurve	m_DeviationStrength;
	public Vector2			m_DeviationPhaseRange;
	public Vector2			m_DeviationFrequencyRange;
	public Transform		m_ObjectToScale;
	RectTransform 			m_TransformToAnimate;
	Vector3					m_SourceVectorPosition;
	Vector3					m_MainSourceVectorPosition;

	Vector3					m_InitialScale;
	Transform				m_OriginalParent;
	float					m_fTimer;
	float					m_fDeviationPhase;
	float					m_fDeviationFrequency;

	RectTransform			m_UIRectTransform;

	BezierSpline            m_SplinePath;


    void Awake()
    {
        m_UIRectTransform = cMasterManager.GetInstance().m_UIManager.GetComponent<RectTransform>();
		m_GameManager = cMasterManager.GetInstance().m_GameManager;
		m_ObjectsPool = m_GameManager.m_UI_3D_ObjectsPool;
    }

	// COMMON initialisation
	public void Initialise(cUI_3D_ObjectSetup objectSetup)
	{
		m_ObjectSetup = objectSetup;
		m_TransformToAnimate = this.gameObject.GetComponent<RectTransform>();
		m_TransformToAnimate.localScale = new Vector3(1, 1, 1);
		
		if (m_ObjectSetup.m_SourceRectTransform != null)
		{
			m_SourceRectTransfrom = m_ObjectSetup.m_SourceRectTransform; 
		}
		m_OriginalParent = transform.parent; 
		m_TargetRectTransform = m_ObjectSetup.m_TargetRectTransform;

        m_SplinePath = m_ObjectSetup.m_Spline;

		if (m_ObjectToScale != null)
		{
			m_InitialScale = m_ObjectToScale.transform.localScale;
		}

		// Pooled objects stay inactive until Show, so Update runs only during a flight.
		gameObject.SetActive(false);
	}

    private Vector2 WPtoSP(Vector3 worldPos)
    {
        // Maps a world point to coordinates centred on the UI root. For example, viewport (0.75,
        // 0.5) on an 800 by 600 root gives (200, 0).
        Vector2 ViewportPos = cMasterManager.GetInstance().m_UIManager.m_UICamera.WorldToViewportPoint(worldPos);
        Vector2 ProportionalPosition = new Vector2(ViewportPos.x * m_UIRectTransform.sizeDelta.x - m_UIRectTransform.sizeDelta.x * 0.5f,
                                                   ViewportPos.y * m_UIRectTransform.sizeDelta.y - m_UIRectTransform.sizeDelta.y * 0.5f);

        return ProportionalPosition;
    }

    public void Show(Vector3 sourcePosition)
    {
		Vector2 ViewportPos = new Vector2(); 
		// Coin types are located with the UI camera, and anything else with the main camera.
		if (m_Type == eType.GIFT_BOX_COIN
		    || m_Type == eType.LLAMA_POD_COIN
		    || m_Type == eType.GATCHA_COIN)
		{
			ViewportPos = cMasterManager.GetInstance().m_UIManager.m_UICamera.WorldToViewportPoint(sourcePosition);
		}
		else
		{
			ViewportPos = Camera.main.WorldToViewportPoint(sourcePosition);
		}

        Vector2 ProportionalPosition = new Vector2(ViewportPos.x * m_UIRectTransform.sizeDelta.x - m_UIRectTransform.sizeDelta.x * 0.5f,
                                                    ViewportPos.y * m_UIRectTransform.sizeDelta.y - m_UIRectTransform.sizeDelta.y * 0.5f);
        m_MainSourceVectorPosition = ProportionalPosition;

        // Show overwrites this start point when a spline or source rect is set, so sourcePosition
        // is used only when neither is set.
        Show();
    }

	// Different Initialisation
	public void Show(float fElapsedTime = 0)
	{
        if (m_SplinePath != null)
        {
            // The spline's last control point is moved to the target's on-screen offset from the
            // spline origin, so the path ends on the target wherever it is laid out.
            transform.SetParent(m_SplinePath.transform, false);  
            m_TransformToAnimate.anchoredPosition3D = Vector3.zero;
            m_MainSourceVectorPosition = Vector3.zero;

            Vector2 TargetScreenPos = WPtoSP(m_TargetRectTransform.position);
            Vector2 SplineScreenPos = WPtoSP(m_SplinePath.transform.position);

            Vector2 Difference = TargetScreenPos - SplineScreenPos;

            Vector3 LastCurvePoint = m_SplinePath.GetControlPoint(m_SplinePath.ControlPointCount - 1);
            LastCurvePoint.x = Difference.x;
            LastCurvePoint.y = Difference.y;
            m_SplinePath.SetControlPoint(m_SplinePath.ControlPointCount - 1, LastCurvePoint);

        }
        else if(m_SourceRectTransfrom != null)
        {
            // Placing the object at the source and then reparenting it to the target with its
            // world position kept gives the source point in the target's local space.
            transform.SetParent(m_SourceRectTransfrom.transform, false);

            m_TransformToAnimate.anchoredPosition3D = new Vector3(0,0,-50);

            transform.SetParent(m_TargetRectTransform.transform, true);
            m_MainSourceVectorPosition = m_TransformToAnimate.anchoredPosition3D;
        }

		// Assigning the 2D anchoredPosition drops any z, so the slerp start has z 0 and depth
		// comes only from m_ZPositionCurve.
		m_TransformToAnimate.anchoredPosition = m_MainSourceVectorPosition;
		m_SourceVectorPosition = m_TransformToAnimate.anchoredPosition;
		m_TransformToAnimate.localScale = new Vector3(1, 1, 1);

		gameObject.SetActive(true);
		// A non-zero fElapsedTime starts the flight part way through.
		m_fTimer = fElapsedTime;
		// The phase range is given in degrees and converted to radians. The frequency is the
		// number of wobble cycles over the whole flight.
		m_fDeviationPhase = Random.Range(m_DeviationPhaseRange.x, m_DeviationPhaseRange.y) * Mathf.Deg2Rad;
		m_fDeviationFrequency = Random.Range(m_DeviationFrequencyRange.x, m_DeviationFrequencyRange.y);
	}
		

	void Update () 
	{
		// The clamp makes the timer equal m_fAnimationTime exactly on the last frame, which the
		// equality check below relies on. m_fAnimationTime must be above zero because it divides
		// the timer.
		m_fTimer = Mathf.Min(m_fAnimationTime, m_fTimer + Time.deltaTime);
		float fTimerT = m_fTimer / m_fAnimationTime;
				
		float fDeviationMul = m_DeviationStrength.Evaluate(fTimerT);
		float fSin = m_fDeviationPhase + fTimerT * m_fDeviationFrequency * Mathf.PI * 2.0f;
		// For example, frequency 2 with a strength of 10 swings x up to 10 units either side,
		// twice during the flight.
		float fDeviation = Mathf.Sin(fSin) * fDeviationMul;

        if (m_SplinePath)
        {
            m_TransformToAnimate.anchoredPosition3D = m_SplinePath.GetPointLocal(fTimerT) + new Vector3(fDeviation, 0, 0);
        }
        else
        {
            Vector3 pos = Vector3.Slerp(m_SourceVectorPosition, m_TargetVectorPosiiton, m_PositionCurve.Evaluate(fTimerT));
            pos.x += fDeviation;
            pos.z += m_ZPositionCurve.Evaluate(fTimerT);
            m_TransformToAnimate.anchoredPosition3D = pos;
        }
        if (m_ObjectToScale != null)
        {
            m_ObjectToScale.localScale = m_InitialScale * m_ScaleCurve.Evaluate(fTimerT);
        }

		if (m_fTimer == m_fAnimationTime)
		{
            if(m_Type == eType.GIFT_BOX_COIN 
               || m_Type == eType.LLAMA_POD_COIN
               || m_Type == eType.GATCHA_COIN)
            {
                cMasterManager.GetInstance().m_FreeGiftManager.CollectCoin(m_Type);
                SpawnUICoinPFX();
            }

            transform.SetParent(m_OriginalParent);
            
			gameObject.SetActive(false);
			m_ObjectsPool.ReturnObject(this);
		}
	}

    void SpawnUICoinPFX()
    {
		
    }
}
