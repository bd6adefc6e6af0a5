/*
 * Wraps the Google Mobile Ads plugin to load and show one interstitial and one rewarded video,
 * pausing the game while an ad is on screen. Start initializes the SDK with the app id for the
 * platform, starts two polling coroutines and preloads both ads. The ad event handlers only set
 * flags such as interstitialClosed or rewardedVideoClosed. The coroutines pick these up within
 * half a second, restore the saved time scale, run the caller's OK callback and load the next ad.
 * On platforms other than Android and iOS, the load methods report ads as loaded without
 * contacting the SDK, except that a rewarded video counts as available only in the editor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using com.lantavik.tools;
using GoogleMobileAds.Api;
using Sirenix.OdinInspector;

namespace com.lantavik.gamemgmt
{
    public class Admob : MonoBehaviour
    {
        /// <summary>
        /// Set only by Start after MobileAds.Initialize; PreLoadAds loads nothing while it is
        /// false.
        /// </summary>
        protected bool initialized = false;
        
        [Header("Debug -------------------------------------")]
        public bool useTestAds = false;

        public bool admobEnabled = true;
        public bool debug = true;

        [Header("APP ID")]
        public string appIdAndroid = "YOUR_ADMOB_APP_ID_ANDROID";
        public string appIdIOS = "YOUR_ADMOB_APP_ID_IOS";

        [Header("ADs IDs")]
        public string interstitialAndroid = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";

        public string interstitialIOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
        public string videoRewardAndroid = "YOUR_ADMOB_REWARDED_ID_ANDROID";
        public string videoRewardIOS = "YOUR_ADMOB_REWARDED_ID_IOS";
        /// <summary>
        /// Ad units used instead of the configured ones when useTestAds is true, chosen per
        /// platform.
        /// </summary>
        protected string testInterstitialAndroid = "ca-app-pub-3940256099942544/1033173712";
        protected string testVideoRewardAndroid = "ca-app-pub-3940256099942544/5224354917";
        protected string testInterstitialIOS = "ca-app-pub-3940256099942544/4411468910";
        protected string testVideoRewardIOS = "ca-app-pub-3940256099942544/1712485313";
        private InterstitialAd interstitial;
        protected bool interstitialAdLoaded = false;
        /// <summary>
        /// Set by the interstitial close handler and consumed by the InterstitialClosed coroutine.
        /// </summary>
        bool interstitialClosed = false;

        /// <summary>
        /// True until the first close event of the current rewarded show is handled; after that,
        /// further close or reward events of that show are ignored.
        /// </summary>
        bool rewardedVideoSemaphoreAvailable = true;

        bool rewardedVideoClosed = false;
        bool rewardedVideoCompleted = false;

        /// <summary>
        /// OK callback of the latest ShowInterstitial, run once after the ad closes and then
        /// cleared.
        /// </summary>
        UnityAction interstitialCallbackOK;

        /// <summary>
        /// Time scale saved before pausing for an interstitial and handed back to UnpauseGame when
        /// it closes.
        /// </summary>
        float interstitialPreviousTimeScale = 0f;

        protected RewardBasedVideoAd rewardBasedVideo;

        /// <summary>
        /// The same, for the rewarded video.
        /// </summary>
        float rewardedPreviousTimeScale = 0f;

        [ReadOnly] public bool rewardedVideoAvailable;
        /// <summary>
        /// Turns true when a load attempt ends, whether it succeeded or failed, so together with
        /// rewardedVideoAvailable being false it tells a failed load apart from one still pending.
        /// </summary>
        [ReadOnly] public bool rewardedVideoLoadCompleted;

        UnityAction rewardedCallbackOK;

        /// <summary>
        /// Kept so these handlers can be removed from the shared rewarded instance before new ones
        /// are attached.
        /// </summary>
        System.EventHandler<System.EventArgs> rewardedLoadedHandler, rewardedClosedHandler;
        System.EventHandler<AdFailedToLoadEventArgs> rewardedFailedHandler;
        System.EventHandler<Reward> rewardedRewardHandler;

        void Start()
        {
            // Every platform other than iPhone uses the Android app id.
            string appId = Application.platform == RuntimePlatform.IPhonePlayer ? this.appIdIOS : this.appIdAndroid;
            
            if (!admobEnabled)
            {
                DebugMsg("Admob ads disabled");
                return;
            }

            DebugMsg("Start");

            MobileAds.SetiOSAppPauseOnBackground(true);
            MobileAds.Initialize(appId);
            
            initialized = true;

            // These coroutines run for the component's lifetime and are what turn the close flags
            // into unpausing, callbacks and reloads.
            StartCoroutine("InterstitialClosed");
            StartCoroutine("RewardedVideoClosed");

            PreLoadAds();
        }
        
        IEnumerator InterstitialClosed()
        {
           while (true)
            {
                if (interstitialClosed)
                {
                    interstitialClosed = false;
                    // Stamps the time of the last shown ad; ShowInterstitial compares against it
                    // with adsManager.adPeriod to space ads apart.
                    CUtils.SetActionTime("show_ads");

                    GameManager.instance.UnpauseGame(interstitialPreviousTimeScale);

                    if (interstitialCallbackOK != null)
                    {
                        interstitialCallbackOK();
                        DebugMsg("Callback OK from Interstitial admob close");
                        interstitialCallbackOK = null;
                    }
                    
                    // The shown interstitial is destroyed and a new one requested, so the next
                    // ShowInterstitial has a loaded ad to use.
                    DisposeInterstitialAd();
                    LoadInterstitialAd();
                }

                // Waits in real time so polling continues even if pausing sets the time scale to
                // zero.
                yield return new WaitForSecondsRealtime(.5f);
            }
        }

        IEnumerator RewardedVideoClosed()
        {
           while (true)
            {
                if (rewardedVideoClosed)
                {
                    rewardedVideoClosed = false;

                    GameManager.instance.UnpauseGame(rewardedPreviousTimeScale);

                    // The OK callback runs only when the reward event fired during this show;
                    // closing without a reward unpauses but runs no callback.
                    if (rewardedVideoCompleted && rewardedCallbackOK != null)
                    {
                        rewardedVideoCompleted = false;
                        rewardedCallbackOK();
                        DebugMsg("Callback OK from Rewarded admob close");
                        rewardedCallbackOK = null;
                    }

                    LoadRewardedVideoAd();
                }

                yield return new WaitForSecondsRealtime(.5f);
            }
        }

        /// <summary>
        /// The callbacks are captured only by this load's handlers. An empty ad unit returns with
        /// neither of them called.
        /// </summary>
        public void LoadInterstitialAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                DebugMsg("Loading admob interstitial");
                string adUnit = string.Empty;

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    adUnit = useTestAds ? testInterstitialIOS : interstitialIOS;
                }
                else
                {
                    adUnit = useTestAds ? testInterstitialAndroid : interstitialAndroid;
                }

                if (adUnit == string.Empty)
                {
                    interstitialAdLoaded = false;
                    return;
                }

                // Any existing interstitial is destroyed before a new one replaces it, so only one
                // is held at a time.
                if (interstitial != null)
                {
                    DisposeInterstitialAd();
                }

                // Initialize an InterstitialAd.
                interstitial = new InterstitialAd(adUnit);

                // Called when an ad request has successfully loaded.
                interstitial.OnAdLoaded += (sender, e) => {
                    DebugMsg("Interstitial admob view loaded.");
                    interstitialAdLoaded = true;

                    if (callbackLoadedOK != null)
                    {
                        callbackLoadedOK();
                    }
                };

                // Called when an ad request failed to load.
                interstitial.OnAdFailedToLoad += (sender, e) => {
                    interstitialAdLoaded = false;
                    DebugMsg("Interstitial admob view failed to load with error: " + e.Message);

                    if (callbackLoadedKO != null)
                    {
                        callbackLoadedKO();
                    }
                };

                // Create an empty ad request.
                AdRequest request = new AdRequest.Builder().Build();
                // Load the interstitial with the request.
                interstitial.LoadAd(request);

            }
            else
            {
                // Outside Android and iOS nothing is requested; the ad is reported as loaded and
                // the OK callback runs at once.
                DebugMsg("Interstitial admob: Not in mobile apps");
                interstitialAdLoaded = true;

                if (callbackLoadedOK != null)
                {
                    callbackLoadedOK();
                }
            }
        }

        public void ShowInterstitialAdNoCallback()
        {
            ShowInterstitial();
        }

        /// <summary>
        /// The OK callback is stored before any check. It is run immediately, with no ad shown,
        /// when ads are removed, or when force is false and the "show_ads" action is still within
        /// adsManager.adPeriod. KO runs only when no loaded interstitial exists.
        /// </summary>
        public void ShowInterstitial(bool force = false, UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            this.interstitialCallbackOK = callbackOK;

            if (CUtils.IsAdsRemoved())
            {
                if (callbackOK != null)
                {
                    callbackOK();
                    DebugMsg("Interstitial admob: Not in mobile apps");
                    Debug.Log("Callback from admob ads removed");
                }
                return;
            }

            if (!force && !CUtils.IsActionAvailable("show_ads", GameManager.instance.adsManager.adPeriod))
            {
                if (callbackOK != null) callbackOK();
                return;
            }

            try
            {
                if (interstitial != null && interstitial.IsLoaded())
                {
                    // The close handler only raises a flag; the coroutine does the unpausing and
                    // runs the callback.
                    interstitial.OnAdClosed += (sender, e) => {
                        DebugMsg("Admob Interstitial ad DID CLOSE");

                        interstitialClosed = true;
                    };


                    interstitial.OnAdOpening += (sender, e) => {
                        DebugMsg("Admob Interstitial OPEN.");
                    };

                    // The current time scale is saved before PauseGame so the close path can
                    // restore it exactly.
                    interstitialPreviousTimeScale = Time.timeScale;
                    GameManager.instance.PauseGame();

                    interstitial.Show();
                }
                else
                {
                    if (callbackKO != null)
                    {
                        callbackKO();
                        DebugMsg("Callback KO from not Interstitial admob loaded");
                    }
                }

            }
            catch (System.Exception e)
            {
                // An exception while showing is logged and neither callback runs.
                Debug.LogException(e);
            }

        }

        /// <summary>
        /// Marks the interstitial as not loaded even when none exists.
        /// </summary>
        public void DisposeInterstitialAd()
        {
            interstitialAdLoaded = false;

            if (interstitial != null)
            {
                DebugMsg("Destroy interstitial");
                interstitial.Destroy();
                interstitial = null;
            }
        }

        public bool IsInterstitialAdLoaded()
        {
            return interstitialAdLoaded;
        }

        /// <summary>
        /// Returns early while a video is already available unless forceReload is set; otherwise
        /// the availability and completion flags are reset before loading.
        /// </summary>
        public void LoadRewardedVideoAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null, bool forceReload = false)
        {
            if (rewardBasedVideo != null && rewardedVideoAvailable && !forceReload)
            {
                // Ad already available.
                return;
            }
            else
            {
                rewardBasedVideo = null;
                rewardedVideoAvailable = false;
                rewardedVideoLoadCompleted = false;
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string adUnit = string.Empty;

                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    adUnit = useTestAds ? testVideoRewardIOS : videoRewardIOS;
                }
                else
                {
                    adUnit = useTestAds ? testVideoRewardAndroid : videoRewardAndroid;
                }

                if (adUnit == string.Empty)
                {
                    rewardedVideoLoadCompleted = false;
                    rewardedVideoAvailable = false;
                    return;
                }

                DebugMsg("Requested video reward");
                rewardBasedVideo = RewardBasedVideoAd.Instance;

                // rewardBasedVideo is the SDK's shared instance, so the previous load's handlers
                // are taken off it before this load's are added.
                rewardBasedVideo.OnAdLoaded -= rewardedLoadedHandler;
                rewardBasedVideo.OnAdFailedToLoad -= rewardedFailedHandler;

                rewardBasedVideo.OnAdLoaded += rewardedLoadedHandler = (sender, e) => {
                    DebugMsg("RewardedVideo ad loaded.");
                    rewardedVideoAvailable = true;
                    rewardedVideoLoadCompleted = true;

                    if (callbackLoadedOK != null)
                    {
                        callbackLoadedOK();
                    }
                };

                // A failed load marks the attempt as completed but leaves rewardedVideoAvailable
                // false.
                rewardBasedVideo.OnAdFailedToLoad += rewardedFailedHandler = (sender, e) => {
                    DebugMsg("RewardedVideo ad failed to load with error: " + e.Message);

                    rewardedVideoLoadCompleted = true;

                    if (callbackLoadedKO != null)
                    {
                        callbackLoadedKO();
                    }
                };

                AdRequest request = new AdRequest.Builder().Build();
                rewardBasedVideo.LoadAd(request, adUnit);
            }
            else
            {
                DebugMsg("VideoReward: Not in mobile apps");

                // Only the editor pretends a video is available; other non-mobile players report
                // none, and no KO callback is run for them.
                if (Application.isEditor)
                {
                    rewardedVideoAvailable = true;

                    if (callbackLoadedOK != null)
                    {
                        callbackLoadedOK();
                    }
                }
                else
                {
                    rewardedVideoAvailable = false;
                }

                rewardedVideoLoadCompleted = true;
            }
        }

        /// <summary>
        /// As in ShowInterstitial, the OK callback is stored first and run right away when ads are
        /// removed; otherwise it waits for the close of a rewarded show.
        /// </summary>
        public void ShowRewardedVideoAd(UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            this.rewardedCallbackOK = callbackOK;

            if (CUtils.IsAdsRemoved())
            {
                if (callbackOK != null) callbackOK();
                return;
            }

            if (rewardedVideoAvailable)
            {
                // The flags are cleared before showing so a second call cannot show the same
                // video. In the editor the video is marked available but rewardBasedVideo is null,
                // so this path ends in the KO callback.
                rewardedVideoAvailable = false;
                rewardedVideoLoadCompleted = false;

                rewardedVideoSemaphoreAvailable = true;
                rewardedVideoCompleted = false;

                if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                {
                    // The previous show's handlers are taken off the shared instance first.
                    rewardBasedVideo.OnAdClosed -= rewardedClosedHandler;
                    rewardBasedVideo.OnAdRewarded -= rewardedRewardHandler;

                    rewardBasedVideo.OnAdClosed += rewardedClosedHandler = (sender, e) => {
                        DebugMsg("RewardedVideo admob Did close");

                        // Only the first close event of this show sets rewardedVideoClosed.
                        if (rewardedVideoSemaphoreAvailable)
                        {
                            rewardedVideoSemaphoreAvailable = false;
                            rewardedVideoClosed = true;
                        }
                    };

                    rewardBasedVideo.OnAdRewarded += rewardedRewardHandler = (sender, e) => {
                        DebugMsg("RewardedVideo admob completed");

                        // A reward counts only while the close has not yet been handled, so a
                        // reward event arriving after the close is ignored.
                        if (rewardedVideoSemaphoreAvailable)
                        {
                            rewardedVideoCompleted = true;
                        }
                    };

                    rewardedPreviousTimeScale = Time.timeScale;
                    GameManager.instance.PauseGame();

                    rewardBasedVideo.Show();
                }
                else
                {
                    if (callbackKO != null)
                    {
                        callbackKO();
                        DebugMsg("VideoAd admob not available: Callback KO calling");
                    }
                }
            }
            else
            {
                if (callbackKO != null)
                {
                    callbackKO();
                    DebugMsg("VideoAd admob not available: Callback KO calling");
                }
            }
        }

        public void PreLoadAds()
        {
            if (!admobEnabled)
            {
                DebugMsg("Admob Ads not enabled --- don't preload ads");
            }

            // Loading happens only after Start has initialized the SDK, which Start skips when
            // admobEnabled is false.
            if (initialized)
            {
                LoadRewardedVideoAd();
                LoadInterstitialAd();
            }
        }

        /// <summary>
        /// Logs with an "Admob: " prefix, and only while debug is true.
        /// </summary>
        void DebugMsg(string msg)
        {
            if (debug)
            {
                Debug.Log("Admob: " + msg);
            }
        }
    }
}
