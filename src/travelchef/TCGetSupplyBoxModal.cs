/*
 * Supply-box modal with a rewarded-video button. Start launches two polling coroutines. One shows
 * the player's supply-box count and the on or off bulb every half second of real time. The other
 * requests a rewarded video and sets the animator's watchVideoEnabled from its availability.
 * Pressing the video button shows the rewarded ad; once it is viewed, the button animation stops
 * and the viewed-video modal opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.lantavik.tools;
using com.lantavik.ui;
using UnityEngine.UI;
using UnityEngine.Events;
using com.lantavik.gamemgmt;
using DG.Tweening;

namespace com.lantavik.travelchef
{
    public class TCGetSupplyBoxModal : MonoBehaviour
    {
        [Header("REFERENCES-------------")]
        public Button videoButton;
        public Text bubbleNotification;
        public Image bulbImageON;
        public Image bulbImageOFF;

        private bool showButtonAnimation = true;
        private bool getSupplyBoxAvailable;
        private bool isAdAvailable;
        protected TravelChefGameManager gameManager;
        protected AdsManager adsManager;
        private GenericModal modal; 
        Animator animator;


        protected void Start()
        {
            animator = GetComponent<Animator>();
            gameManager = TravelChefGameManager.instance;
            adsManager = gameManager.adsManager;
            UpdateSuplyBoxes();
            UpdateVideoButtonAvailable();
            videoButton.onClick.AddListener(VideoButtonOnClick);

            modal = gameObject.GetComponent<GenericModal>();
            modal.linkedGenericModals.Add(gameManager.modalViewedVideo.modal);
            modal.ResetModal();
            // Restarts the availability poll on each opening, so the button state is checked at
            // once instead of after the pending wait.
            modal.onOpenStart.AddListener(()=>
            {
                UpdateVideoButtonAvailable();
            });
        }

        public void Initialize()
        {
            if (!adsManager.IsRewardedVideoAvailable())
            {
                isAdAvailable = false;
            }
            else
            {
                isAdAvailable = true;
            }

            adsManager.LoadRewardedVideoAd();

            showButtonAnimation = true;
            SetVideoButtonAnimation(showButtonAnimation);
            SetVideoButtonPosition(true);
        }

        public void SetVideoButtonPosition(bool isCenter = true)
        {
            // The animator is fetched here when it is null, because this can be called before
            // Start has cached it.
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            animator.SetBool("buttonPositionCenter", isCenter);
        }

        public void SetVideoButtonAnimation(bool animate = true)
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            showButtonAnimation = animate;
            animator.SetBool("showButtonAnimation", showButtonAnimation);
        }

        private void VideoButtonOnClick()
        {
            adsManager.ShowRewardedVideoAd(OnVideoAdViewed);
        }

        private void OnVideoAdViewed()
        {
            // Clearing the flag stops the button animation after a view; it turns back on only
            // when an ad goes from unavailable to available.
            showButtonAnimation = false;
            SetVideoButtonAnimation(showButtonAnimation);
            gameManager.modalViewedVideo.OpenModal(true, false);
        }

        private void UpdateSuplyBoxes()
        {
            // Coroutines started by name can be stopped by the same name, so stopping first leaves
            // at most one poll of each kind running.
            StopCoroutine("UpdateSupplyBoxesCoroutine");
            StartCoroutine("UpdateSupplyBoxesCoroutine");
        }

        private void UpdateVideoButtonAvailable()
        {
            StopCoroutine("UpdateVideoButtonAvailableCoroutine");
            StartCoroutine("UpdateVideoButtonAvailableCoroutine");
        }

        private IEnumerator UpdateSupplyBoxesCoroutine()
        {
            while (true)
            {
                int boxes = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes;
                bubbleNotification.text = boxes.ToString();
                bulbImageON.gameObject.SetActive(boxes > 0);
                bulbImageOFF.gameObject.SetActive(boxes == 0);
                // Realtime waits keep polling even when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        private IEnumerator UpdateVideoButtonAvailableCoroutine()
        {
            getSupplyBoxAvailable = false;

            while (true)
            {
                gameManager.adsManager.LoadRewardedVideoAd();
                if (gameManager.adsManager.IsRewardedVideoAvailable())
                {
                    // Turns the button animation back on only when an ad becomes available after
                    // being unavailable and the modal is visible.
                    if (!isAdAvailable && modal != null && !modal.isInvisible)
                    {
                        showButtonAnimation = true;
                    }
                    isAdAvailable = true;

                    // getSupplyBoxAvailable starts false on each run of this coroutine, so the
                    // animation flag is applied on the first available result and not on every
                    // poll.
                    if (!getSupplyBoxAvailable)
                    {
                        SetVideoButtonAnimation(showButtonAnimation);    
                    }

                    getSupplyBoxAvailable = true;
                    animator.SetBool("watchVideoEnabled", getSupplyBoxAvailable);
                }
                else
                {
                    isAdAvailable = false;
                    getSupplyBoxAvailable = false;
                    animator.SetBool("watchVideoEnabled", getSupplyBoxAvailable);
                }

                // Polls every 3 seconds while the modal is open and every 30 seconds otherwise.
                if (modal != null && modal.isOpen)
                {
                    yield return new WaitForSecondsRealtime(3f);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(30f);
                }

                animator.SetBool("watchVideoEnabled", getSupplyBoxAvailable);
            }
        }

        public void AnimationEventTC(string eventName)
        {
            // Animation events pass a name, and only "videoShowSound" plays the wind sound.
            if (eventName == "videoShowSound")
            {
                gameManager.audioManager.PlaySoundOneShot("windUI");
            }
        }
    }
}
