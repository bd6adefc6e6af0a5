/*
 * On entering the world scene, waits two seconds after Start and then opens the rate-me modal if
 * the game manager allows it. Awake caches the manager, so it is set before the delayed call runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    public class TCWorldScene : MonoBehaviour {

        [Header("DO NOT SET ----------------------")]
        private TravelChefGameManager gameManager;

        void Awake()
        {
            gameManager = TravelChefGameManager.instance;
        }

        void Start()
        {
            // Invoke finds the method by its name string and uses scaled time.
            Invoke("DisplayRateMeModal", 2);
        }

        private void DisplayRateMeModal()
        {
            if (gameManager.ShouldDisplayRateMe())
            {
                gameManager.modalRate.OpenModal();
            }
        }
    }
}
