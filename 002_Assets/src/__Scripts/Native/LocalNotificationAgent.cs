/*
 * Schedules and cancels Android local notifications by calling AlarmManager and
 * NotificationManager through JNI. Schedule gives each notification the next id from a static
 * counter and writes it into the intent's data URI, so every alarm's PendingIntent is distinct
 * even though all share request code 0. CancelAll rebuilds the same intent for every possible id
 * and cancels any broadcast that still exists. It then clears the shown notifications and resets
 * the counter. Schedule therefore throws once 256 notifications have been scheduled since the last
 * CancelAll.
 */
using UnityEngine;
using System;

namespace ElneRex
{
    public sealed class LocalNotificationAgent
    {
        /// <summary>
        /// These are PendingIntent flag bits, combined in getBroadcast.
        /// </summary>
        private static readonly int FLAG_CANCEL_CURRENT = 0x10000000;
        private static readonly int FLAG_NO_CREATE = 0x20000000;
        private static readonly int FLAG_ONE_SHOT = 0x40000000;
        /// <summary>
        /// Caps the ids Schedule may hand out and bounds the cancel loop in CancelAll.
        /// </summary>
        private static readonly int maxNotifications = 256;
        /// <summary>
        /// Schedule advances this counter and CancelAll resets it.
        /// </summary>
        private static int nextNotificationId = 0;
        private static readonly AndroidJavaClass systemClass = new AndroidJavaClass("java.lang.System");
        private static readonly AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
        private static readonly AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        private static readonly AndroidJavaClass receiverClass = RalsaTro_AndroidJava.NewAndroidJavaClass("com.elnerex.notifications.Receiver");
        /// <summary>
        /// The extra keys are read from the Java receiver, so both sides use the same names.
        /// </summary>
        private static string ID_EXTRA = receiverClass.GetStatic<string>("ID_EXTRA");
        private static string TITLE_EXTRA = receiverClass.GetStatic<string>("TITLE_EXTRA");
        private static string TEXT_EXTRA = receiverClass.GetStatic<string>("TEXT_EXTRA");

        public static void CancelAll()
        {
            AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
            AndroidJavaObject alarmManager, notificationManager;
            getServices(activity, out alarmManager, out notificationManager);
            if (alarmManager != null) {
                AndroidJavaObject baseModelIntent = makeModelIntent(activity);
                // Walks ids 0 to 255, because no list of scheduled ids is kept.
                for (int i = 0; i < maxNotifications; ++i) {
                    setIntentUri(baseModelIntent, i);
                    // Cancelling uses FLAG_NO_CREATE, so an id that was never scheduled yields
                    // null and is skipped.
                    AndroidJavaObject broadcast = getBroadcast(activity, baseModelIntent, true);
                    if (broadcast != null) {
                        alarmManager.Call("cancel", broadcast);
                    }
                }
            }
            if (notificationManager != null) {
                notificationManager.Call("cancelAll");
            }
            nextNotificationId = 0;
        }

        public static void Schedule(LocalNotification notification) {
            AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
            AndroidJavaObject alarmManager, notificationManager;
            getServices(activity, out alarmManager, out notificationManager);
            // The limit is checked before the services, so a full counter throws even if the
            // services are missing.
            if (nextNotificationId == maxNotifications) {
                throw new Exception("More local notifications set up than anticipated");
            }
            // The counter advances only if both services exist, so a failed schedule does not use
            // up an id.
            if (alarmManager != null && notificationManager != null) {
                AndroidJavaObject modelIntent = makeModelIntent(activity);
                setIntentUri(modelIntent, nextNotificationId);
                modelIntent.Call<AndroidJavaObject>("putExtra", ID_EXTRA, nextNotificationId);
                modelIntent.Call<AndroidJavaObject>("putExtra", TITLE_EXTRA, Application.productName);
                modelIntent.Call<AndroidJavaObject>("putExtra", TEXT_EXTRA, notification.alertBody);
                long fireDate = convertFireDate(notification.fireDate);
                AndroidJavaObject broadcast = getBroadcast(activity, modelIntent, false);
                // RTC_WAKEUP expects wall-clock epoch milliseconds, which is why convertFireDate
                // returns Java's time base.
                alarmManager.Call("set", 1 /* AlarmManager.RTC_WAKEUP */, fireDate, broadcast);
                nextNotificationId++;
            }
        }

        private static void getServices(AndroidJavaObject context, 
                                      out AndroidJavaObject alarmManager, 
                                      out AndroidJavaObject notificationManager) {
            alarmManager = context.Call<AndroidJavaObject>("getSystemService", "alarm");
            notificationManager = context.Call<AndroidJavaObject>("getSystemService", "notification");
        }

        private static AndroidJavaObject makeModelIntent(AndroidJavaObject context) {
            return new AndroidJavaObject("android.content.Intent", context, receiverClass);
        }

        private static void setIntentUri(AndroidJavaObject intent, int notificationId) {
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromParts", "notify", 
                                                                           notificationId.ToString(), null);
            intent.Call<AndroidJavaObject>("setData", uri);
        }

        private static AndroidJavaObject getBroadcast(AndroidJavaObject context, AndroidJavaObject intent, bool cancelling) {
            // Scheduling gives ONE_SHOT|CANCEL_CURRENT (0x50000000), which replaces any pending
            // intent with the same id; cancelling gives ONE_SHOT|NO_CREATE (0x60000000).
            int flags = FLAG_ONE_SHOT | (cancelling ? FLAG_NO_CREATE : FLAG_CANCEL_CURRENT);
            AndroidJavaObject broadcast = null;
            try {
                broadcast = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", context, 0, intent, flags);
            } catch (Exception e) {
                // Java exceptions are rethrown; any other exception is swallowed and null is
                // returned.
                if (e is AndroidJavaException) {
                    throw; // This is what Unity does with JNI errors on rethrow
                }
                // Otherwise, the app manifest is probably misconfigured
            }
            return broadcast;
        }

        /// <summary>
        /// Measures the offset from local now and adds it to Java's clock; a fireDate 90 s ahead
        /// gives currentTimeMillis + 90000.
        /// </summary>
        private static long convertFireDate(DateTime fireDate) {
            TimeSpan dateDifference = fireDate - DateTime.Now.ToLocalTime();
            long currentTime = systemClass.CallStatic<long>("currentTimeMillis");
            long dateDifferenceMillis = (long)dateDifference.TotalMilliseconds;
            return currentTime + dateDifferenceMillis;
        }
    }
}
