/*
 * Instantiates every character prefab from a Resources folder as an inactive child at Awake and
 * sorts the copies by their cCharacterType value, so a list index equals the eCharacters value.
 * Lookups index the list directly, while unlock state and the equipped character are read from and
 * written to player save data. Random selection filters characters by unlock state, and
 * CheckForRandomCharacter uses it to equip a random unlocked character when the player's random
 * setting is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cCharacterManager : MonoBehaviour
{
	public enum eRandom
	{
		ALL,
		UNLOCKED,
		LOCKED,
	};

	public string m_CharactersFolder;
	public string m_EnemiesFolder;
	public GameObject m_CollisionTemplate;

	private List<GameObject> m_Characters = new List<GameObject>();

	[HideInInspector]
	public cCharacterController m_CharacterController;
	[HideInInspector]
	public cCharacterStoreScreen m_CharacterStoreScreen;
	[HideInInspector]
	public cCharacterUnlockScreen m_CharacterUnlockScreen;
	[HideInInspector]
	public cGachaScreen m_GachaScreen;

	//------------------------------------------------------
	// Awake
	//------------------------------------------------------
	void Awake()
	{
		cMasterManager.GetInstance().m_CharacterManager = this;
		transform.position = Vector3.zero;

		// Each loaded prefab is copied with Instantiate and parented under this manager, which
		// Awake has just placed at the origin.
		var Characters = Resources.LoadAll<GameObject>(m_CharactersFolder);
		for (var i = 0; i < Characters.Length; ++i)
		{
			var NewCharacter = GameObject.Instantiate<GameObject>(Characters[i]);
			// The copy is deactivated before parenting so it stays hidden in the scene.
			NewCharacter.SetActive(false);
			NewCharacter.transform.SetParent(transform);
			m_Characters.Add(NewCharacter);
		}

		// Sort the characters
		m_Characters.Sort(delegate(GameObject x, GameObject y)
		{
			// Direct indexing by enum value is valid only when each eCharacters value has exactly
			// one prefab.
			return x.GetComponent<cCharacterType>().m_Character.CompareTo(y.GetComponent<cCharacterType>().m_Character);
		});
	}

	//------------------------------------------------------
	// GetCharacter
	//------------------------------------------------------
	public GameObject GetCharacter(cCharacterType.eCharacters Character)
	{
		// There is no range check, so a value with no matching prefab makes the list indexer
		// throw.
		return m_Characters[(int)Character];
	}

	//------------------------------------------------------
	// GetRandomCharacter
	//------------------------------------------------------
	public cCharacterType.eCharacters GetRandomCharacter(eRandom RandomType, cCharacterType.eCharacters ignoreCharacter = cCharacterType.eCharacters.LLAMA_RANDOM)
	{
		// Walks every loaded index as an eCharacters value. LLAMA_RANDOM and ignoreCharacter are
		// always skipped; after that, LOCKED keeps only locked characters, UNLOCKED keeps only
		// unlocked ones, and ALL keeps the rest.
		List<cCharacterType.eCharacters> Used = new List<cCharacterType.eCharacters>();
		for (var i = 0; i < m_Characters.Count; ++i)
		{
			bool AddCharacter = true;

			var Character = ((cCharacterType.eCharacters)i);
			if (Character == cCharacterType.eCharacters.LLAMA_RANDOM)
			{
				AddCharacter = false;
			}
			else if (Character == ignoreCharacter)
			{
				// The default ignoreCharacter is LLAMA_RANDOM, which is already excluded above, so
				// by default no extra character is dropped.
				AddCharacter = false;
			}
			else if (RandomType == eRandom.LOCKED)
			{
				if (IsCharacterUnlocked(Character))
				{
					AddCharacter = false;
				}
			}
			else if (RandomType == eRandom.UNLOCKED)
			{
				if (!IsCharacterUnlocked(Character))
				{
					AddCharacter = false;
				}
			}

			if (AddCharacter)
			{
				Used.Add(Character);
			}
		}

		if (Used.Count > 0)
		{
			// The integer overload of Random.Range excludes the upper bound, so with 5 candidates
			// it picks an index from 0 to 4.
			return Used[UnityEngine.Random.Range(0, Used.Count)];
		}
		// Falls back to LLAMA when no candidate remains, for example LOCKED when everything is
		// unlocked.
		return cCharacterType.eCharacters.LLAMA;
	}

	//------------------------------------------------------
	// GetNumCharacters
	//------------------------------------------------------
	public int GetNumCharacters()
	{
		return m_Characters.Count;
	}

	//------------------------------------------------------
	// GetCharacterName
	//------------------------------------------------------
	public string GetCharacterName(cCharacterType.eCharacters Character)
	{
		switch (Character)
		{
			case cCharacterType.eCharacters.LLAMA_RANDOM: return I2.Loc.ScriptLocalization.LLAMA.RANDOM;
			case cCharacterType.eCharacters.LLAMA: return I2.Loc.ScriptLocalization.LLAMA.ORIGINAL_LLAMA;
			case cCharacterType.eCharacters.LLAMA_AFRO: return I2.Loc.ScriptLocalization.LLAMA.AFRO;
			case cCharacterType.eCharacters.LLAMA_ASTRONAUT: return I2.Loc.ScriptLocalization.LLAMA.ASTRONAUT;
			case cCharacterType.eCharacters.LLAMA_BIPLANE: return I2.Loc.ScriptLocalization.LLAMA.BIPLANE;
			case cCharacterType.eCharacters.LLAMA_BATHTUB: return I2.Loc.ScriptLocalization.LLAMA.BATHTUB;
			case cCharacterType.eCharacters.LLAMA_COWBOY: return I2.Loc.ScriptLocalization.LLAMA.COWBOY;
			case cCharacterType.eCharacters.LLAMA_DRAGON: return I2.Loc.ScriptLocalization.LLAMA.DRAGON;
			case cCharacterType.eCharacters.LLAMA_DUCKBOAT: return I2.Loc.ScriptLocalization.LLAMA.DUCK_BOAT;
			case cCharacterType.eCharacters.LLAMA_DUMPSTER: return I2.Loc.ScriptLocalization.LLAMA.DUMPSTER;
			case cCharacterType.eCharacters.LLAMA_FLAMINGO: return I2.Loc.ScriptLocalization.LLAMA.FLAMINGO;
			case cCharacterType.eCharacters.LLAMA_HELICOPTER: return I2.Loc.ScriptLocalization.LLAMA.HELICOPTER;
			case cCharacterType.eCharacters.LLAMA_HOVER_BOARD: return I2.Loc.ScriptLocalization.LLAMA.HOVERBOARD;
			case cCharacterType.eCharacters.LLAMA_LUNCH_TRUCK: return I2.Loc.ScriptLocalization.LLAMA.LUNCH_TRUCK;
			case cCharacterType.eCharacters.LLAMA_MOTORBIKE: return I2.Loc.ScriptLocalization.LLAMA.MOTORBIKE;
			case cCharacterType.eCharacters.LLAMA_MUMMY: return I2.Loc.ScriptLocalization.LLAMA.MUMMY;
			case cCharacterType.eCharacters.LLAMA_PINK_ZEBRA: return I2.Loc.ScriptLocalization.LLAMA.PINK_ZEBRA;
			case cCharacterType.eCharacters.LLAMA_PIRATE: return I2.Loc.ScriptLocalization.LLAMA.PIRATE;
			case cCharacterType.eCharacters.LLAMA_PRINCESS: return I2.Loc.ScriptLocalization.LLAMA.PRINCESS;
			case cCharacterType.eCharacters.LLAMA_RICKSHAW: return I2.Loc.ScriptLocalization.LLAMA.RICKSHAW;
			case cCharacterType.eCharacters.LLAMA_ROLLER_DISCO: return I2.Loc.ScriptLocalization.LLAMA.ROLLER_SKATES;
			case cCharacterType.eCharacters.LLAMA_TACO: return I2.Loc.ScriptLocalization.LLAMA.TACO;
			case cCharacterType.eCharacters.LLAMA_SPEEDBOAT: return I2.Loc.ScriptLocalization.LLAMA.SPEED_BOAT;
			case cCharacterType.eCharacters.LLAMA_SUPERHERO: return I2.Loc.ScriptLocalization.LLAMA.SUPERHERO;
			case cCharacterType.eCharacters.LLAMA_SURFER: return I2.Loc.ScriptLocalization.LLAMA.SURF_BOARD;
			case cCharacterType.eCharacters.LLAMA_TAXI: return I2.Loc.ScriptLocalization.LLAMA.TAXI_CAB;
			case cCharacterType.eCharacters.LLAMA_TORNADO: return I2.Loc.ScriptLocalization.LLAMA.TORNADO;
			case cCharacterType.eCharacters.LLAMA_TRACTOR: return I2.Loc.ScriptLocalization.LLAMA.TRACTOR;
			case cCharacterType.eCharacters.LLAMA_VINTAGE_CAR: return I2.Loc.ScriptLocalization.LLAMA.VINTAGE_CAR;
			case cCharacterType.eCharacters.LLAMA_WATERMELON: return I2.Loc.ScriptLocalization.LLAMA.WATERMELON;
			case cCharacterType.eCharacters.LLAMA_WINGS: return I2.Loc.ScriptLocalization.LLAMA.WINGED;
			case cCharacterType.eCharacters.LLAMA_XMAS: return I2.Loc.ScriptLocalization.LLAMA.XMAS_SWEATER;
		}
		// Returned for any value that has no case above.
		return "<UNNAMED>";
	}

	//------------------------------------------------------
	// GetEquippedCharacterIndex
	//------------------------------------------------------
	public int GetEquippedCharacterIndex()
	{
		var SaveData = cMasterManager.GetInstance().m_PlayerSave.GetSaveData();
		return SaveData.GetCurrentCharacter();
	}

	//------------------------------------------------------
	// GetEquippedCharacter
	//------------------------------------------------------
	public GameObject GetEquippedCharacter()
	{
		// The saved index is used as a list index, which relies on the sorted order set up in
		// Awake.
		return m_Characters[GetEquippedCharacterIndex()];
	}

	//------------------------------------------------------
	// IsCharacterUnlocked
	//------------------------------------------------------
	public bool IsCharacterUnlocked(cCharacterType.eCharacters Character)
	{
		if (Character == cCharacterType.eCharacters.LLAMA_RANDOM)
		{
			// LLAMA_RANDOM counts as unlocked without consulting save data.
			return true;
		}
		// Reads save data through cSaveDataComponent_Player here, while the equip methods go
		// through cMasterManager's m_PlayerSave.
		var PlayerSave = cSaveDataComponent_Player.GetInstance().GetSaveData();
		return PlayerSave.IsCharacterUnlocked((int)Character);
	}

	//------------------------------------------------------
	// EquipCharacter
	//------------------------------------------------------
	public bool EquipCharacter(cCharacterType.eCharacters Character)
	{
		var CharIndex = (int)Character;
		// Only indices from 0 up to but not including LLAMA_RANDOM are accepted. The random entry,
		// anything after it, and negative values return false and nothing is saved.
		if (CharIndex >= 0 && CharIndex < (int)cCharacterType.eCharacters.LLAMA_RANDOM)
		{
			var SaveData = cMasterManager.GetInstance().m_PlayerSave.GetSaveData();
			SaveData.SetCurrentCharacter(CharIndex);

			// Saves the game immediately after each successful equip so the choice persists.
			ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();
			return true;
		}
		return false;
	}

	//------------------------------------------------------
	// CheckForRandomCharacter
	//------------------------------------------------------
	public void CheckForRandomCharacter()
	{
		// When PLAYER_IS_RANDOM is false, the equipped character is left unchanged.
		var IsRandom = cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM);
		if(IsRandom)
		{
			// No character is excluded, so the pick may be the one already equipped; if none are
			// unlocked, LLAMA is equipped.
			EquipCharacter(GetRandomCharacter(eRandom.UNLOCKED));
		}
	}

	//------------------------------------------------------
	// GetUnlockedCharacterCount
	//------------------------------------------------------
	public int GetUnlockedCharacterCount()
	{
		int Count = 0;
		// Only indices below LLAMA_RANDOM are counted, so the random entry and anything after it
		// never add to the total.
		for(int i=0; i<(int)cCharacterType.eCharacters.LLAMA_RANDOM; i++)
		{
			// Ignore Xmas Jumper
			if(i != (int)cCharacterType.eCharacters.LLAMA_XMAS)
			{
				if(IsCharacterUnlocked((cCharacterType.eCharacters)i))
					Count++;
			}
		}

		return Count;
	}
}
