/*
 * Drives the modal that gives the player a supply box, optionally after a rewarded video.
 * OpenModal wires the listeners once, sets closability and flags, opens the modal and logs an
 * analytics event. The open-start event refreshes the box count and bulb icons, and the
 * open-complete event starts the box-opening animation. Animation events then reach
 * AnimationEventTC, which adds the box, runs the caller's positive action once and may close the
 * modal. A background coroutine keeps polling ad availability and sets the animator's
 * "watchVideoEnabled" flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

namespace com.lantavik.travelchef
{
    public class TCVideoViewedModal : MonoBehaviour
    {
        [Header("REFERENCES-------------")]
        public Text bubbleNotification;
        public Button videoButton;
        public Button closeButton;
        public Image bulbImageON;
        public Image bulbImageOFF;

        [Header("DO NOT SET-------------")]
        public GenericModal modal;

        private TravelChefGameManager gameManager;
        private com.lantavik.gamemgmt.AdsManager adsManager;
        private Animator animator;
        /// <summary>
        /// Guards the one-time setup in Initialize, so repeated OpenModal calls do not stack
        /// listeners on the button or the modal.
        /// </summary>
        private bool init;
        private bool autoclose = true;
        private bool showButton = true;
        private bool getSupplyBoxAvailable;

        /// <summary>
        /// OpenModal passes !autoclose. A modal that closes itself cannot be dismissed by the
        /// player, while one that waits for the player can be closed.
        /// </summary>
        private void Initialize(bool canBeClosed)
        {
            if (!init)
            {
                init = true;
                gameManager = TravelChefGameManager.instance;
                animator = GetComponent<Animator>();
                adsManager = gameManager.adsManager;
                modal = this.gameObject.GetComponent<GenericModal>();

                videoButton.onClick.AddListener(VideoButtonOnClick);

                modal.onOpenStart.AddListener(StartModal);
                modal.onOpenComplete.AddListener(OpenBox);
                modal.onCloseComplete.AddListener(ResetAnimator);
                modal.onActionPositive1.AddListener(delegate
                {
                });

                UpdateVideoButtonAvailable();
            }

            closeButton.interactable = canBeClosed;
            modal.canBeClosed = canBeClosed;
        }

        private void StartModal()
        {
            int numSupplyBoxes = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes;
            bubbleNotification.text = numSupplyBoxes.ToString();
            UpdateBulbTop();

            // An ad is preloaded only when the video button is shown and no rewarded video is
            // ready yet.
            if (showButton && !adsManager.IsRewardedVideoAvailable())
            {
                adsManager.LoadRewardedVideoAd();
            }
        }

        protected void VideoButtonOnClick()
        {
            // The animator is reset before the modal is hidden, so the box animation starts from
            // the closed state when OnVideoViewed reopens it.
            ResetAnimator();
		    modal.MakeInvisible();
            adsManager.ShowRewardedVideoAd(OnVideoViewed);
        }

        /// <summary>
        /// Passed to ShowRewardedVideoAd as its callback. It repeats the open sequence by hand
        /// because the modal was only made invisible, not closed and reopened.
        /// </summary>
        private void OnVideoViewed()
		{
			StartModal();
			modal.MakeVisible();
			OpenBox();
        }

        private void OpenBox()
        {
            animator.SetBool("openBox", true);
            // After this animation event comes into
            // There is AnimationEventTC
            // after that AddSupplyBox and we are done
        }

        /// <summary>
        /// With the defaults, OpenModal() closes itself and hides the video button. The world level
        /// tile calls OpenModal(false, true, PickSupplyBox), which gives a closable modal with the
        /// video button shown.
        /// </summary>
        public void OpenModal(bool autoclose=true, bool showButton=false, UnityAction positiveAction=null)
        {
            Initialize(!autoclose);
            this.autoclose = autoclose;
            this.showButton = showButton;

            videoButton.gameObject.SetActive(showButton);

            // A given action replaces every earlier positive listener. With null, the existing
            // listeners stay in place.
            if (positiveAction != null)
            {
                modal.onActionPositive1.RemoveAllListeners();
                modal.onActionPositive1.AddListener(positiveAction);
            }
            
            if (modal != null)
            {
                modal.DoModalOpen();
            }
            else
            {
                modal = this.gameObject.GetComponent<GenericModal>();
                modal.DoModalOpen();
            }

            // freeBox is "yes" when the video button is shown, and the current scene name is sent
            // along with it.
            Firebase.Analytics.Parameter[] parameters = {
              new Firebase.Analytics.Parameter("freeBox", showButton ? "yes" : "no"),
              new Firebase.Analytics.Parameter("currentScene", gameManager.loaderManager.currentSceneName)
            };

            Firebase.Analytics.FirebaseAnalytics.LogEvent("player_get_supply_box", parameters);
        }

        private void AddSupplyBox()
        {
            gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes++;
            UpdateBulbTop();
        }

        private void UpdateBulbTop()
        {
            int numSupplyBoxes = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes;
            // The ON bulb shows for one or more boxes, and the OFF bulb only for exactly zero.
            bulbImageON.gameObject.SetActive(numSupplyBoxes > 0);
            bulbImageOFF.gameObject.SetActive(numSupplyBoxes == 0);
        }

        protected void ResetAnimator()
        {
            animator.SetBool("openBox", false);

            // Go to default state, start bulb OFF
            // Nice transition. Always before this modal is opened
            animator.Play("CloseBox", 1);
        }

        public void UpdateVideoButtonAvailable()
        {
            // Restarting by name cancels any loop already running, so only one poll is active.
            StopCoroutine("UpdateVideoButtonAvailableCoroutine");
            StartCoroutine("UpdateVideoButtonAvailableCoroutine");
        }

        private IEnumerator UpdateVideoButtonAvailableCoroutine()
        {
            // Availability counts as false for the first second after every restart.
            getSupplyBoxAvailable = false;
            yield return new WaitForSecondsRealtime(1f);

            // Poll intervals in real seconds: with an ad ready, 30 while the modal is closed and
            // 15 while it is open; with no ad, 15 while closed and 2 while open.
            // LoadRewardedVideoAd is called on every pass, even when an ad is already available.
            while (true)
            {
                gameManager.adsManager.LoadRewardedVideoAd();
                if (gameManager.adsManager.IsRewardedVideoAvailable())
                {
                    getSupplyBoxAvailable = true;
                    // When an ad is available, the animator flag also requires the video button to
                    // be shown. The no-ad branch below always clears it.
                    animator.SetBool("watchVideoEnabled", getSupplyBoxAvailable && showButton);
                    if (!modal.isOpen)
                    {
                        yield return new WaitForSecondsRealtime(30);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(15);
                    }
                }
                else
                {
                    getSupplyBoxAvailable = false;
                    animator.SetBool("watchVideoEnabled", getSupplyBoxAvailable);
                    if (!modal.isOpen)
                    {
                        yield return new WaitForSecondsRealtime(15);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(2);
                    }
                }
            }
        }

        /// <summary>
        /// Called by name from the animator's animation events, and each event name is matched
        /// independently.
        /// </summary>
        public void AnimationEventTC(string eventName)
        {
            if (eventName == "bubbleArrived")
            {
                AddSupplyBox();
                UpdateBulbTop();
                // The positive action runs once, and then all its listeners are removed. A later
                // OpenModal without an action therefore triggers nothing here.
                modal.DoModalActionPositive1();
                modal.onActionPositive1.RemoveAllListeners();
                bubbleNotification.text = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes.ToString();
                gameManager.audioManager.PlaySoundOneShot("collectBox1");
            }
            // Only an autoclosing modal closes itself when the bubble animation ends; otherwise
            // the player closes it.
            if (eventName == "bubbleEnded" && autoclose)
            {
                modal.DoModalCloseForced();
            }
            if (eventName == "openBoxSound")
            {
                gameManager.audioManager.PlaySoundOneShot("openBox");
            }
            if (eventName == "videoShowSound")
            {
                gameManager.audioManager.PlaySoundOneShot("windUI");
            }
        }
    }

}
