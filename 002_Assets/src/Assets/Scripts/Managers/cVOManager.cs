using System.Collections.Generic;
using UnityEngine;

// Voice-over lines of the llama and of the current boss. No audio device: a line "plays" by being logged,
// one at a time (a line due while another is being spoken is dropped), and not while sounds are off.
public class cVOManager : MonoBehaviour
{
	public enum eLlamaVOType
	{
		GAME_START,
		DEATH,
		CONTINUE,
		RESULTS,
		RANK_UP,
		TITLE_IDLE,
		MEGA_BOMB,
		WEAPON_EQUIP,
		CHARACTER_EQUIP,
	}

	public enum eBossVOType
	{
		ENTRANCE,
		DAMAGED,
		CHANGED_PHASE,
		DEFEATED,
		MINION_DEFEATED,
		PLAYER_DEFEATED,
	}

	public float m_fLineLength = 2.0f;		// Seconds a line is spoken for

	List<KeyValuePair<string, float>> m_PendingLines = new List<KeyValuePair<string, float>>();
	float m_fSpeakingTimer;

	void Awake()
	{
		cMasterManager.GetInstance().m_VOManager = this;
	}

	public void PlayLlamaVO(eLlamaVOType type, float? fDelay = null)
	{
		// No delay means the line is due on the next Update.
		m_PendingLines.Add(new KeyValuePair<string, float>("llama " + type, fDelay ?? 0f));
	}

	public void PlayBossVO(eBossVOType type, float? fDelay = null)
	{
		cBossBattle Battle = cMasterManager.GetInstance().m_EnemyManager.GetCurrentBossBattle();
		// Named after the current boss battle, or just "boss" outside one.
		m_PendingLines.Add(new KeyValuePair<string, float>((Battle != null ? Battle.m_BossBattle.ToString() : "boss") + " " + type, fDelay ?? 0f));
	}

	void Update()
	{
		// Real time, so that delays run out while paused or in slow motion too
		m_fSpeakingTimer -= Time.unscaledDeltaTime;
		for (int i = 0; i < m_PendingLines.Count; ++i)
		{
			float fTimeLeft = m_PendingLines[i].Value - Time.unscaledDeltaTime;
			if (fTimeLeft > 0f)
			{
				m_PendingLines[i] = new KeyValuePair<string, float>(m_PendingLines[i].Key, fTimeLeft);
				continue;
			}
			if (m_fSpeakingTimer <= 0f && !cSaveDataComponent_Player.GetInstance().GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_SFX))
			{
				// Once a line starts, other lines due in the same frame are dropped, so list order
				// decides which one is spoken.
				m_fSpeakingTimer = m_fLineLength;
				Debug.Log("VO: " + m_PendingLines[i].Key);
			}
			// A due line is removed whether spoken or not. The i-- keeps the line shifted into
			// this slot from being skipped.
			m_PendingLines.RemoveAt(i--);
		}
	}
}
