using System.Collections.Generic;
using UnityEngine;

// Music and sound effects. There is no audio device: "playing" is the state kept here (the current music,
// the music queued after it, the sounds playing) and what is logged.
public class cAudioManager : MonoBehaviour
{
	public enum eMusic
	{
		TITLE_LOOP,
		GAMEPLAY_LOOP_1,
		GAMEPLAY_LOOP_2,
		GAMEPLAY_LOOP_3,
		GAMEPLAY_LOOP_STING_1,
		GAMEPLAY_LOOP_STING_2,
		GAMEPLAY_LOOP_STING_3,
		GAMEPLAY_BOSS_LOOP,
		GAMEPLAY_BOSS_STING,
		LEVEL_UP_STING,
		RESULTS_STING,
	}

	public enum eSound
	{
		POSITIVE_BUTTON_PRESS,
		NEGATIVE_BUTTON_PRESS,
		PURCHASE_SOUND,
		SCREEN_TRANSITION_IN,
		SCREEN_TRANSITION_OUT,
		ENTER_SLO_MO,
		EXIT_SLO_MO,
		SPIT_IMPACT,
		ENEMY_DESTROYED,
		BOSS_DESTROYED,
		COLLECT_COIN,
		ROCKET_LAUNCH,
		CLUSTERROCKET_EXPLOSION,
		CLUSTER_BOMB_SMALL_EXPLOSION,
		LLAMAGEDDON_GRENADE_LAUNCH,
		LLAMAGEDDON_EXPLOSION,
		LASER_BUILDING,
		MAGNET_LOOP,
		BUBBLESHIELD_LOOP,
		BURGLAR_LAUGH,
		BURGLAR_BOUNCE,
		BURGLAR_DEFEATED,
		ROLLER_GIRL_CALLING_IN_THE_GIRLS,
		SCORE_COUNTUP,
		COIN_TICKING_UP_START,
		COIN_TICKING_UP_END,
		FREE_GIFT_OPENING,
		LLAMA_POD_OPENING,
		WEAPON_AWARDED,
		ACHIEVEMENT_UNLOCKED,
	}

	/// <summary>
	/// One sound heard now; m_fTimeLeft counts down to its removal.
	/// </summary>
	class cPlayingSound
	{
		public eSound m_Sound;
		public float m_fTimeLeft;
		public bool m_bPaused;
	}

	public float m_fStingLength = 3.0f;		// Seconds a non-looping music track lasts before the queued music starts
	public float m_fSoundLength = 1.0f;		// Seconds a one-shot sound lasts
	public eSound[] m_LoopingSounds = { eSound.MAGNET_LOOP, eSound.BUBBLESHIELD_LOOP, eSound.SCORE_COUNTUP };	// Play until stopped

	static cAudioManager ms_Instance;

	eMusic m_CurrentMusic;
	bool m_bMusicPlaying;
	bool m_bMusicLooping;
	float m_fMusicTimer;
	Queue<eMusic> m_MusicQueue = new Queue<eMusic>();
	List<cPlayingSound> m_PlayingSounds = new List<cPlayingSound>();
	bool m_bMusicEnabled = true;
	bool m_bSoundsEnabled = true;

	public static cAudioManager GetInstance()
	{
		return ms_Instance;
	}

	// The music heard now, if any
	public eMusic? GetPlayingMusic()
	{
		return m_bMusicPlaying && m_bMusicEnabled ? m_CurrentMusic : (eMusic?)null;
	}

	void Awake()
	{
		ms_Instance = this;
	}

