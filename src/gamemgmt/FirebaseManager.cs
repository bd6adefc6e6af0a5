using UnityEngine;

namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// GameManager module for Firebase. Analytics events are sent straight through
    /// FirebaseAnalytics by the scripts that log them, so this module only takes part in the boot.
    /// </summary>
    public class FirebaseManager : GameManagerModule
    {
        [HideInInspector]
        protected string moduleName = "FirebaseManager";

        public override void GMStart()
        {
            DebugLog("Firebase module started");
        }
    }
}
