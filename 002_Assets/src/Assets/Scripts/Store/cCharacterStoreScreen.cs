using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cCharacterStoreScreen : cScreenInitialiser {

	public cCharacterType.eCharacters[] m_StoreCharacters;

	public Vector3 m_OffsetRotation = new Vector3(20.665f, -131.106f, 21.964f);
	public Vector3 m_CharacterPos = new Vector3(4.495f, -303.92f, -12.154f);
	public Vector3 m_CharacterRot = new Vector3(0.0f, 0.0f, 0.0f);
	public float m_CharacterMinScale = 100.0f;
	public float m_CharacterMaxScale = 150.0f;
	public float m_CharacterScalePercentage = 0.4f;
	public float m_fVelocityDampTime = 3.0f;
	public float m_fVelocityDampTimeEdge = 1.0f;
	float m_fScrollSnapMaxTimer = 1.0f;
	public float m_fStartScrollSnapBelowVelocity = 200.0f;
	public float m_fCharacterSpacing = 280.0f;
	public float m_fVelocityModifier = 10.0f;

	public AnimationCurve m_SnapCurve;
	public AnimationCurve m_ScrollSnapCurve;
	public AnimationCurve m_FirstTimeScrollSnapCurve;

	int m_nNumberOfCharacters = 1;

	float m_fInputDownTimer = 0.0f;

	cCharacterManager m_CharacterManager;
	int m_SelectedCharacter;

	int m_nNewCharacterEquippedID = -1;

	GameObject[] m_CharacterInstances;

	bool m_bCharactersSetUp = false;
	bool m_bFirstTimeOpen = true;

	bool[] m_bCharacterUnlocked;
	string[] m_CharacterNames;
	Vector3 m_CharactersRotation;
	public GameObject m_CharactersHolder;
	GameObject[] m_CharacterOffsets;
	Transform[] m_CharacterSourceParents;

	public int m_CurrentCharacter = -1;
	int m_nCharacterOnDragStart = -1;

	public GameObject m_PlayButton;
	public GameObject m_LockedButton;
	public TextMeshProUGUI m_CharacterName;

	public Color m_LockedColourTint;
	public Material m_LockedLlamaTongue;
	public Material m_NormalLlamaTongue;

	public GameObject m_ArrowLeft;
	public GameObject m_ArrowRight;

	class cRendererMaterialInfo
	{
		public Renderer m_Renderer;
		public int m_MaterialSlot;
		public string m_TintName;
		public Color m_OriginalTint;
	}

	class cParticleInfo
	{
		public GameObject m_ParticleObject;
		public bool m_WasEnabled;
	}

	class cCharacterMaterialInfo
	{
		public cRendererMaterialInfo m_TongueMaterial;
		public List<cRendererMaterialInfo> m_TintedMaterials;

		public List<cParticleInfo> m_ParticleEffects;
	}

	cCharacterMaterialInfo[] m_CharacterMaterials;

	private Vector3 m_DragStartPosition = new Vector3();
	private Vector3 m_DragEndPosition = new Vector3();

	private Vector3 m_ScrollStartPosition = new Vector3();
	private Vector3 m_ScrollEndPosition = new Vector3();

	private float m_fSoundDelay = 0.0f;

	private float m_fCurrentOffset = 0.0f;
	private bool m_bPressed = false;

	private float m_fVelocity = 0.0f;
	private float m_fDragOffset = 0.0f;

	private float m_fScrollSnapMaxDistance = 0.0f;
	private float m_fScrollTimer = 0.0f;

	enum eState
	{
		IDLE,
		DRAG,
		SNAP_TO_POSITION,
		SCROLL,
		SCROLL_SNAP,
		FIRST_TIME_SCROLL
	}
	eState m_State = eState.IDLE;

	int m_nAccumulatedMaxIndex = 15;
	int m_nAccumulatedIndex = 0;
	int[] m_nCharacterToIndex;

	float[] m_fAccumulatedOffset = new float[15];
	float[] m_fAccumulatedTime = new float[15];

	private void Awake()
	{
		m_CharacterManager = cMasterManager.GetInstance().m_CharacterManager;

		// number of characters to store instances of
		m_nNumberOfCharacters = m_StoreCharacters.Length;

		//by looking up the character enum you get the index in the m_StoreCharacters array
		m_nCharacterToIndex = new int[m_nNumberOfCharacters];
		for (int i = 0; i < m_nNumberOfCharacters; ++i)
			m_nCharacterToIndex[(int)m_StoreCharacters[i]] = i;

		m_CharacterInstances = new GameObject[m_nNumberOfCharacters];

		// create the unlock levels for all the characters
		m_bCharacterUnlocked = new bool[m_nNumberOfCharacters];

		// character names to show
		m_CharacterNames = new string[m_nNumberOfCharacters];

		m_CharacterSourceParents = new Transform[m_nNumberOfCharacters];

		//If the player hasn't opened this screen before we get to do an axe scroll thing
		if (!PlayerPrefs.HasKey("OpenedCharacterSelectScreen"))
		{
			PlayerPrefs.SetInt("OpenedCharacterSelectScreen", 0);
			PlayerPrefs.Save();
			m_bFirstTimeOpen = true;
		}
		else
		{
			m_bFirstTimeOpen = PlayerPrefs.GetInt("OpenedCharacterSelectScreen") == 0;
		}

		cMasterManager.GetInstance().m_CharacterManager.m_CharacterStoreScreen = this;
	}

	public override void OnEnable()
	{
		if (m_bInitialised)
		{
			GrabCharacters();

			//We want to default to the llama random on the character select screen if no character is picked.
			if (cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM))
			{
				m_SelectedCharacter = m_nCharacterToIndex[(int)(cCharacterType.eCharacters.LLAMA_RANDOM)];
			}
			else
			{
				m_SelectedCharacter = m_nCharacterToIndex[m_CharacterManager.GetEquippedCharacterIndex()];
			}
			SetCurrentCharacter(m_SelectedCharacter);

			// Store unlock states and names, and only show characters close to the selected one
			for (int i = 0; i < m_nNumberOfCharacters; ++i)
			{
				cCharacterType.eCharacters ID = m_StoreCharacters[i];

				bool bMakeActive = (i > (m_SelectedCharacter - 3)) && (i < (m_SelectedCharacter + 3));
				if (m_CharacterInstances[i].activeInHierarchy != bMakeActive)
				{
					m_CharacterInstances[i].SetActive(bMakeActive);
				}

				m_bCharacterUnlocked[i] = m_CharacterManager.IsCharacterUnlocked(ID);
				if (!m_bCharactersSetUp)
				{
					m_CharacterNames[i] = m_CharacterManager.GetCharacterName(ID);
				}

				if (bMakeActive && !m_CharacterManager.IsCharacterUnlocked(m_StoreCharacters[i]))
				{
					for (int v = 0; v < m_CharacterMaterials[i].m_ParticleEffects.Count; v++)
					{
						m_CharacterMaterials[i].m_ParticleEffects[v].m_ParticleObject.SetActive(false);
					}
				}
			}

			m_fCurrentOffset = -m_fCharacterSpacing * m_CurrentCharacter;
			m_CharactersHolder.transform.localPosition = new Vector3(m_fCurrentOffset, 120.0f, 0.0f);
			UpdateButtons();

			if (m_bFirstTimeOpen)
			{
				ActivateFirstTimeScroll();
			}

			cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_NEW_CHARACTER_TO_SEE, false);
			m_bCharactersSetUp = true;
		}

		base.OnEnable();
	}

	public void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayerRecursively (t.GetChild(i).gameObject, layer);
	}

	public void GrabCharacters()
	{
		if(!m_bCharactersSetUp)
		{
			m_CharacterOffsets = new GameObject[m_nNumberOfCharacters];
			m_CharacterMaterials = new cCharacterMaterialInfo[m_nNumberOfCharacters];
			for (int i=0; i<m_nNumberOfCharacters; i++)
			{
				m_CharacterOffsets[i] = new GameObject( "CharSelOffset" + i);
				m_CharacterOffsets[i].transform.SetParent( m_CharactersHolder.transform, false);
				m_CharacterOffsets[i].layer = (int)cMasterManager.eUnityLayer.CHARACTER_MENU;
			}
		}
			for (int i=0; i<m_nNumberOfCharacters; ++i)
			{
				GameObject _CharObject = m_CharacterManager.GetCharacter( m_StoreCharacters[i]);
				m_CharacterSourceParents[i] = _CharObject.transform.parent;
				m_CharacterOffsets[i].transform.localPosition = new Vector3(m_fCharacterSpacing * i, 0.0f, 0.0f);
				m_CharacterOffsets[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				m_CharacterOffsets[i].transform.localEulerAngles = m_OffsetRotation;

				_CharObject.transform.SetParent(m_CharacterOffsets[i].transform, false);
				_CharObject.transform.localPosition = m_CharacterPos;
				_CharObject.transform.localEulerAngles = m_CharacterRot;
				float _fScale = m_CharacterMinScale;

				_CharObject.transform.localScale = new Vector3(_fScale, _fScale, _fScale);

				SetLayerRecursively (_CharObject , (int)cMasterManager.eUnityLayer.CHARACTER_MENU);

				m_CharacterInstances[i] = _CharObject;

				if (!m_bCharactersSetUp)
				{
					m_CharacterMaterials[i] = new cCharacterMaterialInfo();
					m_CharacterMaterials[i].m_TintedMaterials = new List<cRendererMaterialInfo>();
					m_CharacterMaterials[i].m_ParticleEffects = new List<cParticleInfo>();

					Renderer[] _rendererArray = _CharObject.GetComponentsInChildren<Renderer>(true);
					for (int r = 0; r < _rendererArray.Length; ++r)
					{
						for (int s = 0; s < _rendererArray[r].materials.Length; ++s)
						{
							Material _mMaterial = _rendererArray[r].materials[s];

							//skip if the material doesnt exist for some reason
							if (_mMaterial == null)
							{
								continue;
							}

							if (_mMaterial.name == m_NormalLlamaTongue.name)
							{
								m_CharacterMaterials[i].m_TongueMaterial = new cRendererMaterialInfo();
								m_CharacterMaterials[i].m_TongueMaterial.m_MaterialSlot = s;
								m_CharacterMaterials[i].m_TongueMaterial.m_Renderer = _rendererArray[r];
							}
							else if (_mMaterial.HasProperty("_Colour"))
							{
								cRendererMaterialInfo _info = new cRendererMaterialInfo();
								_info.m_MaterialSlot = s;
								_info.m_OriginalTint = _mMaterial.GetColor("_Colour");
								_info.m_Renderer = _rendererArray[r];
								_info.m_TintName = "_Colour";

								m_CharacterMaterials[i].m_TintedMaterials.Add(_info);

							}
							else if (_mMaterial.HasProperty("_Color"))
							{
								cRendererMaterialInfo _info = new cRendererMaterialInfo();
								_info.m_MaterialSlot = s;
								_info.m_OriginalTint = _mMaterial.GetColor("_Color");
								_info.m_Renderer = _rendererArray[r];
								_info.m_TintName = "_Color";

								m_CharacterMaterials[i].m_TintedMaterials.Add(_info);
							}
						}
					}

					//Remember the particle effects and whether they were enabled
					ParticleSystem[] _particleArray = _CharObject.GetComponentsInChildren<ParticleSystem>(true);
					for (int p = 0; p < _particleArray.Length; ++p)
					{
						cParticleInfo _info = new cParticleInfo();
						_info.m_ParticleObject = _particleArray[p].gameObject;
						_info.m_WasEnabled = _particleArray[p].gameObject.activeSelf;

						m_CharacterMaterials[i].m_ParticleEffects.Add(_info);
					}
				}

				if (!cMasterManager.GetInstance().m_CharacterManager.IsCharacterUnlocked(m_StoreCharacters[i]))
				{
					//Swap tongue material for the locked material
					if (m_CharacterMaterials[i].m_TongueMaterial != null)
					{
						Material[] _materials = m_CharacterMaterials[i].m_TongueMaterial.m_Renderer.materials;
						_materials[m_CharacterMaterials[i].m_TongueMaterial.m_MaterialSlot] = m_LockedLlamaTongue;
						m_CharacterMaterials[i].m_TongueMaterial.m_Renderer.materials = _materials;
					}

					//Hide particles if they are a locked character
					for (int v = 0; v < m_CharacterMaterials[i].m_ParticleEffects.Count; ++v)
					{
						m_CharacterMaterials[i].m_ParticleEffects[v].m_ParticleObject.SetActive(false);
					}

					//Tint locked characters grey
					for (int v = 0; v < m_CharacterMaterials[i].m_TintedMaterials.Count; ++v)
					{
						var _info = m_CharacterMaterials[i].m_TintedMaterials[v];
						_info.m_Renderer.materials[_info.m_MaterialSlot].SetColor(_info.m_TintName, m_LockedColourTint);
					}
				}

				bool bMakeActive = (i > (m_nNumberOfCharacters - 3)) && (i < (m_nNumberOfCharacters + 3));
				if (bMakeActive == false)
				{
					m_CharacterInstances[i].SetActive(false);
				}
			}
	}

	public void ResetInput()
	{
		m_bPressed = false;
	}

	void SetCurrentCharacter(int id)
	{
		if (m_CurrentCharacter == id)
		{
			return;
		}

		if (m_CurrentCharacter > -1 && m_fSoundDelay < 0.0f)
		{
			m_fSoundDelay = 0.05f;
		}

		m_CurrentCharacter = id;

		for (int i = 0; i < m_nNumberOfCharacters; ++i)
		{
#if UNITY_IPHONE || UNITY_ANDROID
            if(m_CharacterInstances[i] != null)
#else
            if (m_CharacterInstances[i])
#endif
			{
				bool bMakeActive = (i > (m_CurrentCharacter - 3)) && (i < (m_CurrentCharacter + 3));
				if (m_CharacterInstances[i].activeInHierarchy != bMakeActive)
				{
					m_CharacterInstances[i].SetActive(bMakeActive);
				}

				if (bMakeActive && !m_CharacterManager.IsCharacterUnlocked(m_StoreCharacters[i]))
				{
					for (int v = 0; v < m_CharacterMaterials[i].m_ParticleEffects.Count; v++)
					{
						m_CharacterMaterials[i].m_ParticleEffects[v].m_ParticleObject.SetActive(false);
					}
				}
			}
		}
	}

	void UpdateButtons()
	{
		cCharacterType.eCharacters ID = m_StoreCharacters[m_CurrentCharacter];

		bool bUnlocked = m_CharacterManager.IsCharacterUnlocked(ID);

		if (m_PlayButton != null)
			m_PlayButton.SetActive(bUnlocked);
		if (m_LockedButton != null)
			m_LockedButton.SetActive(!bUnlocked);

		m_CharacterName.SetText(bUnlocked ? m_CharacterNames[m_CurrentCharacter] : "???");

		if(m_ArrowLeft != null)
			m_ArrowLeft.SetActive(m_CurrentCharacter > 0);

		if (m_ArrowRight != null)
			m_ArrowRight.SetActive(m_CurrentCharacter < (m_nNumberOfCharacters - 1));
	}

	void Update()
	{
		ProcessInput();

		if (m_fSoundDelay >= 0.0f)
		{
			m_fSoundDelay -= Time.deltaTime;
		}

		switch (m_State)
		{
			case eState.DRAG:
			{
				float fOffset = Mathf.Clamp(m_fCurrentOffset + m_fDragOffset, -m_fCharacterSpacing * m_nNumberOfCharacters, m_fCharacterSpacing);
                m_CharactersHolder.transform.localPosition = new Vector3(fOffset, 120.0f, 0.0f);
				SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-(m_fCurrentOffset + m_fDragOffset) / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));
				UpdateButtons();

				m_fInputDownTimer += Time.deltaTime;
				break;
			}

			case eState.SNAP_TO_POSITION:
			{
				m_fScrollTimer = Mathf.Min(1.0f, m_fScrollTimer + Time.deltaTime * 4.0f);
				Vector3 _vNewPos = m_ScrollStartPosition;
				_vNewPos.x = _vNewPos.x + ((m_ScrollEndPosition.x - m_ScrollStartPosition.x) * m_SnapCurve.Evaluate(m_fScrollTimer));
				m_CharactersHolder.transform.localPosition = _vNewPos;
				m_fCurrentOffset = m_CharactersHolder.transform.localPosition.x;
				if (m_fScrollTimer == 1.0f)
				{
                    m_State = eState.IDLE;
				}
				break;
			}

			case eState.SCROLL:
			{
				float _fSmoothVelocity = 0.0f;
				m_fVelocity = Mathf.SmoothDamp(m_fVelocity, 0.0f, ref _fSmoothVelocity, m_fVelocityDampTime * Time.deltaTime);
                m_ScrollStartPosition.x -= m_fVelocity;
                m_CharactersHolder.transform.localPosition = m_ScrollStartPosition;
				m_fCurrentOffset = m_CharactersHolder.transform.localPosition.x;

				SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));
				UpdateButtons();

				if (Mathf.Approximately(m_fVelocity,0.0f))
				{
					if (m_fCurrentOffset > (0.0f) || m_fCurrentOffset < (-((m_nNumberOfCharacters - 1) * m_fCharacterSpacing)))
					{
						ActivateSnap();
					}
					else
					{
						m_State = eState.IDLE;
					}
				}
				else if (m_fCurrentOffset > m_fCharacterSpacing || m_fCurrentOffset < (-m_nNumberOfCharacters * m_fCharacterSpacing))	// We are out of the scroll 'edge + 1'
				{
					ActivateSnap();
				}
				else if (m_fCurrentOffset > 0.0f || m_fCurrentOffset < (-((m_nNumberOfCharacters - 1) * m_fCharacterSpacing)))		// We are past the scroll 'edge'
				{
					m_fVelocity = Mathf.SmoothDamp(m_fVelocity, 0.0f, ref _fSmoothVelocity, m_fVelocityDampTimeEdge * Time.deltaTime);

					// If the velocity has become low enough initialise a snap.
					if (Mathf.Abs(m_fVelocity) < 0.5f)
					{
						ActivateSnap();
						break;
					}
				}
				else if (Mathf.Abs(_fSmoothVelocity) < m_fStartScrollSnapBelowVelocity)
				{
					m_ScrollStartPosition = m_CharactersHolder.transform.localPosition;

					SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));

					if (_fSmoothVelocity < 0.0f)
					{
						SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));
					}

					UpdateButtons();

					m_fVelocity = m_fStartScrollSnapBelowVelocity;
					m_ScrollEndPosition.x = -m_CurrentCharacter * m_fCharacterSpacing;

					m_fScrollSnapMaxDistance = m_ScrollEndPosition.x - m_ScrollStartPosition.x;
					m_fScrollSnapMaxTimer = Mathf.Abs(m_fScrollSnapMaxDistance / m_fVelocity);
					m_fScrollTimer = 0.0f;
					m_State = eState.SCROLL_SNAP;
				}
				break;
			}

			case eState.SCROLL_SNAP:
			{
				m_fScrollTimer = Mathf.Min(m_fScrollTimer + Time.deltaTime, m_fScrollSnapMaxTimer);
				Vector3 _vNewPos = m_ScrollStartPosition;
				_vNewPos.x = _vNewPos.x + (m_fScrollSnapMaxDistance * m_ScrollSnapCurve.Evaluate(m_fScrollTimer / m_fScrollSnapMaxTimer));
				m_CharactersHolder.transform.localPosition = _vNewPos;
				m_fCurrentOffset = _vNewPos.x;

				SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));
				UpdateButtons();
				
				if (m_fScrollTimer == m_fScrollSnapMaxTimer)
				{
					m_State = eState.IDLE;
				}
				break;
			}

			case eState.FIRST_TIME_SCROLL:
			{
				m_fScrollTimer = Mathf.Min(m_fScrollTimer + Time.deltaTime, m_fScrollSnapMaxTimer);
				Vector3 _vNewPos = m_ScrollStartPosition;
				_vNewPos.x = _vNewPos.x + (m_fScrollSnapMaxDistance * m_FirstTimeScrollSnapCurve.Evaluate(m_fScrollTimer / m_fScrollSnapMaxTimer));
				m_CharactersHolder.transform.localPosition = _vNewPos;
				m_fCurrentOffset = _vNewPos.x;

				SetCurrentCharacter(Mathf.Clamp(Mathf.RoundToInt(-m_fCurrentOffset / m_fCharacterSpacing), 0, m_nNumberOfCharacters - 1));
				UpdateButtons();

				if (m_fScrollTimer == m_fScrollSnapMaxTimer)
				{
					//No longer doing the fancy first time scroll
					PlayerPrefs.SetInt("OpenedCharacterSelectScreen", 1);
					PlayerPrefs.Save();
					m_bFirstTimeOpen = false;
					m_State = eState.IDLE;
				}
				break;
			}
		}

		Camera uiCamera = cMasterManager.GetInstance().m_UIManager.m_UICamera;
		int _iScreenWidth = Screen.width;

		for (int i = 0; i < m_nNumberOfCharacters; ++i)
		{
			float _fCharacterPosX = uiCamera.WorldToScreenPoint(m_CharacterInstances[i].transform.position).x;
			float _fDistanceFromCenter = Mathf.Abs(_fCharacterPosX - (_iScreenWidth / 2.0f));
			_fDistanceFromCenter /= (_iScreenWidth / 2.0f);

			cCharacterType _CharacterType = m_CharacterInstances[i].GetComponent<cCharacterType>();

			if (_fDistanceFromCenter >= m_CharacterScalePercentage)
			{
				m_CharacterInstances[i].transform.localScale = Vector3.one * m_CharacterMinScale;
			}
			else
			{
				float _fScaleLerp = 1.0f - (_fDistanceFromCenter / m_CharacterScalePercentage);
				_fScaleLerp = Mathf.SmoothStep(0, 1, _fScaleLerp);
				float _fScale = m_CharacterMinScale + ((m_CharacterMaxScale - m_CharacterMinScale) * _fScaleLerp * _CharacterType.m_CharacterSelectScale);
				m_CharacterInstances[i].transform.localScale = Vector3.one * _fScale;
			}
		}
	}

	public void RelinquishCharacters()
	{
		m_bPressed = false;
		m_State = eState.IDLE;

		for (int i = 0; i < m_nNumberOfCharacters; ++i)
		{
#if UNITY_IPHONE || UNITY_ANDROID
            if(m_CharacterOffsets != null && m_CharacterOffsets[i] != null && m_CharacterOffsets[i].transform.childCount > 0)
#else
            if (m_CharacterOffsets != null && m_CharacterOffsets[i] && m_CharacterOffsets[i].transform.childCount > 0)
#endif
			{
				GameObject _CharObject = m_CharacterOffsets[i].transform.GetChild(0).gameObject;

				_CharObject.transform.SetParent(m_CharacterSourceParents[i], false);
				_CharObject.transform.localPosition = Vector3.zero;
				_CharObject.transform.localEulerAngles = Vector3.zero;
				_CharObject.transform.localScale = Vector3.one;

				SetLayerRecursively(_CharObject, (int)cMasterManager.eUnityLayer.CHARACTER);

				_CharObject.SetActive(false);

				//Swap tongue material back to normal material
				if (m_CharacterMaterials[i].m_TongueMaterial != null)
				{
					Material[] _materials = m_CharacterMaterials[i].m_TongueMaterial.m_Renderer.materials;
					_materials[m_CharacterMaterials[i].m_TongueMaterial.m_MaterialSlot] = m_NormalLlamaTongue;
					m_CharacterMaterials[i].m_TongueMaterial.m_Renderer.materials = _materials;
				}

				//Show particles again
				for (int v = 0; v < m_CharacterMaterials[i].m_ParticleEffects.Count; ++v)
				{
					m_CharacterMaterials[i].m_ParticleEffects[v].m_ParticleObject.SetActive(m_CharacterMaterials[i].m_ParticleEffects[v].m_WasEnabled);
				}

				//Restore materials to their normal tint
				for (int v = 0; v < m_CharacterMaterials[i].m_TintedMaterials.Count; ++v)
				{
					var _info = m_CharacterMaterials[i].m_TintedMaterials[v];
					_info.m_Renderer.materials[_info.m_MaterialSlot].SetColor(_info.m_TintName, m_CharacterMaterials[i].m_TintedMaterials[v].m_OriginalTint);
				}
			}
		}
	}

	void ClearAccumulatedData()
	{
		for (int i = 0, _iLen = m_fAccumulatedOffset.Length; i < _iLen; ++i)
		{
			m_fAccumulatedOffset[i] = 0.0f;
			m_fAccumulatedTime[i] = 0.0f;
		}
	}

	void AddAccumulatedData(float fTime, float fOffset)
	{
		m_fAccumulatedOffset[m_nAccumulatedIndex] = fOffset / Screen.width;
		m_fAccumulatedTime[m_nAccumulatedIndex] = fTime;

		++m_nAccumulatedIndex;

		if (m_nAccumulatedIndex >= m_nAccumulatedMaxIndex)
		{
			m_nAccumulatedIndex = 0;
		}
	}

	float GetAccumulatedAverage()
	{
		float _fTime = 0.0f;
		float _fOffset = 0.0f;

		for (int i = 0, _iLen = m_fAccumulatedOffset.Length; i < _iLen; ++i)
		{
			_fOffset += m_fAccumulatedOffset[i];
			_fTime += m_fAccumulatedTime[i];
		}

		return _fOffset / _fTime;
	}

	void ActivateSnap()
	{
		m_State = eState.SNAP_TO_POSITION;
		m_ScrollStartPosition = m_CharactersHolder.transform.localPosition;
		m_ScrollEndPosition = new Vector3(-m_CurrentCharacter * m_fCharacterSpacing, 0.0f, 0.0f);
		m_fScrollTimer = 0.0f;
	}

	void ActivateFirstTimeScroll()
	{
		m_State = eState.FIRST_TIME_SCROLL;
		m_ScrollStartPosition = m_CharactersHolder.transform.localPosition;
		m_ScrollEndPosition = new Vector3(-m_SelectedCharacter * m_fCharacterSpacing, 0.0f, 0.0f);
		m_fScrollSnapMaxDistance = m_ScrollEndPosition.x - m_ScrollStartPosition.x;
		m_fScrollTimer = 0.0f;
		m_fScrollSnapMaxTimer = 2.5f;
	}

	public cCharacterType.eCharacters GetCurrentCharacter()
	{
		cCharacterType.eCharacters _eCurrentCharacter = m_StoreCharacters[m_CurrentCharacter];
		cSaveDataComponent_Player.GetInstance().GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM, (_eCurrentCharacter == cCharacterType.eCharacters.LLAMA_RANDOM));

		if (_eCurrentCharacter == cCharacterType.eCharacters.LLAMA_RANDOM)
		{
			_eCurrentCharacter = m_CharacterManager.GetRandomCharacter(cCharacterManager.eRandom.UNLOCKED, cCharacterType.eCharacters.LLAMA_RANDOM);
		}

		return _eCurrentCharacter;
	}

	public void ButtonPressed(cButton.eButton pressedButton)
	{
		if (pressedButton == cButton.eButton.CHARACTER_SELECT_LEFT)
		{
			//Changing character
			if (m_CurrentCharacter > 0)
			{
				m_bPressed = false;

				SetCurrentCharacter(m_CurrentCharacter - 1);
				UpdateButtons();
				ActivateSnap();
			}
		}
		else if (pressedButton == cButton.eButton.CHARACTER_SELECT_RIGHT)
		{
			//Changing character
			if (m_CurrentCharacter < (m_nNumberOfCharacters - 1))
			{
				m_bPressed = false;

				SetCurrentCharacter(m_CurrentCharacter + 1);
				UpdateButtons();
				ActivateSnap();
			}
		}
	}

	private void ProcessInput()
	{
		if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.TRANSITION_SCREEN))
		{
			return;
		}

		Camera Cam = cMasterManager.GetInstance().m_UIManager.m_UICamera;
		float _fCameraHalfHeight = Cam.orthographicSize;

		if (Input.touchCount == 0)
		{
			return;
		}

		Touch _t = Input.GetTouch(0);

		if(_t.phase == TouchPhase.Began || _t.phase == TouchPhase.Moved || _t.phase  == TouchPhase.Stationary)
		{
			Ray _r = Cam.ScreenPointToRay(_t.position);
			_r.origin -= Cam.transform.position;

			if (_r.origin.y > -_fCameraHalfHeight * 0.5f && _r.origin.y < _fCameraHalfHeight * 0.6f)
			{
				if (m_bPressed == false)
				{
					m_nAccumulatedMaxIndex = 15;
					m_nAccumulatedIndex = 0;
					ClearAccumulatedData();
					m_DragStartPosition = _r.origin;
					m_bPressed = true;
				}
				else
				{
					AddAccumulatedData(Time.deltaTime, _r.origin.x - m_DragEndPosition.x);
				}

				if (m_State != eState.DRAG)
				{
					m_nCharacterOnDragStart = m_CurrentCharacter;
					m_fInputDownTimer = 0.0f;
				}

				m_State = eState.DRAG;

				float _fLastOffset = m_fDragOffset;

				m_DragEndPosition = _r.origin;
				m_fDragOffset = (m_DragEndPosition.x - m_DragStartPosition.x) * 150.0f;

				if ((Mathf.Abs(m_fDragOffset) < Mathf.Abs(_fLastOffset)))
				{
					ClearAccumulatedData();
					m_DragStartPosition = m_DragEndPosition;
					m_fDragOffset = 0.0f;
					m_fCurrentOffset = m_CharactersHolder.transform.localPosition.x;
				}
			}
		}
		else if (_t.phase == TouchPhase.Ended || _t.phase == TouchPhase.Canceled)
		{
			if (m_bPressed == true)
			{
				m_bPressed = false;

				m_fVelocity = -(GetAccumulatedAverage() * 460.0f);
				if (Mathf.Abs(m_fVelocity) > 5.0f)
				{
					m_fVelocity *= m_fVelocityModifier;
					m_ScrollStartPosition = m_CharactersHolder.transform.localPosition;
					if( m_ScrollStartPosition.x > 0.0f || m_ScrollStartPosition.x < (-m_fCharacterSpacing * (m_nNumberOfCharacters-1) ) )
					{
						ActivateSnap();
					}
					else
					{
						m_State = eState.SCROLL;
						m_ScrollStartPosition = m_CharactersHolder.transform.localPosition;
					}
				}
				else if (m_fInputDownTimer < 0.15f || (Mathf.Abs(m_fVelocity) < 0.05f && Mathf.Abs(m_fDragOffset) < 0.03f))
				{
					Ray r = cMasterManager.GetInstance().m_UIManager.m_UICamera.ScreenPointToRay(Input.mousePosition);
					Vector3 rayActualPos = r.origin - Cam.transform.position;

					if (rayActualPos.y > -_fCameraHalfHeight * 0.5f && rayActualPos.y < _fCameraHalfHeight * 0.6f)
					{
						float _fShortestSqDist = 10000000.0f;
						int _iIndex = -1;

						for (int i = m_CurrentCharacter - 1; i <= m_CurrentCharacter + 1; ++i)
						{
							if (i >= 0 && i < m_nNumberOfCharacters)
							{
								Vector3 _v3Cross = Vector3.Cross(r.direction, m_CharacterOffsets[i].transform.position - r.origin);
								float _fDistSq = _v3Cross.sqrMagnitude;
								if (_fShortestSqDist > _fDistSq)
								{
									_fShortestSqDist = _fDistSq;
									_iIndex = i;
								}
							}
						}

						if (_iIndex != -1)
						{
							SetCurrentCharacter(_iIndex);
							UpdateButtons();
						}
						else
						{
							return;
						}
					}
					else
					{
						return;
					}

					ActivateSnap();
					return;
				}
				else
				{
					if (m_CurrentCharacter == m_nCharacterOnDragStart)
					{
						int _iDir = (int)Mathf.Sign(-(m_CurrentCharacter * m_fCharacterSpacing) - m_CharactersHolder.transform.localPosition.x);
						int _iNewCharacter = Mathf.Clamp((m_CurrentCharacter + _iDir), 0, m_nNumberOfCharacters - 1);
						SetCurrentCharacter( _iNewCharacter );
						UpdateButtons();
					}
					ActivateSnap();
				}
			}
		}
	}
}
