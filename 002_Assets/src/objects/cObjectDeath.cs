/*
 * Runs an object's damage and death sequence as a state machine driven from Update. Hit flashes
 * the illumination along a hit curve and then returns to alive. Kill plays colour, scale and
 * centring curves plus an optional death animation, then waits for destruction particles before
 * deactivating the whole object. Invincibility blinks the body's renderers and colliders in real
 * time. Enabling the object again resets it to alive, which suits pooled reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class cObjectDeath : MonoBehaviour
{
	/// <summary>
	/// Order matters: Hit only acts on states before STATE_HIT, and screen centring only runs on
	/// states after STATE_ALIVE.
	/// </summary>
	public enum eState
	{
		STATE_INVINCIBLE,
		STATE_ALIVE,
		STATE_HIT,
		STATE_DYING,
		STATE_DESTROYING,
		STATE_DEAD
	};

	public GameObject			m_Object;
	public GameObject			m_Destruction;
	public AnimationCurve		m_RedCurve;
	public AnimationCurve		m_GreenCurve;
	public AnimationCurve		m_BlueCurve;
	public AnimationCurve		m_IlluminationCurve;
	public AnimationCurve		m_HitCurve;
	public AnimationCurve		m_ScaleCurve;
	public AnimationCurve		m_CentraliseCurve;
	public string				m_DeathTrigger;
	public string				m_DeadState;
	public float				m_InvincibleFlashTime;
	public int					m_DeathTriggerCount = 1;
	public bool					m_BossChild;
	public float				m_CentraliseHeight = 0.3f;
	public List<GameObject>		m_DisableOnDeath = new List<GameObject>();

	private eState				m_State = eState.STATE_ALIVE;
	private Renderer[]			m_ObjectRenderers;
	private ParticleSystem[]	m_DestructionEffects;
	private Collider[]			m_Colliders;
	private MaterialPropertyBlock m_ObjectPropertyBlock;
	private Animator			m_Animator;
	private Color				m_DefaultColor;
	private bool				m_bBodyVisible = true;
	private float				m_fTimer;
	private float				m_fDyingTime;
	private float				m_fHitTime;
	private Vector3				m_DeathPosition;
	private int					m_DeathTriggerIndex;
	private bool				m_bIsLlama;

	void Awake()
	{
		if (m_Destruction != null)
		{
			m_DestructionEffects = m_Destruction.GetComponentsInChildren<ParticleSystem>();
		}

		if (m_Object != null)
		{
			m_ObjectRenderers = m_Object.GetComponentsInChildren<Renderer>(true);
			m_Colliders = m_Object.GetComponentsInChildren<Collider>(true);

			if (m_ObjectRenderers.Length > 0)
			{
				m_ObjectPropertyBlock = new MaterialPropertyBlock();
				// Dying only flashes when there are renderers to receive the property block and at
				// least one death curve ends after time zero.
				m_fDyingTime = GetDestructionTime();

				if (m_HitCurve.length > 0)
				{
					m_fHitTime = m_HitCurve.keys[m_HitCurve.length - 1].time;
				}
			}
			m_Animator = m_Object.GetComponentInChildren<Animator>();
			if (m_Object.GetComponentInChildren<cLlamaAnimationEvents>())
			{
				m_bIsLlama = true;
			}
		}
	}
	
	void OnEnable()
	{
		SetState(eState.STATE_ALIVE);
	}

	// Update is called once per frame
	void Update ()
	{
		switch (m_State)
		{
			case eState.STATE_INVINCIBLE:
			{
				UpdateInvincible();
				break;
			}
			case eState.STATE_HIT:
			{
				UpdateHit();
				break;
			}
			case eState.STATE_DYING:
			{
				UpdateDying();
				break;
			}
			case eState.STATE_DESTROYING:
			{
				UpdateDestroying();
				break;
			}
		}
	}

	private void UpdateInvincible()
	{
		// Dividing by timeScale turns scaled delta time back into real time, so blinking keeps its
		// pace during slow motion; with timeScale at zero the timer stops.
		if (Time.timeScale > 0.0f)
			m_fTimer += Time.deltaTime / Time.timeScale;
		if (m_fTimer >= m_InvincibleFlashTime)
		{
			m_fTimer = 0.0f;
			SetBodyVisible(!m_bBodyVisible);
		}
	}

	private void UpdateHit()
	{
		m_fTimer += Time.deltaTime;

		bool bReady = false;
		if (m_fTimer >= m_fHitTime)
		{
			// At maximum, show for one frame
			m_fTimer = m_fHitTime;
			bReady = true;
		}

		UpdateCurves();

		if (bReady == true)
		{
			SetState(eState.STATE_ALIVE);
		}
	}

	private void UpdateDying()
	{
		m_fTimer += Time.deltaTime;
		
		bool bReady = false;
		if (m_fTimer >= m_fDyingTime)
		{
			// At maximum, show for one frame
			m_fTimer = m_fDyingTime;
			bReady = true;
		}

		UpdateCurves();

		// With a death animation, the state only advances once the animator is in the dead state.
		// That state is named m_DeadState, with the chosen index appended after an underscore when
		// it is above zero, for example Dead_2.
		if (HasDeathAnimation() == true)
		{
			string fullDeathState = m_DeadState;
			if (m_DeathTriggerIndex > 0)
			{
				fullDeathState += "_" + m_DeathTriggerIndex;
			}
			if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName(fullDeathState) == false)
			{
				bReady = false;
			}
		}

		if (bReady == true)
		{
			if (m_Destruction != null)
			{
				SetState(eState.STATE_DESTROYING);
			}
			else
			{
				SetState(eState.STATE_DEAD);
			}
		}
	}

	private void UpdateDestroying()
	{
		bool bReady = true;
		// IsAlive(true) also checks child systems, so destruction ends only when every effect and
		// its children have finished.
		for (int i = 0; i < m_DestructionEffects.Length; i++)
		{
			if (m_DestructionEffects[i].IsAlive(true) == true)
			{
				bReady = false;
				break;
			}
		}

		if (bReady == true)
		{
			SetState(eState.STATE_DEAD);
		}
	}

	public void Kill()
	{
		// Without a flash the dying phase is skipped, going straight to the destruction effects
		// or, failing those, to dead.
		if (HasFlash() == true)
		{
			SetState(eState.STATE_DYING);
		}
		else if (m_Destruction != null)
		{
			SetState(eState.STATE_DESTROYING);
		}
		else
		{
			SetState(eState.STATE_DEAD);
		}
	}

	public void Hit ()
	{
		// A hit is ignored when there is no hit curve or the object is already hit, dying or
		// further along; invincible objects can still be hit.
		if (m_fHitTime > 0.0f && m_State < eState.STATE_HIT)
		{
			SetState(eState.STATE_HIT);
		}
	}
	
	public void SetInvincible(bool bInvincible)
	{
		if (bInvincible == true)
		{
			SetState(eState.STATE_INVINCIBLE);
		}
		else
		{
			SetState(eState.STATE_ALIVE);
		}
	}
	
	public eState GetState()
	{
		return m_State;
	}

	private void SetState(eState State)
	{
		m_State = State;

		switch (State)
		{
			case eState.STATE_INVINCIBLE:
			{
				m_fTimer = 0.0f;
				SetBodyVisible(false);
				break;
			}
			case eState.STATE_ALIVE:
			{
				m_fTimer = 0.0f;
				m_DeathPosition = Vector3.zero;
				// Evaluating the curves at time zero returns colour, illumination and scale to
				// their starting values; centring is skipped because the state is now alive.
				if (HasFlash())
				{
					UpdateCurves();
				}
				SetBodyVisible(true);

				for (int i = 0; i < m_DisableOnDeath.Count; i++)
				{
					m_DisableOnDeath[i].SetActive(true);
				}
				break;
			}
			case eState.STATE_HIT:
			{
				m_fTimer = 0.0f;
				break;
			}
			case eState.STATE_DYING:
			{
				m_fTimer = 0.0f;
				m_DeathPosition = transform.position;

				if (HasDeathAnimation() == true)
				{
					if (m_DeathTriggerCount > 1)
					{
						// The upper bound is exclusive, so the index runs from 0 to
						// m_DeathTriggerCount minus 1 and reaches the animator before the trigger
						// fires.
						m_DeathTriggerIndex = Random.Range(0, m_DeathTriggerCount);
						m_Animator.SetInteger("DeathIndex", m_DeathTriggerIndex);
					}
					m_Animator.SetTrigger(m_DeathTrigger);
				}
				if (m_BossChild)
				{
					cMasterManager.GetInstance().m_VOManager.PlayBossVO(cVOManager.eBossVOType.MINION_DEFEATED, null);
				}

				for (int i = 0; i < m_DisableOnDeath.Count; i++)
				{
					m_DisableOnDeath[i].SetActive(false);
				}
				break;
			}
			case eState.STATE_DESTROYING:
			{
				SetBodyVisible(false);
				break;
			}
			case eState.STATE_DEAD:
			{
				// Deactivating the whole object stops Update; OnEnable returns it to alive when it
				// is reused.
				gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Dying lasts as long as the latest last-key time among the colour, illumination, scale and
	/// centring curves; curves ending at 0.5 and 1.2 give 1.2 seconds.
	/// </summary>
	private float GetDestructionTime()
	{
		float Time = 0.0f;
		if (m_RedCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_RedCurve.keys[m_RedCurve.length-1].time);
		}
		if (m_GreenCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_GreenCurve.keys[m_GreenCurve.length-1].time);
		}
		if (m_BlueCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_BlueCurve.keys[m_BlueCurve.length-1].time);
		}
		if (m_IlluminationCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_IlluminationCurve.keys[m_IlluminationCurve.length-1].time);
		}
		if (m_ScaleCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_ScaleCurve.keys[m_ScaleCurve.length-1].time);
		}
		if (m_CentraliseCurve.length > 0)
		{
			Time = Mathf.Max(Time, m_CentraliseCurve.keys[m_CentraliseCurve.length-1].time);
		}

		return Time;
	}
	
	private void UpdateCurves()
	{
		// Update colour
		float fIlluminate = m_IlluminationCurve.Evaluate(m_fTimer);
		Color Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		bool bUpdateColour = false;

		// While hit, only illumination follows the hit curve; colour, scale and position are left
		// as they are.
		if (m_State == eState.STATE_HIT)
		{
			fIlluminate = m_HitCurve.Evaluate(m_fTimer);
		}
		else
		{
			// Colour channels need at least two keys, while scale applies with one; channels that
			// are not driven stay white.
			if (m_RedCurve.length > 1)
			{
				Colour.r = m_RedCurve.Evaluate(m_fTimer);
				bUpdateColour = true;
			}
			if (m_GreenCurve.length > 1)
			{
				Colour.g = m_GreenCurve.Evaluate(m_fTimer);
				bUpdateColour = true;
			}
			if (m_BlueCurve.length > 1)
			{
				Colour.b = m_BlueCurve.Evaluate(m_fTimer);
				bUpdateColour = true;
			}
			if (m_ScaleCurve.length > 0)
			{
				float Scale = m_ScaleCurve.Evaluate(m_fTimer);

				transform.localScale = new Vector3(Scale, Scale, Scale);
			}

			// Don't do any of this stuff if we are already fully alive
			if (m_CentraliseCurve.length > 0 && m_State > eState.STATE_ALIVE)
			{
				float Time = m_CentraliseCurve.Evaluate(m_fTimer);

				Vector3 ScreenCentre = cMasterManager.GetInstance().m_EnvironmentManager.GetWorldPosition(new Vector2(Screen.width/2.0f, Screen.height * m_CentraliseHeight));
				transform.position = Vector3.Lerp(m_DeathPosition, ScreenCentre, Time);
			}
		}

		// A single property block is shared by all renderers, so every part of the body gets the
		// same illumination and colour.
		m_ObjectPropertyBlock.SetFloat("_SelfIllumination", fIlluminate);
		if (bUpdateColour == true)
		{
			m_ObjectPropertyBlock.SetColor("_Colour", Colour);
		}

		// Apply to the object
		for (int i = 0; i < m_ObjectRenderers.Length; i++)
		{
			m_ObjectRenderers[i].SetPropertyBlock(m_ObjectPropertyBlock);
		}
	}

	private bool HasFlash()
	{
		return (m_ObjectPropertyBlock != null && m_fDyingTime > 0.0f);
	}

	private bool HasDeathAnimation()
	{
		return (m_Animator != null && m_DeadState.Length > 0 && m_DeathTrigger.Length > 0);
	}

	private void SetBodyVisible(bool bVisible)
	{
		m_bBodyVisible = bVisible;

		if (m_ObjectRenderers != null)
		{
			for (int i = 0; i < m_ObjectRenderers.Length; i++)
			{
				m_ObjectRenderers[i].gameObject.SetActive(bVisible);
			}
		}
		if (m_Colliders != null)
		{
			for (int i = 0; i < m_Colliders.Length; i++)
			{
				m_Colliders[i].enabled = bVisible;
			}
		}
		// While invincible, the destruction object is left alone so blinking does not show the
		// explosion; otherwise it is shown whenever the body is hidden.
		if (m_Destruction != null && m_State != eState.STATE_INVINCIBLE)
		{
			m_Destruction.SetActive(!bVisible);

			if (!bVisible && m_bIsLlama)
			{
				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BOSS_DESTROYED);
			}
			for (int i = 0; i < m_DestructionEffects.Length; i++)
			{
				m_DestructionEffects[i].gameObject.SetActive(!bVisible);
			}
		}
	}
	
	public Animator GetAnimator()
	{
		return m_Animator;
	}
	
	public ParticleSystem[] GetDestructionEffects()
	{
		return m_DestructionEffects;
	}
}
