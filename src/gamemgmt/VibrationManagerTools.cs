/*
 * Gives any GameObject a Vibrate method that forwards to the vibration manager of the GameManager
 * singleton.
 */
using UnityEngine;
namespace com.lantavik.gamemgmt
{
    public class VibrationManagerTools : MonoBehaviour
    {
        public GameManager gameManager
        {
            get
            {
                return GameManager.instance;
            }
        }

        public void Vibrate()
        {
            gameManager.vibrationManager.Vibrate();
        }
    }
}
