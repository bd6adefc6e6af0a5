/*
 * Puts one front over two ad networks, the fbads component and the admob component, and adds two
 * fallbacks: an interstitial in place of a rewarded video, and a static modal ad. Most public
 * calls check adsEnabled first. When it is off, show calls report success so gameplay continues,
 * while load and query calls do nothing, report false or report failure. Show calls chain failure
 * callbacks: the Facebook component is tried first, its failure handler moves on to admob, and the
 * last handler tries the fallbacks before calling the caller's KO. A coroutine started in Start
 * keeps staticAdAndConnected current for those fallback checks.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;
using Facebook.Unity;
using AudienceNetwork;
using System.Collections.Generic;

namespace com.lantavik.gamemgmt
{
    public class AdsManager : GameManagerModule
    {
        [Header("Settings -------------------------------------")]
        public bool adsEnabled = true;
        /// <summary>
        /// Period passed with the "show_ads" key to CUtils.IsActionAvailable when a non-forced
        /// interstitial is requested; FBAds reads this same field through
        /// GameManager.instance.adsManager.
        /// </summary>
        public int adPeriod = 180;
        /// <summary>
        /// When set, a rewarded video that fails to load or show is replaced by an interstitial. A
        /// loaded interstitial, or the static ad through IsInterstitialAdLoaded, then also counts
        /// as an available rewarded video.
        /// </summary>
        public bool useInterstitialAsFallback = false;
        /// <summary>
        /// Read only by the SetStaticAdFallback coroutine, which combines it with network state
        /// into staticAdAndConnected; the rest of the code checks that combined flag.
        /// </summary>
        public bool useStaticAdAsFallback = false;

        [Header("References -------------------------------------")]
        public FBAds fbads;
        public com.lantavik.gamemgmt.Admob admob;
        public com.lantavik.ui.StaticAdModal staticAdModal;
        /// <summary>
        /// Never set by the game; it is kept out of serialization so it always starts
        /// false.
        /// </summary>
        [System.NonSerialized] public bool lechuckVideoRewardAvailable = false;

        [Header("DoNotSet -------------------------------------")]
        public bool staticAdAndConnected = false;
        /// <summary>
        /// Setting this in the inspector shows the static ad once, because Update clears it before
        /// calling ShowStaticAd.
        /// </summary>
        public bool debugShowStaticAd = false;

        public AdsManager() : base() { }

        /// <summary>
        /// Awake runs before the Start of objects loaded with it, so the Facebook component gets
        /// its debug flag and its disabled state before its own Start decides whether to initialize
        /// the SDK.
        /// </summary>
        public void Awake()
        {
            if (fbads != null)
            {
                fbads.debug = debugMode;

                // Clearing both networks' flags makes FBAds.Start skip SDK setup and makes
                // PreLoadAds skip both networks.
                if (!adsEnabled)
                {
                    fbads.fbAdsEnabled = false;
                    admob.admobEnabled = false;
                }
            }
        }

        public void Start()
        {
            // Stopping by name first keeps a repeated Start from running two polling loops; the
            // string form of StartCoroutine is what lets StopCoroutine match it by name.
            StopCoroutine("SetStaticAdFallback");
            StartCoroutine("SetStaticAdFallback");
        }

        /// <summary>
        /// Polls forever on real time, so a game paused at time scale 0 while an ad shows does not
        /// stall it: every 5 seconds while offline, every 60 while online. Example: the network
        /// drops just after an online check, so the flag stays true for up to 60 seconds.
        /// </summary>
        IEnumerator SetStaticAdFallback()
        {
            for (; ; )
            {
                float waitTime = 5.0f;
                if (GameManager.instance.isNetworkConnected)
                {
                    waitTime = 60.0f;
                }
                staticAdAndConnected = (useStaticAdAsFallback && GameManager.instance.isNetworkConnected);

                yield return new WaitForSecondsRealtime(waitTime);
            }
        }

        void Update()
        {
            if (debugShowStaticAd)
            {
                debugShowStaticAd = false;
                ShowStaticAd();
            }
        }

        #region FBAds

        /// <summary>
        /// Banner calls go only to the Facebook component; admob has no banner path here.
        /// </summary>
        public void LoadBannerAd()
        {
            if (!adsEnabled) return;

            fbads.LoadBannerAd();
        }

        public void ShowBannerAd()
        {
            if (!adsEnabled) return;

            // The banner is always placed at the top with no custom offset.
            fbads.ShowBannerAd(AdPosition.TOP, 0);
        }

        public void DisposeBannerAd()
        {
            if (!adsEnabled) return;

            fbads.DisposeBannerAd();
        }

        public bool IsBannerAdLoaded()
        {
            if (!adsEnabled) return false;

            return fbads.IsBannerAdLoaded();
        }

        #endregion

        #region Rewarded Video Ads

        /// <summary>
        /// Only networks whose enabled flag is set are counted. With useInterstitialAsFallback, a
        /// ready interstitial or the static ad also counts. Otherwise, the middle branch returns
        /// true whenever staticAdAndConnected is set.
        /// </summary>
        public bool IsRewardedVideoAvailable()
        {
            if (!adsEnabled) return false;

            if (useInterstitialAsFallback)
            {
                return (fbads.fbAdsEnabled && fbads.IsRewardedVideoAvailable()) ||
                    (admob.admobEnabled && admob.rewardedVideoAvailable) ||
                    IsInterstitialAdLoaded();
            }
            else if (staticAdAndConnected)
            {
                return (fbads.fbAdsEnabled && fbads.IsRewardedVideoAvailable()) ||
                    (admob.admobEnabled && admob.rewardedVideoAvailable) ||
                    staticAdAndConnected;
            }
            else
            {
                return (fbads.fbAdsEnabled && fbads.IsRewardedVideoAvailable()) ||
                    (admob.admobEnabled && admob.rewardedVideoAvailable);
            }
        }

        public void LoadRewardedVideoAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null, bool forceReload = false)
        {
            if (!adsEnabled) return;
            // Skips loading while a network has a video ready, unless forceReload is set. The
            // fallbacks don't count, so the networks are still tried while they stand in.
            if (((fbads.fbAdsEnabled && fbads.IsRewardedVideoAvailable()) ||
                (admob.admobEnabled && admob.rewardedVideoAvailable)) && !forceReload) return;

            // Both networks answer to these handlers: OK runs for the first load that succeeds,
            // and the failure handler once both networks have answered without an ad (a network
            // whose rewarded videos are disabled never answers).
            bool answered = false;
            UnityAction callbackLoadedOK_All = delegate ()
            {
                if (answered) return;
                answered = true;
                if (callbackLoadedOK != null) callbackLoadedOK();
            };
            // Example: FB fails first while admob is still loading, so this handler returns
            // because admob has not completed. When admob then loads, the OK handler runs the
            // caller's OK and sets answered; if admob also fails, this handler runs again and now
            // takes the fallback.
            UnityAction callbackLoadedKO_All = delegate ()
            {
                if (answered || (fbads.rewardedVideoAdEnabled && !fbads.rewardedVideoLoadCompleted) ||
                    !admob.rewardedVideoLoadCompleted) return;
                answered = true;

                // The caller's callbacks are handed on to LoadInterstitialAd, so OK can mean only
                // that an interstitial loaded. Both networks receive them there, so each may run
                // once per network.
                if (useInterstitialAsFallback)
                {
                    LoadInterstitialAd(callbackLoadedOK, callbackLoadedKO);
                }
                else if (callbackLoadedKO != null)
                {
                    callbackLoadedKO();
                }
            };

            fbads.LoadRewardedVideoAd(callbackLoadedOK_All, callbackLoadedKO_All, forceReload);
            admob.LoadRewardedVideoAd(callbackLoadedOK_All, callbackLoadedKO_All, forceReload);
        }

        /// <summary>
        /// Tries the Facebook component, then admob, then the fallbacks, and each step is reached
        /// only through the previous step's failure callback. With ads off, OK runs at once,
        /// granting the reward without a video.
        /// </summary>
        public void ShowRewardedVideoAd(UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            if (!adsEnabled)
            {
                if (callbackOK != null) callbackOK();
                return;
            }

            UnityAction callbackKO_All = delegate ()
            {
                if (useInterstitialAsFallback)
                {
                    // The interstitial is forced, so the adPeriod gate cannot block a reward
                    // fallback.
                    ShowInterstitialAd(true, callbackOK, callbackKO);
                }
                else if (staticAdAndConnected)
                {
                    ShowStaticAd(callbackOK);
                }
                else if (callbackKO != null)
                {
                    callbackKO();
                }
            };

            UnityAction nextCall_admob = delegate ()
            {
                admob.ShowRewardedVideoAd(callbackOK, callbackKO_All);
            };
            // If neither network is enabled, the fallbacks are tried at once.
            if (fbads.fbAdsEnabled && fbads.rewardedVideoAdEnabled)
            {
                if (admob.admobEnabled)
                {
                    fbads.ShowRewardedVideoAd(callbackOK, nextCall_admob);
                }
                else
                {
                    fbads.ShowRewardedVideoAd(callbackOK, callbackKO_All);
                }
            }
            else if (admob.admobEnabled)
            {
                admob.ShowRewardedVideoAd(callbackOK, callbackKO_All);
            }
            else
            {
                callbackKO_All();
            }
        }

        #endregion

        #region Interstitial Ads

        /// <summary>
        /// Both networks load in parallel with the same callbacks, so OK or KO can run once per
        /// network. With ads off this reports KO, unlike the show calls, which report OK.
        /// </summary>
        public void LoadInterstitialAd(UnityAction callbackLoadedOK = null, UnityAction callbackLoadedKO = null)
        {
            if (!adsEnabled)
            {
                if (callbackLoadedKO != null) callbackLoadedKO();
                return;
            }

            fbads.LoadInterstitialAd(callbackLoadedOK, callbackLoadedKO);
            admob.LoadInterstitialAd(callbackLoadedOK, callbackLoadedKO);
        }

        public void ShowInterstitialAdNoCallback()
        {
            if (!adsEnabled) return;
            ShowInterstitialAd();
        }

        /// <summary>
        /// force skips the adPeriod check. When that check refuses, OK runs with no ad, so callers
        /// carry on as if an ad had been shown.
        /// </summary>
        public void ShowInterstitialAd(bool force = false, UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            if (!adsEnabled)
            {
                if (callbackOK != null) callbackOK();
                return;
            }

            // Last step of the chain. The static ad receives only callbackOK, so the caller's KO
            // is never passed on once the static ad is chosen.
            UnityAction callbackKO_Interstitial = delegate ()
            {
                if (staticAdAndConnected)
                {
                    ShowStaticAd(callbackOK);
                }
                else if (callbackKO != null)
                {
                    callbackKO();
                }
            };

            UnityAction nextCall_admob = delegate ()
            {
                admob.ShowInterstitial(force, callbackOK, callbackKO_Interstitial);
            };

            // For example, with adPeriod 180, a second request 100 s after the last recorded
            // "show_ads" takes the else branch.
            if (force || com.lantavik.tools.CUtils.IsActionAvailable("show_ads", adPeriod))
            {
                if (fbads.fbAdsEnabled && fbads.interstitialAdEnabled)
                {
                    if (admob.admobEnabled)
                    {
                        fbads.ShowInterstitialAd(force, callbackOK, nextCall_admob);
                    }
                    else
                    {
                        fbads.ShowInterstitialAd(force, callbackOK, callbackKO_Interstitial);
                    }
                }
                else
                {
                    // When the Facebook interstitial is off, admob is asked directly, and its
                    // failure goes to the static-ad step.
                    admob.ShowInterstitial(force, callbackOK, callbackKO_Interstitial);
                }
            }
            else
            {
                DebugLog("AD PERIOD skipped");
                if (callbackOK != null) callbackOK();
            }
        }

        public void DisposeInterstitialAd()
        {
            if (!adsEnabled) return;
            fbads.DisposeInterstitialAd();
            admob.DisposeInterstitialAd();
        }

        /// <summary>
        /// Returns true whenever staticAdAndConnected is set, because the static ad can be shown in
        /// place of either network's interstitial.
        /// </summary>
        public bool IsInterstitialAdLoaded()
        {
            if (!adsEnabled) return false;

            if (staticAdAndConnected)
            {
                return (fbads.fbAdsEnabled && fbads.IsInterstitialAdLoaded()) ||
                    (admob.admobEnabled && admob.IsInterstitialAdLoaded()) ||
                    staticAdAndConnected;
            }
            else
            {
                return (fbads.fbAdsEnabled && fbads.IsInterstitialAdLoaded()) ||
                    (admob.admobEnabled && admob.IsInterstitialAdLoaded());
            }
        }

        /// <summary>
        /// Shows the modal without checking adsEnabled, then starts interstitial and rewarded loads
        /// so a network ad may be ready next time; both loads return at once when ads are off.
        /// </summary>
        public void ShowStaticAd(UnityAction callbackOK = null)
        {
            staticAdModal.ShowModal(callbackOK);

            LoadInterstitialAd();
            LoadRewardedVideoAd();
        }

        public void PreLoadAds()
        {
            // The Facebook side loads only once FB.IsInitialized is true; before that, FBAds
            // preloads on its own when its init callback fires.
            if (fbads.fbAdsEnabled && FB.IsInitialized)
            {
                fbads.PreLoadAds();
            }
            if (admob.admobEnabled)
            {
                admob.PreLoadAds();
            }
        }

        #endregion

        #region Lechuck

        /// <summary>
        /// Freezes time scale and mutes audio while the ad plays, and restores both only on the
        /// "endOk" or "endKo" events; other events are ignored. Only "endOk" records the "show_ads"
        /// time, the key the adPeriod check uses. If the API is not ready, OK runs at once.
        /// </summary>
        protected void LechuckShowInterstitial(UnityAction callbackOK = null, UnityAction callbackKO = null)
        {
            if (GameManager.instance.IsLechuckApiReady())
            {
                // Captured before setting zero so the callback can restore whatever scale was
                // active, rather than a fixed value.
                float previousTimeScale = Time.timeScale;
                Time.timeScale = 0;

                GameManager.instance.audioManager.TempMute(true);

                LeChuckAPIResponse response = GameManager.instance.lechuck.api.showInterlevelAd(delegate (InterlevelAd interlevelAd)
                {
                    if (interlevelAd.adEvent == "endOk" || interlevelAd.adEvent == "endKo")
                    {
                        if (interlevelAd.adEvent == "endOk")
                        {
                            if (callbackOK != null) callbackOK();

                            com.lantavik.tools.CUtils.SetActionTime("show_ads");
                        }
                        else if (interlevelAd.adEvent == "endKo")
                        {
                            if (callbackKO != null) callbackKO();
                        }

                        Time.timeScale = previousTimeScale;

                        GameManager.instance.audioManager.TempMute(false);
                    }

                }, "https://ads.example/video/tags.php?id=travelchef&type=desktop", true, true);
            }
            else
            {
                if (callbackOK != null) callbackOK();
            }
        }

        #endregion
    }
}
