using UnityEngine;
namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// GameManager plugin for OneSignal push notifications management.
    /// </summary>
    public class OneSignalManager : GameManagerModule
    {
        // OneSignal app ID, set in inspector
        public string appID = string.Empty;

        // Use this for initialization
        private void Awake()
        {

        }

        public override void GMStart()
        {

        }
    }
}
