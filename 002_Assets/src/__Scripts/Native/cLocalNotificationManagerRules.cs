using UnityEngine;

namespace ElneRex {
    // Derive from this to implement the game's local notification rules

    public abstract class cLocalNotificationManagerRules : MonoBehaviour
    {
        public abstract void SetupRules();	// Called once in cLocalNotificationManager::Awake() to generate notifications

        public abstract bool PassRulesForFirstRequest();    // Called in cLocalNotificationManager::Start(), return false to block the first request (rank 2 rate us)
        public abstract bool PassRulesForReRequest();       // Called in cLocalNotificationManager::PushNotificationPermissions_Granted(), return false to block the re-request (rank 3 rate us)
    }
}
