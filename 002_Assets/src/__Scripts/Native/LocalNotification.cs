/*
 * Holds the data for one local notification; the Android agent reads only alertBody and fireDate.
 */
using System;
using UnityEngine;

namespace ElneRex
{
    public class LocalNotification
    {
        public string alertAction;
        public string alertBody;
        public string alertLaunchImage;
        public int applicationIconBadgeNumber;
        public DateTime fireDate;
        public string soundName;
    }
}
