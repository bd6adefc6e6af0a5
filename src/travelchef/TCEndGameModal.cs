/*
 * End-of-level results modal. OpenModal sets up the stars, panels and chef animation for the
 * earned star count and then opens the GenericModal; a count of zero counts as failure.
 * RefreshBubbles sets the new-animal and supply-box counters and chooses the help and promo
 * panels. It runs again each time the bestiary or supply-box modal closes and this one becomes
 * visible. The menu, replay and next-level actions first show an interstitial ad on every fourth
 * level, passing the same continuation for both callback arguments.
 */
using UnityEngine;
using DG.Tweening;
using com.lantavik.ui;
using UnityEngine.Events;
using UnityEngine.UI;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
    public class TCEndGameModal : MonoBehaviour
    {
        [Header("------ REFERENCES ----------")]
        public Image[] starsColor;
        public Image[] starsEmpty;
        public Text[] starsTexts;

        public GameObject panelSuccess;
        public GameObject panelFail;
        public GameObject panelPromo;
        public GameObject pleaseWaitPanel;
        public Button buttonNextLevel;
        public Animator chefAnimator;

        [Header("------ BUBBLE ----------")]
        public GameObject bestiaryBubble;
        public Text bestiaryBubbleText;

        public GameObject helpObject;

        public GameObject useHelpObject;
        public GameObject getHelpObject;
        public Text helpBubbleText;

        [Header("DO NOT SET ----------------------")]
        public TravelChefGameManager gameManager;
        public GamePlayManager gamePlayManager;
        private GenericModal modal;
        /// <summary>
        /// Star count from the last Initialize; OnStarShow compares each star number against it.
        /// </summary>
        private int totalStars;

        [Header("------ Settings ----------")]
        public string audioStarUnlock = "star_unlock";
        public string audioLevelWin = "level_win";
        public string audioLevelLoose = "level_loose";
        public float audioLevelDelay = 0.25f;





        private void OnEnable()
        {
            modal = gameObject.GetComponent<GenericModal>();
        }

        /// <summary>
        /// Start leaves only the fail panel active; Initialize later chooses between the success
        /// and fail panels from the star count.
        /// </summary>
        void Start()
        {
            modal.ResetModal();
            gameManager = TravelChefGameManager.instance;

            panelPromo.SetActive(false);
            panelSuccess.SetActive(false);
            panelFail.SetActive(true);
        }

        private void SwitchStarsColor(bool on)
        {
            foreach (var star in starsColor)
            {
                star.gameObject.SetActive(on);
            }
        }

        private void SwitchStarsEmpty(bool on)
        {
            foreach (var star in starsEmpty)
            {
                star.gameObject.SetActive(on);
            }
        }

        /// <summary>
        /// Resets every star to empty, then lights the first totalStars coloured stars; for
        /// example, totalStars 2 lights starsColor[0] and starsColor[1].
        /// </summary>
        private void Initialize(int totalStars)
        {
            bool success = totalStars > 0;
            this.totalStars = totalStars;
            SwitchStarsEmpty(true);
            SwitchStarsColor(false);
            for (int i = 0; i < starsTexts.Length; i++)
            {
                starsTexts[i].gameObject.SetActive(false);
            }

            // Only the text matching the count is shown, so 2 stars shows starsTexts[1]; zero
            // stars, or a count above the array length, shows none.
            if (starsTexts.Length >= totalStars && totalStars > 0)
            {
                starsTexts[totalStars - 1].gameObject.SetActive(true);
            }

            if (success)
            {
                for (int i = 0; i < totalStars; i++)
                {
                    starsColor[i].gameObject.SetActive(true);
                }
                // The chef animation state is named by the star count, such as "2", and starts
                // once the modal finishes opening.
                modal.onOpenComplete.AddListener(() =>
                {
                    chefAnimator.Play(totalStars.ToString());
                });
            }
            else
            {
                modal.onOpenComplete.AddListener(() =>
                {
                    chefAnimator.Play("fail");
                });
            }

            panelSuccess.SetActive(success);
            panelFail.SetActive(!success);

            // Returns the chef to its idle state as soon as the modal begins closing.
            modal.onCloseStart.AddListener(() =>
            {
                chefAnimator.Play("idle");
            });

            RefreshBubbles();
        }

        private void RefreshBubbles()
        {

            if (bestiaryBubble != null)
            {
                int newAnimals = gameManager.GetPlayerPrefs().playerNewAnimals;

                if (bestiaryBubbleText != null)
                {
                    bestiaryBubbleText.text = newAnimals.ToString();
                }

                if (newAnimals > 0)
                {
                    bestiaryBubble.SetActive(true);
                }
                else
                {
                    bestiaryBubble.SetActive(false);
                }
            }

            int totalBoxes = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes;

            if (helpBubbleText != null)
            {
                helpBubbleText.text = totalBoxes.ToString();
            }

            // Help is hidden while the tutorial is shown. Otherwise the use-help choice appears
            // when at least one supply box is owned, and the get-help choice appears when none
            // are.
            if (!gamePlayManager.tutorialObject.showTutorial)
            {
                helpObject.SetActive(true);
                if (totalBoxes > 0)
                {
                    useHelpObject.SetActive(true);
                    getHelpObject.SetActive(false);
                }
                else
                {
                    useHelpObject.SetActive(false);
                    getHelpObject.SetActive(true);
                }
            }
            else
            {
                helpObject.SetActive(false);
            }

            // The promo panel is hidden on success, or on failure when help is not shown; when
            // help is shown on failure, the promo keeps whatever state it already had.
            if (panelSuccess.activeSelf || ( panelFail.activeSelf && !helpObject.activeSelf ) )
            {
                panelPromo.SetActive(false);
            }
        }

        public void SetButtonNextLevel(UnityAction callback)
        {
            UnityAction ac = () =>
            {
                // levelNumber % 4 == 0 shows an interstitial on levels 4, 8, 12 and so on; the
                // same callback is given as both callback arguments.
                if (gamePlayManager.levelConfig.levelNumber % 4 == 0)
                {
                    gameManager.adsManager.ShowInterstitialAd(false, callback, callback);
                }
                else
                {
                    callback?.Invoke();
                }
            };

            // Clearing the existing listeners first keeps a single handler on the button when this
            // is called again.
            buttonNextLevel.onClick.RemoveAllListeners();
            buttonNextLevel.onClick.AddListener(ac);
        }

        public void OpenModal(int totalStars)
        {
            Initialize(totalStars);
            if (modal != null)
            {
                modal.DoModalOpen();
            }
            else
            {
                modal = gameObject.GetComponent<GenericModal>();
                modal.DoModalOpen();
            }
        }

        public void OnMenuClick()
        {
            if (gamePlayManager.levelConfig.levelNumber % 4 == 0)
            {
                gameManager.adsManager.ShowInterstitialAd(false, GoToMenu, GoToMenu);
            }
            else
            {
                GoToMenu();
            }
        }

        public void OnReplayClick()
        {
            if (gamePlayManager.levelConfig.levelNumber % 4 == 0)
            {
                gameManager.adsManager.ShowInterstitialAd(false, ReloadScene, ReloadScene);
            }
            else
            {
                ReloadScene();
            }
        }

        private void GoToMenu()
        {
            pleaseWaitPanel.SetActive(true);
            gamePlayManager.GoBackToMenu();
        }

        private void ReloadScene()
        {
            pleaseWaitPanel.SetActive(true);
            gameManager.loaderManager.ReloadSceneAsync();
        }

        public void OnBestiaryClick()
        {
            // This modal is hidden, not closed, while the bestiary is open, and is shown again
            // with refreshed counters when the bestiary closes.
            modal.MakeInvisible();
            gameManager.modalsManagerHandler.OpenModal("bestiary", () =>
            {
                modal.MakeVisible();
                RefreshBubbles();
            });
        }

        public void OnHelpClick()
        {
            // Sets the game manager's useHelpRequested flag first, then reloads with ReloadScene
            // rather than the ReloadSceneAsync that replay uses.
            gameManager.useHelpRequested = true;
            gameManager.loaderManager.ReloadScene();
        }

        public void OnGetHelpClick()
        {
            // Uses the same hide-then-restore pattern as the bestiary, this time around the
            // supply-box modal.
            modal.MakeInvisible();
            gameManager.modalGetSupplyBox.ModalOpen(null, (success) =>
            {
                modal.MakeVisible();
                RefreshBubbles();
            });
        }

        public void OnMobilePromoClick()
        {
            CUtils.OpenUrl(gameManager.config.urlStores);
        }

        /// <summary>
        /// Called per star by an animation event; the sound plays only for stars earned, e.g.
        /// with 2 stars, stars 1 and 2 play and 3 stays silent.
        /// </summary>
        public void OnStarShow(int starNumber)
        {
            if (starNumber <= totalStars)
            {
                TravelChefGameManager.instance.audioManager.PlaySound(audioStarUnlock, false);
            }
        }

        public void Close()
        {
            if (modal != null)
            {
                modal.DoModalCloseForced();
            }
        }
    }
}
