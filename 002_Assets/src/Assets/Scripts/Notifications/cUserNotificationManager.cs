/*
 * Schedules the game's local notifications when the app is paused and cancels them when it
 * resumes, using lists of schedules and notification groups set up in the inspector. Each schedule
 * turns its delay and time-of-day rules into a number of seconds from now, collects every
 * notification in its chosen groups whose rules pass, and schedules one of them at random through
 * LocalNotificationAgent. A permission status and the time of the last permission request are kept
 * in PlayerPrefs and re-read before they are used. When custom permission requests are enabled,
 * nothing is scheduled until the player has accepted through the popup raised by
 * m_RequestPermissionAction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
namespace ElneRex
{
	public class cUserNotificationManager : MonoBehaviour 
	{
		/// <summary>
		/// PlayerPrefs key holding the Unix time in seconds of the last custom permission request,
		/// or 0 if there has been none.
		/// </summary>
		private const string		m_TimeLastAskedKey 				= "LocalNotificationLastAsked";

		/// <summary>
		/// PlayerPrefs key holding ePermissionStatus stored as an int.
		/// </summary>
		private const string		m_PermissionsKey				= "LocalNotificationPermissions";

		/// <summary>
		/// Stored as an int in PlayerPrefs, so the values -1, 0 and 1 must stay fixed or saved
		/// statuses will read back wrongly.
		/// </summary>
		public enum ePermissionStatus
		{
			NOT_REQUESTED 	= -1,
			DENIED,
			GRANTED
		}

		/// <summary>
		/// Each value is seconds after midnight in half-hour steps, for example _0130 = 3600 + 1800
		/// = 5400, so it can be added straight onto a date's midnight.
		/// </summary>
		public enum eScheduleTimes
		{
			_0000	= 0,
			_0030	= 30*60,
			_0100	= 1*(60*60),
			_0130	= (60*60) + (30*60),
			_0200	= 2*(60*60),
			_0230	= (2*(60*60)) + (30*60),
			_0300	= 3*(60*60),
			_0330	= (3*(60*60)) + (30*60),
			_0400	= 4*(60*60),
			_0430	= (4*(60*60)) + (30*60),
			_0500	= 5*(60*60),
			_0530	= (5*(60*60)) + (30*60),
			_0600	= 6*(60*60),
			_0630	= (6*(60*60)) + (30*60),
			_0700	= 7*(60*60),
			_0730	= (7*(60*60)) + (30*60),
			_0800	= 8*(60*60),
			_0830	= (8*(60*60)) + (30*60),
			_0900	= 9*(60*60),
			_0930	= (9*(60*60)) + (30*60),
			_1000	= 10*(60*60),
			_1030	= (10*(60*60)) + (30*60),
			_1100	= 11*(60*60),
			_1130	= (11*(60*60)) + (30*60),
			_1200	= 12*(60*60),
			_1230	= (12*(60*60)) + (30*60),
			_1300	= 13*(60*60),
			_1330	= (13*(60*60)) + (30*60),
			_1400	= 14*(60*60),
			_1430	= (14*(60*60)) + (30*60),
			_1500	= 15*(60*60),
			_1530	= (15*(60*60)) + (30*60),
			_1600	= 16*(60*60),
			_1630	= (16*(60*60)) + (30*60),
			_1700	= 17*(60*60),
			_1730	= (17*(60*60)) + (30*60),
			_1800	= 18*(60*60),
			_1830	= (18*(60*60)) + (30*60),
			_1900	= 19*(60*60),
			_1930	= (19*(60*60)) + (30*60),
			_2000	= 20*(60*60),
			_2030	= (20*(60*60)) + (30*60),
			_2100	= 21*(60*60),
			_2130	= (21*(60*60)) + (30*60),
			_2200	= 22*(60*60),
			_2230	= (22*(60*60)) + (30*60),
			_2300	= 23*(60*60),
			_2330	= (23*(60*60)) + (30*60),
		}

		/// <summary>
		/// BEFORE and AFTER set the start and end of the allowed time of day, and WITHIN sets a
		/// minimum number of seconds from now, read from the same eScheduleTimes value.
		/// </summary>
		public enum eScheduleRule
		{
			DONT_SHOW_BEFORE,
			DONT_SHOW_AFTER,
			DONT_SHOW_WITHIN
		} 
		[Serializable]
		public class cScheduleRules
		{
			public eScheduleRule m_Rule;	
			public eScheduleTimes m_Time;	
		}
		/// <summary>
		/// One delay from the moment the app pauses, limited by optional time-of-day rules, plus
		/// the groups whose notifications may be sent at that time.
		/// </summary>
		[Serializable]
		public class cLocalNotificationSchedule
		{
			[Tooltip("Only used to make editing easier")]
			public string m_ScheduleName;

			public bool m_SetBadgeNumber;

			[Tooltip("Weeks till this notification is shown")]
			public int m_Weeks = 0;

			[Tooltip("Days till this notification is shown")]
			public int m_Days = 0;

			[Tooltip("Hours till this notification is shown")]
			public int m_Hours = 0;

			[Tooltip("Minutes till this notification is shown")]
			public int m_Minutes = 0;

			[Tooltip("Second till this notification is shown")]
			public int m_Seconds = 0;

			[Tooltip("A list of the Groups you can choose from, these need to be entered exactly as given in the Local Notification section")]
			public List<string> m_ChooseFromGroups = new List<string>();

			[Tooltip("If no rules are set, the notification will be shown exactly after the number of days / weeks / months etc specified")]
			public List<cScheduleRules> m_Rules = new List<cScheduleRules>();

			/// <summary>
			/// Adds each field as seconds, for example 1 week and 2 days gives 604800 + 172800 =
			/// 777600; the total must stay within int range, about 3550 weeks.
			/// </summary>
			private int	TimeToSeconds()
			{
				int outVal = 0;
				outVal += m_Weeks * (60 * 60 * 24 * 7);
				outVal += m_Days * (60 * 60 * 24);
				outVal += m_Hours * (60 * 60);
				outVal += m_Minutes * (60);
				outVal += m_Seconds;
				return outVal;
			}

			/// <summary>
			/// With no rules the raw delay is returned. Otherwise the window is the scheduled day
			/// from midnight to the next midnight, narrowed by the rules; if a rule kind appears
			/// more than once, the last one wins.
			/// </summary>
			public bool GetTimeTillDisplayed(out int scheduleTime)
			{
				int totalRules = m_Rules.Count;
				int scheduledTime = TimeToSeconds ();
				if (totalRules == 0)
				{
					scheduleTime = scheduledTime;
					return true;
				}
					
				int totalScheduleWindowBefore = 0;

				DateTime todayTime = DateTime.Now;
				DateTime scheduledDateTime = todayTime.AddSeconds(scheduledTime);
				DateTime thresholdStartTime = new DateTime(scheduledDateTime.Year, scheduledDateTime.Month, scheduledDateTime.Day);
				DateTime thresholdEndTime = new DateTime(scheduledDateTime.Year, scheduledDateTime.Month, scheduledDateTime.Day);
				thresholdEndTime = thresholdEndTime.AddSeconds((60*60)*24);

				for (int r = 0; r < totalRules; r++)
				{
					switch (m_Rules[r].m_Rule)
					{
						case eScheduleRule.DONT_SHOW_BEFORE:
							thresholdStartTime = new DateTime(scheduledDateTime.Year, scheduledDateTime.Month, scheduledDateTime.Day);
							int startSeconds = (int)m_Rules[r].m_Time; 
							thresholdStartTime = thresholdStartTime.AddSeconds((double)startSeconds);
							break;

						case eScheduleRule.DONT_SHOW_AFTER:
							thresholdEndTime = new DateTime(scheduledDateTime.Year, scheduledDateTime.Month, scheduledDateTime.Day);
							int endSeconds = (int)m_Rules[r].m_Time; 
							thresholdEndTime = thresholdEndTime.AddSeconds((double)endSeconds);
							break;

						case eScheduleRule.DONT_SHOW_WITHIN:
							totalScheduleWindowBefore = (int)m_Rules[r].m_Time;
							break;
					}
				}

				bool sendToTomorrow = false;
				// Set when the delay reaches one whole day or more.
				TimeSpan timeDiff = scheduledDateTime - todayTime;
				if (timeDiff.Days >= 1)
					sendToTomorrow = true;

				// Nudges window edges that land exactly on midnight, so the default end becomes
				// 23:59:59 of the same day and the TimeOfDay comparisons below stay in order.
				if (thresholdStartTime.Hour == 0 && thresholdStartTime.Minute == 0)
					thresholdStartTime = thresholdStartTime.AddSeconds(1);
				if (thresholdEndTime.Hour == 0 && thresholdEndTime.Minute == 0)
					thresholdEndTime = thresholdEndTime.AddSeconds(-1);

				// For a delay of a day or more, a time later than the window's start hour is
				// pulled back to the start, so the next branch picks a random time across the
				// whole window.
				if (sendToTomorrow == true && scheduledDateTime.Hour > thresholdStartTime.Hour)
					scheduledDateTime = thresholdStartTime;

				// if scheduled time is before the start window
				if (scheduledDateTime.TimeOfDay <= thresholdStartTime.TimeOfDay)
				{
					// Now plus the DONT_SHOW_WITHIN seconds; if the window closes before then,
					// nothing is scheduled. Example: now 08:00, delay 0, window 09:00 to 21:00, so
					// the start stays 09:00, the span is 43200 s, and the result is 3600 s plus a
					// random 0 to 43199 s.
					DateTime comparisonTime = todayTime.AddSeconds(totalScheduleWindowBefore);
					if (thresholdEndTime < comparisonTime)
					{
						scheduleTime = 0;
						return false;
					}
						
					if (thresholdStartTime <= comparisonTime)
						thresholdStartTime = comparisonTime;

					TimeSpan diff = thresholdEndTime - thresholdStartTime;
					int diffInSeconds = (int)diff.TotalSeconds;
					int nextTime = UnityEngine.Random.Range(0, diffInSeconds);

					scheduledDateTime = thresholdStartTime.AddSeconds(nextTime);
				}
				// else if the scheduled time is within the start and end window
				else if (scheduledDateTime.TimeOfDay <= thresholdEndTime.TimeOfDay)
				{
					DateTime comparisonTime = todayTime.AddSeconds(totalScheduleWindowBefore);
					if (thresholdEndTime < comparisonTime)
					{
						scheduleTime = 0;
						return false;
					}
						
					if (scheduledDateTime <= comparisonTime)
						scheduledDateTime = comparisonTime;

					TimeSpan diff = thresholdEndTime - scheduledDateTime;
					int diffInSeconds = (int)diff.TotalSeconds;
					int nextTime = UnityEngine.Random.Range(0, diffInSeconds);

					scheduledDateTime = scheduledDateTime.AddSeconds(nextTime);
				}
				else
				{
					scheduleTime = 0;
					return false;
				}

				// Converted back to whole seconds from now, with the fraction dropped.
				TimeSpan scheduleDiff = scheduledDateTime - todayTime;
				scheduleTime = (int)scheduleDiff.TotalSeconds;

				return true;
			}

			/// <summary>
			/// Returns the result of GetTimeTillDisplayed; scheduleTime is 0 when it fails.
			/// </summary>
			public bool IsValid(out int scheduleTime)
			{
				scheduleTime = 0;
				if (GetTimeTillDisplayed(out scheduleTime))
					return true;

				return false;
			}

		}

		public enum eNotificationRule
		{
			REQUIRE_NO_FACEBOOK_LOGIN,
			REQUIRE_FACEBOOK_LOGIN,
			REQUIRE_ANY_SOCIAL_LOGIN,
			REQUIRE_NO_SOCIAL_LOGIN,
			REQUIRE_WEEKLY_TOURNAMENT,
			REQUIRE_NO_FRIENDS_ON_FACEBOOK,
			REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND,
			REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE,
			REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE,
			REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_TOP_OF_LEADEROARD,
			REQUIRE_NOT_TOP_OF_LEADERBOARD
		}
		[Serializable]
		public class cNotificationRule
		{
			public eNotificationRule m_Rules = eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN;

			/// <summary>
			/// Only m_Rules is read. REQUIRE_NO_SOCIAL_LOGIN, REQUIRE_NO_FACEBOOK_LOGIN,
			/// REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE and any value not listed pass; every other
			/// rule fails.
			/// </summary>
			public bool PassRule(string leaderboardName, ref string playerName, ref string friendName)
			{
				switch (m_Rules)
				{
					case eNotificationRule.REQUIRE_NO_SOCIAL_LOGIN:
						if (GetNumberOfConnectedServices() > 0)
							return false;
						return true;

					case eNotificationRule.REQUIRE_ANY_SOCIAL_LOGIN:
						return false;

					case eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN:
						return true;

					case eNotificationRule.REQUIRE_FACEBOOK_LOGIN:
						return false;

					case eNotificationRule.REQUIRE_WEEKLY_TOURNAMENT:
						return false;

					case eNotificationRule.REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD:
						return false;

					case eNotificationRule.REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD:
						return false;

					case eNotificationRule.REQUIRE_TOP_OF_LEADEROARD:
						return false;

					case eNotificationRule.REQUIRE_NOT_TOP_OF_LEADERBOARD:
						return false;

					case eNotificationRule.REQUIRE_NO_FRIENDS_ON_FACEBOOK:
						return false;

					case eNotificationRule.REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND:
						return false;

					case eNotificationRule.REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE:
						return true;

					case eNotificationRule.REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE:
						return false;
				}

				return true;
			}

			/// <summary>
			/// Reports zero connected services, so REQUIRE_NO_SOCIAL_LOGIN passes.
			/// </summary>
			private int GetNumberOfConnectedServices()
			{
				return 0;
			}
		}

		/// <summary>
		/// A named group of alternative texts, with an optional sound, launch image and rules that
		/// all must pass before the group is sent.
		/// </summary>
		[Serializable]
		public class cLocalNotification
		{
			[Tooltip("Name of the group. This needs to be unique")]
			public string m_NotificationGroupName = string.Empty;

			/// <summary>
			/// Each entry is a title and body pair; one is picked at random when there is more than
			/// one.
			/// </summary>
			[Tooltip ("Enter the name of the sound file or leave blank for the default")]
			public List<cLocalNotificationContents> m_TextOptions = new List<cLocalNotificationContents>();

			[Tooltip ("Enter the name of the sound file or leave blank for the default")]
			public string m_SoundName = string.Empty;

			[Tooltip ("Enter the name of the image file or leave blank for the default")]
			public string m_LaunchImage = string.Empty;

			[Tooltip ("Any specific rules")]
			public List<cNotificationRule> m_Rules = new List<cNotificationRule>();

			[Tooltip ("If there are any rules which rely on a leaderboard name, add them in here")]
			public string m_RulesLeaderboardName = "Main";

			[Serializable]
			public class cLocalNotificationContents
			{
				public string m_NotificationTitle = string.Empty;

				[Multiline]
				public string m_NotificationBody = string.Empty;
			}
		
			/// <summary>
			/// True only when there are two or more text options to choose from.
			/// </summary>
			public bool IsMemberOfAGroup()
			{
				if (m_TextOptions.Count > 1)
					return true;
				return false;
			}

			/// <summary>
			/// Fails when there are no text options; otherwise every rule must pass, and the loop
			/// stops at the first one that fails. An empty rule list passes.
			/// </summary>
			public bool IsValid(ref string playerName, ref string friendName)
			{
				if (m_TextOptions.Count > 0)
				{
					int rules = m_Rules.Count;
					bool pass = true;
					for (int r = 0; r < rules; r++)
					{
						if (m_Rules[r].PassRule(m_RulesLeaderboardName, ref playerName, ref friendName) == false)
						{
							pass = false;
							break;
						}
					}

					return pass;
				}

				return false;
			}

			/// <summary>
			/// Reads m_TextOptions[0] first, so the list must not be empty; the caller only gets
			/// here after IsValid, which checks that.
			/// </summary>
			public void GetNotificationText(out string title, out string body, string playerName, string friendName, int scheduledTimeInSeconds)
			{
				cLocalNotificationContents contents = m_TextOptions[0];
				if (IsMemberOfAGroup())
					contents = m_TextOptions[UnityEngine.Random.Range(0, m_TextOptions.Count)];
				title = contents.m_NotificationTitle;
				body = contents.m_NotificationBody;
			}
		}

		// singleton
		private static cUserNotificationManager m_Instance = null;

		[Tooltip("If you want to display a log in the Xcode console, enable this (Development Build only")]
		public bool m_CreateLog;
		[Tooltip("If you want to test the notifications, you can enter a factor to speed up time here (i.e. 60 will make 1 minute, 1 second). Note that iOS may not show notifications that occur within the first few seconds. This is only available in Development Builds")]
		public int m_TestSpeedUpDisplayFactor;
		[Tooltip("If you want to use I2 translation, tick this. It'll be automatically turned off if I2 isn't defined in the player Scripting Define Symbols")]
		public bool m_UseI2Transalation = true;

		[Tooltip("If you want everything to just spit out 10 seconds apart from the time you close, tick this box")]
		public bool m_DebugScheduleAll = false;

		[Tooltip("It is strongly recommended that you do cancel all the local notifications when starting the game. New notifications will be made when exiting the game.")]
		public bool m_CancelAllScheduledNotificationsOnGameStart = true;

		[Tooltip("If this is ticked, no notifications will be shown until the player has confirmed they want to receive notifications. Note that this is only if we want custom permission requests. If this this false then the iOS request will show on startup.")]
		public bool m_RequestPermissionsBeforeShowing = true;

		/// <summary>
		/// Each schedule is evaluated separately on pause, so each can schedule at most one
		/// notification.
		/// </summary>
		public List<cLocalNotificationSchedule> m_LocalNotificationSchedule = new List<cLocalNotificationSchedule>();
		public List<cLocalNotification> m_LocalNotifications = new List<cLocalNotification>();

		/// <summary>
		/// Cached copy of the PlayerPrefs value; RefreshPermissionStatus reloads it before every
		/// decision that depends on it.
		/// </summary>
		private ePermissionStatus m_PermissionsGranted = ePermissionStatus.NOT_REQUESTED;

		/// <summary>
		/// Taken from the same GameObject, and only by the first instance.
		/// </summary>
		private cLocalNotificationManagerRules m_Rules = null;

		private int m_TimeLastAsked = 0;

		/// <summary>
		/// Only the first instance becomes the singleton and sets up the rules component, but every
		/// instance runs the cancel step.
		/// </summary>
		void Awake ()
		{
			if (m_Instance == null) {
				m_Instance = this;

				m_Rules = gameObject.GetComponent<cLocalNotificationManagerRules>();
				if (m_Rules != null)
					m_Rules.SetupRules();
			}

			CancelAllNotifications();
		}

		/// <summary>
		/// Invoked to show the custom permission request; it must be assigned before
		/// ShowLocalNotificationRequestPopup reaches the Invoke call.
		/// </summary>
		public UnityEvent m_RequestPermissionAction = null;

		// Use this for initialization
		void Start () 
		{
			// Seeds the stored last-asked time with 0 on first run so later reads always find the
			// key.
			if (PlayerPrefs.HasKey(m_TimeLastAskedKey))
				m_TimeLastAsked = PlayerPrefs.GetInt(m_TimeLastAskedKey);
			else
			{
				m_TimeLastAsked = 0;
				PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
			}
				
			// only done at start
			if (m_RequestPermissionsBeforeShowing == false)
			{
				// this will request the system level
				RegisterForUserNotification(false);
			}

			// Loads the saved permission status for the custom request flow.
			if (m_RequestPermissionsBeforeShowing == true)
			{
				RefreshPermissionStatus();
			}
		}

		/// <summary>
		/// Resuming clears pending notifications. Pausing rebuilds them: for each schedule with a
		/// valid time, candidates come from its groups, and one is picked at random. Example: two
		/// valid notifications plus "[Nothing]" give each a 1 in 3 chance, with a 1 in 3 chance of
		/// sending nothing.
		/// </summary>
		void OnApplicationPause(bool paused)
		{
			// if the app has resumed
			if (paused == false)
				CancelAllNotifications();
			
			// else, the app has paused again so schedule notifications again
			else
			{
				// check if the player has permissions
				if (CanScheduleNotifications() == false)
					return;

				int scheduleGroups = m_LocalNotificationSchedule.Count;
				for (int s = 0; s < scheduleGroups; s++)
				{ 
					int scheduleTime = 0;
					if (m_LocalNotificationSchedule[s].IsValid(out scheduleTime) == true)
					{
						int totalNotifications = m_LocalNotifications.Count;
						List<LocalNotification> allValidNotifications = new List<LocalNotification>();
						for (int i = 0; i < totalNotifications; i++)
						{
							if (m_LocalNotificationSchedule[s].m_ChooseFromGroups.Contains(m_LocalNotifications[i].m_NotificationGroupName) == false)
								continue;

							LocalNotification notification = new LocalNotification();
							string title = string.Empty;
							string body = string.Empty;
							string playerName = string.Empty;
							string friendName = string.Empty;
							bool setBadgeNumber = m_LocalNotificationSchedule[s].m_SetBadgeNumber;

							if (m_LocalNotifications[i].IsValid(ref playerName, ref friendName))
							{
								// In translation mode the body text is used as a term key and the
								// title is used as it is; a missing term drops only this
								// candidate.
								if (m_UseI2Transalation == true)
								{
									string notificationRef = string.Empty;
					
									// gets the body text
									m_LocalNotifications[i].GetNotificationText (out title, out notificationRef, playerName, friendName, scheduleTime);

									if (I2.Loc.LocalizationManager.TryGetTermTranslation(notificationRef, out body) == false)
									{
										Debug.LogError("Could not find localisation key: " + notificationRef);
										continue;
									}
								}
								else
									m_LocalNotifications[i].GetNotificationText (out title, out body, playerName, friendName, scheduleTime);


								notification.alertAction = title;
								notification.alertBody = body;

								if (setBadgeNumber)
									notification.applicationIconBadgeNumber = 1;
								// The fire date is local time plus the seconds from
								// GetTimeTillDisplayed for this schedule.
								DateTime now = DateTime.Now.ToLocalTime();
								notification.fireDate = now.AddSeconds (scheduleTime);
								if (m_LocalNotifications[i].m_LaunchImage.Length > 0)
									notification.alertLaunchImage = m_LocalNotifications[i].m_LaunchImage;
								if (m_LocalNotifications[i].m_SoundName.Length > 0)
									notification.soundName = m_LocalNotifications[i].m_SoundName;

								allValidNotifications.Add(notification);
							}
						}

						// The placeholder takes part in the random draw like any other candidate,
						// but it is never scheduled.
						if (m_LocalNotificationSchedule[s].m_ChooseFromGroups.Contains("[Nothing]") == true)
						{
							LocalNotification notification = new LocalNotification();
							notification.alertAction = "[Nothing]";
							notification.alertBody = "[Nothing]";
							allValidNotifications.Add(notification);
						}

						int allValidCount = allValidNotifications.Count;
						if (allValidCount > 0)
						{
							LocalNotification finalized = allValidNotifications[0];
							if (allValidCount > 1)
							{
								int rand = UnityEngine.Random.Range(0, allValidCount);
								finalized = allValidNotifications[rand];
							}

							if (String.Compare(finalized.alertAction, "[Nothing]") != 0)
								LocalNotificationAgent.Schedule(finalized);
						}
					}
				}
					
			}
		}

		/// <summary>
		/// Returns null when there is no singleton yet or no rules component was found.
		/// </summary>
		public cLocalNotificationManagerRules GetLocalNotificationRules()
		{
			
			if (m_Instance != null) {
				if (m_Rules != null) {
					return m_Rules;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Forwarded only when RalsaTro.GetInstance() returns an instance; otherwise the call has
		/// no effect.
		/// </summary>
		public void RegisterForUserNotification(bool bRespondToNoPermissions = true)
		{
			if (RalsaTro.GetInstance () != null)
				RalsaTro.GetInstance ().RegisterUserNotificationService (bRespondToNoPermissions);
		}

		/// <summary>
		/// GRANTED returns false because there is nothing to ask. A first request and a repeat
		/// request after a denial are judged by different rule methods. m_Rules must not be null
		/// here.
		/// </summary>
		private bool CheckRules()
		{
			switch (m_PermissionsGranted)
			{
				case ePermissionStatus.GRANTED:
					return false;

				case ePermissionStatus.NOT_REQUESTED:
					return m_Rules.PassRulesForFirstRequest();

				case ePermissionStatus.DENIED:
					return m_Rules.PassRulesForReRequest();
			}

			return false;
		}

		/// <summary>
		/// Returns true only after the request event has been invoked and the request time saved,
		/// so the re-request rules can measure the time since it was last shown.
		/// </summary>
		public bool ShowLocalNotificationRequestPopup()
		{
			if (m_Instance != null && m_Rules != null)
			{
				RefreshPermissionStatus();

				if (m_RequestPermissionsBeforeShowing == true
					&& m_PermissionsGranted != ePermissionStatus.GRANTED
					&& CheckRules() == true)
				{
					m_RequestPermissionAction.Invoke();
					UpdateTimeAsked();
					return true;
				}
			}

			return false;
		}

		public int GetTimeLastAsked()
		{
			return m_TimeLastAsked;
		}

		/// <summary>
		/// Seconds between now and the last request in Unix time; if the player was never asked,
		/// the stored 0 makes this the whole current Unix time.
		/// </summary>
		public int GetTimeSinceLastAsked()
		{
			DateTime unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			int nowUnixTimestamp = (int)((DateTime.UtcNow - unixStartTime).TotalSeconds);
			return nowUnixTimestamp - m_TimeLastAsked;
		}

		/// <summary>
		/// Saves the request time to PlayerPrefs immediately, so it is kept across sessions.
		/// </summary>
		private void UpdateTimeAsked()
		{
			DateTime unixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			int nowUnixTimestamp = (int)((DateTime.UtcNow - unixStartTime).TotalSeconds);
			m_TimeLastAsked = nowUnixTimestamp;

			PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
		}


		/// <summary>
		/// Controlled by the flag, which also governs the cancel step on resume in
		/// OnApplicationPause.
		/// </summary>
		private void CancelAllNotifications()
		{
			// canceles all the scheduled notifications
			if (m_CancelAllScheduledNotificationsOnGameStart)
				LocalNotificationAgent.CancelAll();
		}

		/// <summary>
		/// Registers with the system only when the status changes to GRANTED, so repeated accept
		/// calls do not register again. The new status is saved afterwards.
		/// </summary>
		public void SetPermissionGranted()
		{
			if (m_PermissionsGranted != ePermissionStatus.GRANTED)
			{
				RegisterForUserNotification();
			}

			m_PermissionsGranted = ePermissionStatus.GRANTED;

			PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
					
		}

		public void SetPermissionDenied()
		{
			m_PermissionsGranted = ePermissionStatus.DENIED;
			PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
		}

		public bool ArePermissionsGranted()
		{
			return (m_PermissionsGranted == ePermissionStatus.GRANTED) ? true : false;
		}

		public bool ArePermissionsDenied()
		{
			return (m_PermissionsGranted == ePermissionStatus.DENIED) ? true : false;
		}


		/// <summary>
		/// PlayerPrefs holds the authoritative value; a missing key is written as NOT_REQUESTED
		/// (-1).
		/// </summary>
		public void RefreshPermissionStatus()
		{
			if (PlayerPrefs.HasKey(m_PermissionsKey))
				m_PermissionsGranted = (ePermissionStatus)PlayerPrefs.GetInt(m_PermissionsKey);
			else
			{
				m_PermissionsGranted = ePermissionStatus.NOT_REQUESTED;
				PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
			}
		}

		public void AddNewLocalNotification(cLocalNotification notification)
		{
		}

		public void AddNewLocalNotification(string title, string body, int timeFromNow, string imageName = "", string soundName = "")
		{
		}

		/// <summary>
		/// Reloads the status first. Without the custom request flow scheduling is always allowed;
		/// with it, only once the player has granted permission.
		/// </summary>
		public bool CanScheduleNotifications()
		{
			RefreshPermissionStatus();

			if (m_RequestPermissionsBeforeShowing == false)
				return true;

			if (m_RequestPermissionsBeforeShowing == true
				&& m_PermissionsGranted == ePermissionStatus.GRANTED)
				return true;
			
			return false;
		}

		/// <summary>
		/// Null until the first instance's Awake has run.
		/// </summary>
		public static cUserNotificationManager GetInstance() 
		{
			return m_Instance;
		}

		/// <summary>
		/// In translation mode both the title and the message are term keys, and a missing term for
		/// either cancels the whole call. No badge, sound or image is set.
		/// </summary>
		public void ScheduleNotification(string title, string message, int timeTillShown)
		{
			if (CanScheduleNotifications() == false)
				return;

			if (m_UseI2Transalation == true)
			{
				string titleKey = title;
				if (I2.Loc.LocalizationManager.TryGetTermTranslation(titleKey, out title) == false)
				{
					Debug.LogError("Could not find localisation key: " + titleKey);
					return;
				}

				string messageKey = message;
				if (I2.Loc.LocalizationManager.TryGetTermTranslation(messageKey, out message) == false)
				{
					Debug.LogError("Could not find localisation key: " + messageKey);
					return;
				}
			}
			
			LocalNotification notification = new LocalNotification();
			notification.alertAction = title;
			notification.alertBody = message;
			DateTime now = DateTime.Now.ToLocalTime();
			notification.fireDate = now.AddSeconds (timeTillShown);

			LocalNotificationAgent.Schedule (notification);
		}

		/// <summary>
		/// Handlers for the player's answer to the custom request; they only store the status.
		/// </summary>
		public void PlayerResponse_AllowNotifications()
		{
			SetPermissionGranted();
		}

		public void PlayerResponse_DenyNotifications()
		{
			SetPermissionDenied();
		}
	}
}
