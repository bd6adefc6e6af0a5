/*
 * Wraps the Facebook Audience Network SDK for banner, rewarded video and interstitial ads, and is
 * called from AdsManager. Start initializes or activates the Facebook SDK, and the init callback
 * preloads a rewarded video and an interstitial. Each load method drops the previous ad object,
 * resets its state flags, creates a new ad on Android or the Windows editor, and sets those flags
 * from the SDK's load callbacks. AdsManager reads the public flags to judge availability and to
 * tell when both networks have answered. Show methods pause the game through GameManager, restore
 * the saved time scale from the SDK's callbacks, and reload after an ad is shown.
 */
using AudienceNetwork;
using Facebook.Unity;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.gamemgmt
{
    public class FBAds : MonoBehaviour
    {
        /// <summary>
        /// Checked in Start and PreLoadAds, and by AdsManager before it uses this network; the load
        /// and show methods here do not read it.
        /// </summary>
        public bool fbAdsEnabled = true;
        public bool interstitialAdEnabled = true;
        /// <summary>
        /// When false, LoadRewardedVideoAd returns without calling either callback, and
        /// ShowRewardedVideoAd calls KO at once.
        /// </summary>
        public bool rewardedVideoAdEnabled = true;
        [Header("Debug -------------------------------------")]
        public bool debug = true;

        protected string rewardedVideoPlacementAndroid = "YOUR_FB_REWARDED_VIDEO_PLACEMENT_ID_ANDROID";
        protected string rewardedVideoPlacementiOS = "YOUR_FB_REWARDED_VIDEO_PLACEMENT_ID_IOS";

        protected string bannerPlacementAndroid = string.Empty;
        protected string bannerPlacementiOS = string.Empty;

        protected string interstitialPlacementAndroid = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID_ANDROID";
        protected string interstitialPlacementiOS = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID_IOS";

        /// <summary>
        /// Kept so ShowBannerAd and DisposeBannerAd can reach the current view; LoadBannerAd
        /// replaces it each time.
        /// </summary>
        protected AdView bannerAd = null;
        protected bool bannerAdLoaded = false;

        [Header("Do not set -------------------------------------")]
        [ReadOnly] public bool rewardedVideoAvailable = false;
        /// <summary>
        /// Becomes true once the SDK answers a load, with success or failure; AdsManager's combined
        /// failure handler waits on it before falling back.
        /// </summary>
        [ReadOnly] public bool rewardedVideoLoadCompleted = false;

        protected RewardedVideoAd rewardedVideoAd = null;
        /// <summary>
        /// Reset to true before each show and cleared by whichever of the close, complete or
        /// impression callbacks fires first, so the reward callback and the reload run once per
        /// show.
        /// </summary>
        bool rewardedVideoSemaphoreAvailable = true;

        protected InterstitialAd interstitialAd = null;
        /// <summary>
        /// Set true only by the load callback, and cleared on load failure, impression and dispose;
        /// ShowInterstitialAd shows only while it is true.
        /// </summary>
        protected bool interstitialAdLoaded = false;

        private void Awake()
        {
        }

        void DebugMsg(string msg)
        {
            if (debug) Debug.Log("FBAds: " + msg);
        }

        /// <summary>
        /// If the SDK is already initialized, only the activation event is sent and nothing is
        /// preloaded here; otherwise OnFBInitComplete preloads once initialization finishes.
        /// </summary>
        public void Start()
        {
            if (!fbAdsEnabled)
            {
                DebugMsg("FB ads disabled");
                return;
            }

            DebugMsg("Start");
            if (FB.IsInitialized)
            {
                // Signal an app activation App Event
                DebugMsg("Activate FB App");
                FB.ActivateApp();
            }
            else
            {
                // Initialize the Facebook SDK
                DebugMsg("Initialize FB App");
                FB.Init(OnFBInitComplete, null);
            }
        }

        #region BANNER ADS
        /// <summary>
        /// Resets first, so a failed or skipped load leaves IsBannerAdLoaded false. A view is
        /// created only on Android and the Windows editor, and only with a non-empty placement.
        /// </summary>
        public void LoadBannerAd()
        {
            bannerAd = null;
            bannerAdLoaded = false;

            // Create a banner's ad view.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                string adUnitId = string.Empty;
                adUnitId = bannerPlacementAndroid;
                if (adUnitId == string.Empty)
                {
                    bannerAdLoaded = false;
                }
                else
                {
                    this.bannerAd = new AdView(adUnitId, AdSize.BANNER_HEIGHT_50);

                    bannerAd.Register(this.gameObject);

                    // These SDK callbacks are the only place bannerAdLoaded becomes true, so
                    // ShowBannerAd does nothing until the view has loaded.
                    bannerAd.AdViewDidLoad = (delegate ()
                    {
                        DebugMsg("FB Ad view loaded.");
                        bannerAdLoaded = true;
                    });

                    bannerAd.AdViewDidFailWithError = (delegate (string error)
                    {
                        bannerAdLoaded = false;
                        DebugMsg("FB Ad view failed to load with error: " + error);
                    });

                    bannerAd.AdViewWillLogImpression = (delegate ()
                    {
                        DebugMsg("FB Ad view logged impression");
                    });

                    bannerAd.AdViewDidClick = (delegate ()
                    {
                        DebugMsg("FB Ad view clicked");
                    });

                    bannerAd.LoadAd();
                }
            }
        }

        /// <summary>
        /// Does nothing when ads are removed or no banner has loaded; CUSTOM uses customPosition
        /// instead of a preset position.
        /// </summary>
        public void ShowBannerAd(AdPosition position = AdPosition.TOP, int customPosition = 0)
        {
            if (com.lantavik.tools.CUtils.IsAdsRemoved()) return;

            if (bannerAdLoaded)
            {
                DebugMsg("Show banner FB ad");
                if (position != AdPosition.CUSTOM) bannerAd.Show(position);
                else bannerAd.Show(customPosition);
            }
        }

        /// <summary>
        /// Disposes the current view and immediately starts loading a new one, so this works as a
        /// refresh rather than a final teardown.
        /// </summary>
        public void DisposeBannerAd()
        {
            if (this.bannerAd != null)
            {
                bannerAd.Dispose();
                bannerAdLoaded = false;
            }

            LoadBannerAd();
        }

        public bool IsBannerAdLoaded()
        {
            return bannerAdLoaded;
        }
        #endregion

        /// <summary>
        /// Returns without calling either callback when rewarded videos are off, or when a video is
        /// already loaded and forceReload is false. Otherwise it clears the old ad and both flags
        /// first, so AdsManager treats this network as still loading until the SDK answers.
        /// </summary>
        public void LoadRewardedVideoAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null, bool forceReload = false)
        {
            if (!rewardedVideoAdEnabled || (rewardedVideoAd != null && rewardedVideoAvailable && !forceReload)) return;

            rewardedVideoAd = null;
            rewardedVideoAvailable = false;
            rewardedVideoLoadCompleted = false;

            // Android and the Windows editor use the Android placement. Other editors report a
            // video as available without loading one, and other players report none. Both of those
            // paths mark the load as completed.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                string adUnitId = string.Empty;
                adUnitId = rewardedVideoPlacementAndroid;
                if (adUnitId == string.Empty)
                {
                    rewardedVideoLoadCompleted = false;
                    rewardedVideoAvailable = false;
                }
                else
                {
                    DebugMsg("Requested video reward FB");

                    this.rewardedVideoAd = new RewardedVideoAd(adUnitId);

                    rewardedVideoAd.Register(this.gameObject);

                    rewardedVideoAd.RewardedVideoAdDidLoad = (delegate ()
                    {
                        DebugMsg("RewardedVideo FB ad loaded.");
                        rewardedVideoAvailable = true;
                        rewardedVideoLoadCompleted = true;

                        if (callbackLoadedOK != null) callbackLoadedOK();
                    });

                    rewardedVideoAd.RewardedVideoAdDidFailWithError = (delegate (string error)
                    {
                        DebugMsg("RewardedVideo FB ad failed to load with error: " + error);
                        rewardedVideoLoadCompleted = true;

                        if (callbackLoadedKO != null) callbackLoadedKO();
                    });

                    rewardedVideoAd.RewardedVideoAdDidClick = (delegate ()
                    {
                        DebugMsg("RewardedVideo FB ad clicked.");
                    });

                    rewardedVideoAd.LoadAd();
                }
            }
            else
            {
                DebugMsg("VideoReward FB: Not in mobile apps");
                if (Application.isEditor)
                {
                    rewardedVideoAvailable = true;
                    if (callbackLoadedOK != null) callbackLoadedOK();
                }
                else rewardedVideoAvailable = false;

                rewardedVideoLoadCompleted = true;
            }
        }

        /// <summary>
        /// Removed ads count as a granted reward, so OK runs at once. Every other failure calls KO,
        /// which in AdsManager moves the chain on to admob or to the fallbacks.
        /// </summary>
        public void ShowRewardedVideoAd(UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            if (com.lantavik.tools.CUtils.IsAdsRemoved())
            {
                if (callbackOK != null) callbackOK();
                return;
            }

            if (!rewardedVideoAdEnabled)
            {
                if (callbackKO != null) callbackKO();
                return;
            }

            // The flags are cleared before showing, so a second call during playback finds no
            // video and goes to KO.
            if (rewardedVideoAvailable)
            {
                rewardedVideoAvailable = false;
                rewardedVideoLoadCompleted = false;
                rewardedVideoSemaphoreAvailable = true;

                if (rewardedVideoAd != null)
                {
                    // Taken before PauseGame so each callback can hand the earlier scale back to
                    // UnpauseGame.
                    float previousTimeScale = Time.timeScale;

                    // Close, complete and impression all run this same block. Each one unpauses,
                    // but only the first grants the reward and starts the next load. Example: an
                    // impression followed by a close unpauses twice and calls OK once.
                    rewardedVideoAd.RewardedVideoAdDidClose = (delegate ()
                    {
                        DebugMsg("RewardedVideo FB Ad Did close");
                        GameManager.instance.UnpauseGame(previousTimeScale);

                        if (rewardedVideoSemaphoreAvailable)
                        {
                            rewardedVideoSemaphoreAvailable = false;
                            if (callbackOK != null)
                            {
                                callbackOK();
                            }
                            LoadRewardedVideoAd();
                        }
                    });

                    rewardedVideoAd.rewardedVideoAdComplete = (delegate ()
                    {
                        DebugMsg("RewardedVideo FB ad completed");
                        GameManager.instance.UnpauseGame(previousTimeScale);

                        if (rewardedVideoSemaphoreAvailable)
                        {
                            rewardedVideoSemaphoreAvailable = false;
                            if (callbackOK != null)
                            {
                                callbackOK();
                            }
                            LoadRewardedVideoAd();
                        }
                    });

                    rewardedVideoAd.rewardedVideoAdWillLogImpression = (delegate ()
                    {
                        DebugMsg("RewardedVideo FB will log impression");
                        GameManager.instance.UnpauseGame(previousTimeScale);
                        if (rewardedVideoSemaphoreAvailable)
                        {
                            rewardedVideoSemaphoreAvailable = false;
                            if (callbackOK != null)
                            {
                                callbackOK();
                            }
                            LoadRewardedVideoAd();
                        }
                    });

                    GameManager.instance.PauseGame();
                    rewardedVideoAd.Show();
                }
                else
                {
                    if(callbackKO != null)
                    {
                        callbackKO();
                        DebugMsg("VideoAd FB not available: Callback KO calling");
                    }
                }
            }
            else
            {
                if (callbackKO != null)
                {
                    callbackKO();
                    DebugMsg("VideoAd FB not available: Callback KO calling");
                }
            }
        }

        /// <summary>
        /// Both flags must hold, so disabling rewarded videos hides a video that has already
        /// loaded.
        /// </summary>
        public bool IsRewardedVideoAvailable()
        {
            return rewardedVideoAdEnabled && rewardedVideoAvailable;
        }

        #region INTERSTITIAL ADS
        /// <summary>
        /// Clears the current ad before anything else, so a call while interstitials are disabled
        /// still drops a loaded ad before KO runs. Off Android and the Windows editor, OK runs with
        /// no ad and interstitialAdLoaded stays false, so a later show call still takes KO.
        /// </summary>
        public void LoadInterstitialAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null)
        {
            interstitialAd = null;
            interstitialAdLoaded = false;

            if (!interstitialAdEnabled)
            {
                DebugMsg("FB interstitial ad is not enabled");
                if (callbackLoadedKO != null) callbackLoadedKO();
                return;
            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
            {
                DebugMsg("Loading FB interstitial");

                string adUnitId = string.Empty;
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    adUnitId = interstitialPlacementAndroid;
                }
                if (adUnitId == string.Empty)
                {
                    interstitialAdLoaded = false;
                }
                else
                {
                    // Create the interstitial unit.
                    this.interstitialAd = new InterstitialAd(adUnitId);

                    interstitialAd.Register(this.gameObject);

                    interstitialAd.InterstitialAdDidLoad = (delegate ()
                    {
                        DebugMsg("Interstitial FB Ad view loaded.");
                        interstitialAdLoaded = true;
                        if (callbackLoadedOK != null) callbackLoadedOK();
                    });

                    interstitialAd.InterstitialAdDidFailWithError = (delegate (string error)
                    {
                        interstitialAdLoaded = false;
                        DebugMsg("Interstitial FB Ad view failed to load with error: " + error);
                        if (callbackLoadedKO != null) callbackLoadedKO();
                    });

                    interstitialAd.InterstitialAdWillLogImpression = (delegate ()
                    {
                        DebugMsg("Interstitial FB ad logged impression.");
                    });

                    interstitialAd.InterstitialAdDidClick = (delegate ()
                    {
                        DebugMsg("Interstitial FB ad clicked.");
                    });

                    interstitialAd.LoadAd();
                }
            }
            else
            {
                DebugMsg("Interstitial FB: Not in mobile apps");
                if (callbackLoadedOK != null) callbackLoadedOK();
            }
        }

        public void ShowInterstitialAdNoCallback()
        {
            ShowInterstitialAd(false, null, null);
        }

        /// <summary>
        /// Removed ads run OK, and disabled interstitials run KO. When force is false and
        /// CUtils.IsActionAvailable("show_ads", adPeriod) refuses, OK runs without showing, as in
        /// AdsManager's own gate. An exception thrown while setting up or showing is logged, and no
        /// callback runs.
        /// </summary>
        public void ShowInterstitialAd(bool force = false, UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            if (com.lantavik.tools.CUtils.IsAdsRemoved())
            {
                if (callbackOK != null)
                {
                    callbackOK();

                    DebugMsg("Callback from FB ads removed");
                }
                return;
            }

            if (!interstitialAdEnabled)
            {
                DebugMsg("FB interstitial ad not enabled");
                if (callbackKO != null) callbackKO();
                return;
            }

            if (force || com.lantavik.tools.CUtils.IsActionAvailable("show_ads", GameManager.instance.adsManager.adPeriod))
            {
                try
                {
                    if (interstitialAdLoaded)
                    {
                        float previousTimeScale = Time.timeScale;
                        // The close and activity-destroyed handlers only restore the time scale;
                        // the impression handler does the bookkeeping.
                        interstitialAd.InterstitialAdDidClose = (delegate ()
                        {
                            DebugMsg("Interstitial FB ad DID CLOSE");
                            GameManager.instance.UnpauseGame(previousTimeScale);
                        });

                        // New version Faceebook ads use interstitialAdActivityDestroyed
                        // https://developers.facebook.com/docs/audience-network/mediation/unity#interstitial
                        interstitialAd.interstitialAdActivityDestroyed = (delegate ()
                        {
                            DebugMsg("Interstitial FB ad ACTIVITY DESTROYED");
                            GameManager.instance.UnpauseGame(previousTimeScale);
                        });

                        // The impression is where the ad counts as shown. It records the
                        // "show_ads" time read by later IsActionAvailable checks, marks the ad as
                        // spent, starts the next load and runs OK. Because a close can follow,
                        // UnpauseGame may run more than once per show.
                        interstitialAd.InterstitialAdWillLogImpression = (delegate ()
                        {
                            DebugMsg("Interstitial FB ad will log impression.");
                            com.lantavik.tools.CUtils.SetActionTime("show_ads");
                            interstitialAdLoaded = false;
                            LoadInterstitialAd();

                            if (callbackOK != null)
                            {
                                callbackOK();

                                DebugMsg("Callback OK from FB will log impresion");
                            }
                            GameManager.instance.UnpauseGame(previousTimeScale);
                        });

                        GameManager.instance.PauseGame();
                        interstitialAd.Show();
                    }
                    else
                    {
                        if (callbackKO != null)
                        {
                            callbackKO();
                            DebugMsg("Callback KO from FB not interstitial loaded");
                        }
                    }
                }
                catch(System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else
            {
                if (callbackOK != null) callbackOK();
            }
        }

        /// <summary>
        /// Disposes the ad without clearing the field; the next LoadInterstitialAd replaces it.
        /// </summary>
        public void DisposeInterstitialAd()
        {
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
                interstitialAdLoaded = false;
            }
        }

        public bool IsInterstitialAdLoaded()
        {
            return interstitialAdEnabled && interstitialAdLoaded;
        }
        #endregion

        /// <summary>
        /// Callback given to FB.Init in Start. It sends the activation event, logs the login state
        /// and any access token when debugging, then preloads.
        /// </summary>
        private void OnFBInitComplete()
        {
            DebugMsg("OnFBInitComplete");
            // Signal an app activation App Event
            FB.ActivateApp();

            var initStatus = string.Format(
                "OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
                FB.IsLoggedIn,
                FB.IsInitialized);
            DebugMsg(initStatus);

            // Continue with Facebook SDK
            if (AccessToken.CurrentAccessToken != null) DebugMsg("Social FB: " + AccessToken.CurrentAccessToken.ToString());

            PreLoadAds();
        }

        /// <summary>
        /// Loads only after the SDK is initialized. Before that, Start's FB.Init reaches here
        /// through OnFBInitComplete; AdsManager.PreLoadAds also calls it.
        /// </summary>
        public void PreLoadAds()
        {
            if (!fbAdsEnabled)
            {
                DebugMsg("FB Ads not enabled --- don't preload ads");
                return;
            }

            if (FB.IsInitialized)
            {
                LoadRewardedVideoAd();
                LoadInterstitialAd();
            }
        }

        private void OnHideUnity(bool isGameShown)
        {
            DebugMsg("Social FB. Is game shown: " + isGameShown);
        }
    }
}
