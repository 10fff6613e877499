/*
 * Plays a delayed celebration: after an optional delay it fires the animator's Celebrate trigger
 * and waits for that state to start. It then scales the transform and moves it toward a point on
 * screen over curves stretched to the animation's length. When the curves finish, or
 * ResetCelebration is called, scale and local position return to their defaults.
 */
using UnityEngine;

public class cLlamaCelebrate : MonoBehaviour
{
	public GameObject			m_Object;

	public float				m_DelayTime = 3.0f;
	public AnimationCurve		m_ScaleCurve;
	public AnimationCurve		m_CentraliseCurve;
	public float				m_CentraliseHeight = 0.3f;

	private Animator			m_Animator;
	private Vector3				m_CelebratePosition;
	private float				m_fTimer;
	private float				m_AnimLength;
	private float				m_ScaleLength;
	private float				m_TimeAdjustment;
	private bool				m_bIsCelebrating;
	private bool				m_bIsDelaying;

	void Awake ()
	{
		m_Animator = m_Object.GetComponentInChildren<Animator>();

		// Setup the celebration curves
		m_ScaleLength = m_ScaleCurve.length > 0 ? Mathf.Max(0.0f, m_ScaleCurve.keys[m_ScaleCurve.length-1].time) : 0.0f;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void StartCelebration()
	{
		if (m_DelayTime > 0.0f)
		{
			m_bIsDelaying = true;
			m_bIsCelebrating = false;
		}
		else
		{
			m_bIsDelaying = false;
			m_bIsCelebrating = true;
			m_CelebratePosition = transform.position;
			m_Animator.SetTrigger("Celebrate");
		}
		// Clearing the length makes Update wait for the animator to enter the Celebrate state
		// again before the curves advance.
		m_AnimLength = 0.0f;
		m_fTimer = 0.0f;
	}
	
	public bool IsCelebrating()
	{
		return m_bIsCelebrating;
	}
	
	public void ResetCelebration()
	{
		m_bIsDelaying = false;
		m_Animator.ResetTrigger("Celebrate");
		m_bIsCelebrating = false;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bIsDelaying)
		{
			m_fTimer += Time.deltaTime;
			if (m_fTimer >= m_DelayTime)
			{
				m_bIsDelaying = false;
				m_bIsCelebrating = true;
				m_fTimer = 0.0f;
				m_CelebratePosition = transform.position;
				m_Animator.SetTrigger("Celebrate");				
			}
		}
		else if (m_bIsCelebrating)
		{
			// Check if we have begun the celebration
			if (m_AnimLength == 0.0f)
			{
				if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Celebrate") == true)
				{
					m_AnimLength = m_Animator.GetCurrentAnimatorStateInfo(0).length;
					
					// Stretches curve time to the animation: a 2 second clip with a scale curve
					// ending at 1 gives an adjustment of 2, so the timer reaches 1 as the clip
					// ends.
					m_TimeAdjustment = m_AnimLength / m_ScaleLength;
				}
				else
				{
					// Not celebrating yet, wait until we are
					return;
				}
			}
			if (m_TimeAdjustment == 0.0f)
			{
				// We don't take into account the scaling of animations, so we use 1.0 as the default
				m_TimeAdjustment = 1.0f;
			}
			m_fTimer += Time.deltaTime / m_TimeAdjustment;
			if (m_fTimer > m_ScaleLength)
			{
				m_fTimer = m_ScaleLength;
			}
			
			UpdateCurves();
			
			if (m_fTimer == m_ScaleLength)
			{
				m_bIsCelebrating = false;
				transform.localScale = Vector3.one;
				transform.localPosition = Vector3.zero;
			}
		}
	}

	void UpdateCurves()
	{
		if (m_ScaleCurve.length > 0)
		{
			float Scale = m_ScaleCurve.Evaluate(m_fTimer);

			transform.localScale = new Vector3(Scale, Scale, Scale);
		}
		
		if (m_CentraliseCurve.length > 0)
		{
			float Time = m_CentraliseCurve.Evaluate(m_fTimer);
			
			// The target is the world point behind the horizontal screen centre, at
			// m_CentraliseHeight of the screen height; the curve value blends toward it from where
			// the celebration began.
			Vector3 ScreenCentre = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(new Vector2(Screen.width/2.0f, Screen.height * m_CentraliseHeight));
			transform.position = Vector3.Lerp(m_CelebratePosition, ScreenCentre, Time);
		}
	}
}
