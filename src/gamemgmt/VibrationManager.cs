/*
 * Turns device vibration on or off and triggers it, keeping the choice in the vibrationSetting of
 * GamePlayerPrefs. Initialize points gameManager at GameManager.instance, and SetVibration and
 * Vibrate read and write the setting through that reference.
 */
using UnityEngine;
namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// GameManager plugin for device vibration.
    /// </summary>
    public class VibrationManager : GameManagerModule
    {
        public bool debug = false;

        // Use this for initialization
        private void Awake()
        {
            
        }

        public void Initialize()
        {
            // Set manager
            gameManager = GameManager.instance;

            Log("Initialize vibration " + (gameManager.gamePlayerPrefs.vibrationSetting ? "enabled" : "disabled"));
        }

        public void Log(string msg)
        {
            if (debug)
                MonoBehaviour.print("VibrationManager: " + msg + " t" + Time.time);
        }
        
        public void LogWarning(string msg)
        {
            Debug.LogWarning("VibrationManager: " + msg + " t" + Time.time);
        }

        public void SetVibration(bool vibrationOn)
        {
            // Skips both the write and the log when the value is unchanged.
            if (vibrationOn == gameManager.gamePlayerPrefs.vibrationSetting)
                return;
                
            Log("SetVibrationEnabled(" + (vibrationOn ? "true" : "false") + ")");
            gameManager.gamePlayerPrefs.vibrationSetting = vibrationOn;
        }

        public void Vibrate()
        {
            // Logs even when vibration is off; only the Handheld.Vibrate call depends on the
            // setting.
            Log("Vibrate");

            if (gameManager.gamePlayerPrefs.vibrationSetting)
                Handheld.Vibrate();
        }
    }
}
