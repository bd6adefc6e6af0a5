// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api, AdMob): a plain ad service. Ads load on the next frame
// (OnAdLoaded, or OnAdFailedToLoad when AdStandIn.FailLoads is set: env ADS_FAIL containing "admob"), and showing raises
// OnAdOpening, OnAdRewarded (rewarded video) and OnAdClosed on the next frame. Nothing is rendered. Only what src/ calls.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    // Test/host-facing settings of the stand-in (not part of the SDK).
    public static class AdStandIn
    {
        public static bool FailLoads = (Environment.GetEnvironmentVariable("ADS_FAIL") ?? "").ToLowerInvariant().Contains("admob");
    }

    public static class MobileAds
    {
        public static void Initialize(string app) { Debug.Log("MobileAds: initialized " + app); }
        public static void SetiOSAppPauseOnBackground(bool on) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected string unit;
        protected bool loaded, destroyed;

        public bool IsLoaded() { return loaded; }

        protected void Later(Action a) { AdLoop.Next(() => { if (!destroyed) a(); }); }

        protected void Load(string unit)
        {
            this.unit = unit;
            loaded = false;
            Debug.Log("MobileAds: loading " + GetType().Name + " " + unit);
            Later(() =>
            {
                if (AdStandIn.FailLoads) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "the stand-in has no ad to give" });
                else { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            });
        }

        // A loaded ad is shown once: opening, then what the ad kind adds, then closed.
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            Debug.Log("MobileAds: showing " + GetType().Name + " " + unit);
            Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Shown();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Shown() { }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string unit) { this.unit = unit; }
        public void LoadAd(AdRequest ask) { Load(unit); }
        public void Destroy() { destroyed = true; loaded = false; }
    }

    // One shared instance, so handlers added to it stay attached across loads (as the SDK's); a fresh app start gets a new one.
    public class RewardBasedVideoAd : AdBase
    {
        static RewardBasedVideoAd instance;
        static int generation;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                int g = AdLoop.Ensure();
                if (instance == null || generation != g) { instance = new RewardBasedVideoAd(); generation = g; }
                return instance;
            }
        }
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest ask, string unit) { Load(unit); }

        protected override void Shown() { OnAdRewarded?.Invoke(this, new Reward()); }
    }
}
