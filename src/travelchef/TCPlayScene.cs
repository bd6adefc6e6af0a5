/*
 * Start screen actions: play opens the TC5World scene, each store button opens its store URL from
 * the game config, and BackToIntro returns the player to the TC3Intro scene.
 */
using UnityEngine;
using DG.Tweening;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Start screen; both store buttons start hidden, and the fields under DO NOT SET are not used.
    /// </summary>
    public class TCPlayScene : MonoBehaviour
    {

        [Header("REFERENCES ----------------------")]
        public GameObject buttonGooglePlay;
        public GameObject buttonAppStore;

        [Header("DO NOT SET ----------------------")]
        private int currentIntroSceneIdx;
        private TravelChefGameManager gameManager;
        private Animator animatorParent;
        private Animator currentAnimator;

        void Awake()
        {
            gameManager = TravelChefGameManager.instance;
        }

        private void Start()
        {
            buttonAppStore.SetActive(false);
            buttonGooglePlay.SetActive(false);
        }

        public void OnPlayClick()
        {
            OpenWorldsScene();
        }

        private void OpenWorldsScene()
        {
            gameManager.loaderManager.OpenScene("TC5World");
        }

        public void OnAppStoreClick()
        {
            CUtils.OpenUrl(gameManager.config.urlAppStore);
        }

        public void OnGooglePlayClick()
        {
            CUtils.OpenUrl(gameManager.config.urlGooglePlay);
        }

        public void BackToIntro()
        {
            // TCIntro skips straight to the play scene when introViewed is set, so the flag is
            // cleared first to let the intro play again.
            gameManager.GetPlayerPrefs().introViewed = false;
            gameManager.loaderManager.OpenScene("TC3Intro");
        }
    }
}
