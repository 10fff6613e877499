/*
 * Animates a giant egg. Lay slides it from the local origin to its rest position, after which it
 * sways side to side about that position until Destroy hides it and plays a particle effect.
 * SetState resets the timer and sets up each state, Update advances the current state, and
 * StartMovement swaps the ends of each sway leg. Enabling the object returns it to idle with both
 * child objects hidden.
 */
using UnityEngine;

public class cGiantEgg : MonoBehaviour
{
  public GameObject m_GiantEgg;
  public GameObject m_Destruction;
  public float m_MovementDistance;
  public float m_MovementTime;

  /// <summary>
  /// Rest position captured in Awake; laying ends here and the sway centres on it.
  /// </summary>
  Vector3 m_EggPosition;
  Animator m_Animator;
  ParticleSystem m_DestructionEffect;

  enum eState
  {
    STATE_IDLE,
    STATE_LAYING,
    STATE_LAID,
    STATE_DESTROYING,
  }
  eState m_State;

  float m_fTimer;
  float m_fTime;
  Vector3 m_From;
  Vector3 m_To;

  void Awake()
  {
    m_EggPosition = transform.localPosition;
    m_Animator = GetComponentInChildren<Animator>();
    m_DestructionEffect = GetComponentInChildren<ParticleSystem>();
  }

  #region MonoBehaviour
  void OnEnable()
  {
    SetState(eState.STATE_IDLE);
  }

  // Update is called once per frame
  void Update()
  {
    switch (m_State)
    {
      case eState.STATE_LAID:
        m_fTimer += Time.deltaTime;
        if (m_fTimer >= m_fTime)
        {
          StartMovement();
        }
        float LaidTime = Mathf.SmoothStep(0, 1, (m_fTimer / m_fTime));
        transform.localPosition = Vector3.Lerp(m_From, m_To, LaidTime);

        break;

      case eState.STATE_LAYING:

        // Clamped so t reaches exactly 1, which switches the egg to LAID.
        m_fTimer = Mathf.Min(m_fTimer + Time.deltaTime, m_fTime);
        float t = Mathf.SmoothStep(0, 1, (m_fTimer / m_fTime));
        if (t >= 1)
        {
          SetState(eState.STATE_LAID);
          t = 1;
        }
        transform.localPosition = Vector3.Lerp(Vector3.zero, m_EggPosition, t);
        break;

      case eState.STATE_DESTROYING:
        if (!m_DestructionEffect.IsAlive())
        {
          SetState(eState.STATE_IDLE);
        }
        break;
    }
  }
  #endregion

  public void Lay(float fTime)
  {
    m_fTime = fTime;
    SetState(eState.STATE_LAYING);
  }

  public void Destroy()
  {
    SetState(eState.STATE_DESTROYING);
  }

  public bool IsLaid()
  {
    // True while laid and also while destroying, because of the enum order.
    return (m_State >= eState.STATE_LAID);
  }

  void SetState(eState State)
  {
    m_State = State;
    m_fTimer = 0;

    switch (m_State)
    {
      case eState.STATE_IDLE:
        m_GiantEgg.SetActive(false);
        m_Destruction.SetActive(false);
        break;

      case eState.STATE_LAYING:
        m_GiantEgg.transform.localPosition = Vector3.zero;
        m_GiantEgg.SetActive(true);
        break;

      case eState.STATE_LAID:
        // The first sway leg goes from the rest position to the left edge in half the movement
        // time. With distance 4, time 2 and rest x 0, it moves from 0 to -2 in 1 s.
        m_fTime = m_MovementTime / 2;
        m_From = m_EggPosition;
        m_To = new Vector3(m_EggPosition.x - m_MovementDistance / 2, m_EggPosition.y, m_EggPosition.z);
        break;

      case eState.STATE_DESTROYING:
        m_GiantEgg.SetActive(false);
        m_Destruction.SetActive(true);
        break;

    }

  }

  void StartMovement()
  {
    // A leftward leg is followed by left edge to right edge, otherwise right to left. Continuing
    // the example, -2 to 2 and then 2 to -2, each over 2 s.
    if (m_From.x > m_To.x)
    {
      m_From = new Vector3(m_EggPosition.x - m_MovementDistance / 2, m_EggPosition.y, m_EggPosition.z);
      m_To = new Vector3(m_EggPosition.x + m_MovementDistance / 2, m_EggPosition.y, m_EggPosition.z);
    }
    else
    {
      m_From = new Vector3(m_EggPosition.x + m_MovementDistance / 2, m_EggPosition.y, m_EggPosition.z);
      m_To = new Vector3(m_EggPosition.x - m_MovementDistance / 2, m_EggPosition.y, m_EggPosition.z);
    }

    // Subtracting the old leg length before replacing it carries any overshoot into the next leg.
    m_fTimer -= m_fTime;
    m_fTime = m_MovementTime;
  }

}
