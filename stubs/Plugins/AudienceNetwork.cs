// Stand-in for the Audience Network SDK (AudienceNetwork): a plain ad service. Ads load on the next frame (raising their
// loaded callback, or the failed one when AdStandIn.FailLoads is set: env ADS_FAIL containing "facebook"), and showing
// raises impression, complete/close callbacks on the next frame. Nothing is rendered. Only what src/ calls.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { CUSTOM, TOP, BOTTOM }

    // Test/host-facing settings of the stand-in (not part of the SDK).
    public static class AdStandIn
    {
        public static bool FailLoads = (Environment.GetEnvironmentVariable("ADS_FAIL") ?? "").ToLowerInvariant().Contains("facebook");
        public static string FailError = "No fill";
    }

    public abstract class AdBase
    {
        public readonly string placementId;
        GameObject owner;
        protected bool loaded, disposed;

        protected AdBase(string placementId) { this.placementId = placementId; }

        public void Register(GameObject gameObject) { owner = gameObject; }

        public void Dispose() { disposed = true; loaded = false; }

        // Callbacks stop once the ad is disposed or the object it was registered with is destroyed.
        protected void Later(Action a)
        {
            bool registered = !ReferenceEquals(owner, null);
            AdLoop.Next(() => { if (!disposed && (!registered || owner != null)) a(); });
        }

        public void LoadAd()
        {
            Debug.Log("AudienceNetwork: loading " + GetType().Name + " " + placementId);
            Later(() =>
            {
                if (AdStandIn.FailLoads) { loaded = false; Failed(AdStandIn.FailError); }
                else { loaded = true; Loaded(); }
            });
        }

        // A loaded ad is shown once.
        protected bool TakeLoaded()
        {
            if (!loaded || disposed) return false;
            loaded = false;
            Debug.Log("AudienceNetwork: showing " + GetType().Name + " " + placementId);
            return true;
        }

        protected abstract void Loaded();
        protected abstract void Failed(string error);
    }

    public class AdView : AdBase
    {
        public bool shown;
        public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public Action<string> AdViewDidFailWithError;

        public AdView(string placementId, AdSize size) : base(placementId) { }

        protected override void Loaded() { AdViewDidLoad?.Invoke(); }
        protected override void Failed(string error) { AdViewDidFailWithError?.Invoke(error); }

        public bool Show(AdPosition position) { return ShowAt(position.ToString()); }
        public bool Show(double y) { return ShowAt("y=" + y); }

        bool ShowAt(string where)
        {
            if (!loaded || disposed) return false;
            if (!shown) Later(() => AdViewWillLogImpression?.Invoke());
            shown = true;
            Debug.Log("AudienceNetwork: banner " + placementId + " shown at " + where);
            return true;
        }
    }

    public class InterstitialAd : AdBase
    {
        public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose,
            interstitialAdActivityDestroyed;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId) : base(placementId) { }

        protected override void Loaded() { InterstitialAdDidLoad?.Invoke(); }
        protected override void Failed(string error) { InterstitialAdDidFailWithError?.Invoke(error); }

        public bool Show()
        {
            if (!TakeLoaded()) return false;
            Later(() =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                InterstitialAdDidClose?.Invoke();
                interstitialAdActivityDestroyed?.Invoke();
            });
            return true;
        }
    }

    public class RewardedVideoAd : AdBase
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdDidClick, RewardedVideoAdDidClose, rewardedVideoAdComplete,
            rewardedVideoAdWillLogImpression;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placementId) : base(placementId) { }

        protected override void Loaded() { RewardedVideoAdDidLoad?.Invoke(); }
        protected override void Failed(string error) { RewardedVideoAdDidFailWithError?.Invoke(error); }

        public bool Show()
        {
            if (!TakeLoaded()) return false;
            Later(() =>
            {
                rewardedVideoAdWillLogImpression?.Invoke();
                rewardedVideoAdComplete?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
            return true;
        }
    }
}
