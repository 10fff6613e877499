using System;
using UnityEngine;

namespace ElneRex
{
	// The game's local notification rules, on the cUserNotificationManager's object. When the app goes to the
	// background with a best score to beat, it schedules a "your score was beaten" notification after each of
	// m_NotificationIntervalDays and notes when each one falls due (PlayerPrefs "Notif_SBT_Ref"+i, seconds since
	// 1970); back in the game, cScoringManager.CheckForScoreBeaten adds a rival's score for each one due,
	// m_BeatScoreByPercentage (min, max) percent of the best score, clamped to m_BeatScoreByClamp (times the score
	// multiplier), above it.
	public class cLocalNotificationScoreBeaten : cLocalNotificationManagerRules
	{
		public static cLocalNotificationScoreBeaten ms_Instance;

		public int[] m_NotificationIntervalDays = { 1, 3, 7 };
		public Vector2 m_BeatScoreByPercentage = new Vector2(5.0f, 20.0f);
		public Vector2 m_BeatScoreByClamp = new Vector2(10.0f, 500.0f);
		public int m_ReRequestIntervalDays = 7;						// days before asking again for permission after a refusal
		public string m_TitleTerm = "Notifications/SCORE_BEATEN_TITLE";	// I2 terms of the notification
		public string m_BodyTerm = "Notifications/SCORE_BEATEN_BODY";

		private const int m_nSecondsPerDay = 24 * 60 * 60;

		// Called once by cUserNotificationManager when it wakes: from then on the rules answer for the game
		public override void SetupRules()
		{
			ms_Instance = this;
		}

		void OnApplicationPause(bool bPaused)
		{
			if (bPaused && ms_Instance == this)
			{
				ScheduleScoreBeaten();
			}
		}

		void ScheduleScoreBeaten()
		{
			cUserNotificationManager notificationManager = cUserNotificationManager.GetInstance();
			if (cSaveDataComponent_Player.GetInstance().GetBestScore() <= 0 || !notificationManager.CanScheduleNotifications())
			{
				return;
			}

			int nNow = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			for (int i = 0; i < m_NotificationIntervalDays.Length; ++i)
			{
				int nSeconds = m_NotificationIntervalDays[i] * m_nSecondsPerDay;
				notificationManager.ScheduleNotification(m_TitleTerm, m_BodyTerm, nSeconds);
				PlayerPrefs.SetInt("Notif_SBT_Ref" + i, nNow + nSeconds);
			}
			PlayerPrefs.Save();
		}

		// Asks first once the player has a score to beat
		public override bool PassRulesForFirstRequest()
		{
			return cSaveDataComponent_Player.GetInstance().GetBestScore() > 0;
		}

		public override bool PassRulesForReRequest()
		{
			return cUserNotificationManager.GetInstance().GetTimeSinceLastAsked() >= m_ReRequestIntervalDays * m_nSecondsPerDay;
		}
	}
}