	void Start()
	{
		cSaveDataComponent_Player.cSaveDataPlayer SaveData = cSaveDataComponent_Player.GetInstance().GetSaveData();
		ToggleMusicGlobal(!SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_MUSIC));
		ToggleSoundsGlobal(!SaveData.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_SFX));
	}

	void Update()
	{
		// Music and sounds run in real time: they go on while the game is paused or in slow motion
		float fDelta = Time.unscaledDeltaTime;
		// Only non-looping music times out; looping music plays until replaced or stopped.
		if (m_bMusicPlaying && !m_bMusicLooping && (m_fMusicTimer -= fDelta) <= 0f)
		{
			if (m_MusicQueue.Count > 0)
				PlayMusic(m_MusicQueue.Dequeue(), true);
			else
				m_bMusicPlaying = false;
		}
		// Walked backwards, so RemoveAt does not skip the next entry.
		for (int i = m_PlayingSounds.Count - 1; i >= 0; --i)
		{
			// Paused sounds keep their time left.
			if (!m_PlayingSounds[i].m_bPaused && (m_PlayingSounds[i].m_fTimeLeft -= fDelta) <= 0f)
				m_PlayingSounds.RemoveAt(i);
		}
	}

	// A looping track never ends, so whatever was queued behind the old music is dropped
	public void PlayMusic(eMusic music, bool bLoop = false, float fFadeInTime = 0f)
	{
		// Asking for the looping track that is already looping changes nothing, so it does not
		// restart.
		if (m_bMusicPlaying && m_bMusicLooping && bLoop && m_CurrentMusic == music)
			return;
		if (bLoop)
			m_MusicQueue.Clear();
		m_CurrentMusic = music;
		m_bMusicPlaying = true;
		m_bMusicLooping = bLoop;
		// Used only when bLoop is false.
		m_fMusicTimer = m_fStingLength;
		Debug.Log("Audio: music " + music + (bLoop ? " (loop)" : "") + (fFadeInTime > 0f ? " fading in over " + fFadeInTime + "s" : "") + (m_bMusicEnabled ? "" : " [music off]"));
	}

	// Queued music loops once the current track has finished
	public void QueueMusic(eMusic music)
	{
		// With nothing playing, the music starts at once, looping.
		if (m_bMusicPlaying)
			m_MusicQueue.Enqueue(music);
		else
			PlayMusic(music, true);
	}

	public void ClearQueue()
	{
		m_MusicQueue.Clear();
	}

	public void StopMusic()
	{
		m_bMusicPlaying = false;
		m_MusicQueue.Clear();
		Debug.Log("Audio: music stopped");
	}

	// Plays the sound after fDelay seconds; fails when sounds are off, or when it is already playing and bAllowMultiple is false
	public bool TryPlaySound(eSound sound, float? fDelay = null, bool bAllowMultiple = false, int iVariation = -1, float fPitch = 1f)
	{
		if (!m_bSoundsEnabled || (!bAllowMultiple && m_PlayingSounds.Exists(s => s.m_Sound == sound)))
			return false;
		// A negative delay counts as none.
		float fWait = Mathf.Max(0f, fDelay ?? 0f);
		bool bLooping = System.Array.IndexOf(m_LoopingSounds, sound) >= 0;
		// The delay is added to the time left. Looping sounds get infinity, so only StopSound,
		// StopAllSounds or turning sounds off ends them.
		m_PlayingSounds.Add(new cPlayingSound { m_Sound = sound, m_fTimeLeft = fWait + (bLooping ? float.PositiveInfinity : m_fSoundLength) });
		Debug.Log("Audio: sound " + sound + (fWait > 0f ? " in " + fWait + "s" : "") + (iVariation >= 0 ? " variation " + iVariation : "") + (fPitch != 1f ? " pitch " + fPitch : ""));
		return true;
	}

	public void StopSound(eSound sound, bool bFadeOut = false)
	{
		if (m_PlayingSounds.RemoveAll(s => s.m_Sound == sound) > 0)
			Debug.Log("Audio: sound " + sound + (bFadeOut ? " faded out" : " stopped"));
	}

	public void StopAllSounds()
	{
		m_PlayingSounds.Clear();
	}

	// Pauses (or resumes) the sounds playing now: the game's own sounds when the pause screen comes up
	public void PauseIngameSounds(bool bPause)
	{
		for (int i = 0; i < m_PlayingSounds.Count; ++i)
			m_PlayingSounds[i].m_bPaused = bPause;
	}

	// Music keeps its place while off (muted), so it is heard again from where it is when turned back on
	public void ToggleMusicGlobal(bool bEnabled)
	{
		m_bMusicEnabled = bEnabled;
		Debug.Log("Audio: music " + (bEnabled ? "on" : "off"));
	}

	public void ToggleSoundsGlobal(bool bEnabled)
	{
		m_bSoundsEnabled = bEnabled;
		// Sounds that are off do not wait to resume; they are dropped.
		if (!bEnabled)
			StopAllSounds();
		Debug.Log("Audio: sounds " + (bEnabled ? "on" : "off"));
	}
}
