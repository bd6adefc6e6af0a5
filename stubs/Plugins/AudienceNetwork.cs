// Stand-in for the Audience Network SDK (AudienceNetwork): a plain ad service. Ads load on the next frame (raising their
// loaded callback, or the failed one when AdStandIn.FailLoads is set: env ADS_FAIL containing "facebook"), and showing
// raises impression, complete/close callbacks on the next frame. Nothing is rendered. Only what src/ calls.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { CUSTOM, TOP }

    // Test/host-facing settings of the stand-in (not part of the SDK).
    public static class AdStandIn
    {
        public static bool FailLoads = (Environment.GetEnvironmentVariable("ADS_FAIL") ?? "").ToLowerInvariant().Contains("facebook");
    }

    public abstract class AdBase
    {
        protected readonly string placement;
        GameObject owner;
        protected bool loaded, disposed;

        protected AdBase(string placement) { this.placement = placement; }

        public void Register(GameObject owner) { this.owner = owner; }

        public void Dispose() { disposed = true; loaded = false; }

        // Callbacks stop once the ad is disposed or the object it was registered with is destroyed.
        protected void Later(Action a)
        {
            AdLoop.Next(() => { if (!disposed && owner != null) a(); });
        }

        public void LoadAd()
        {
            Debug.Log("AudienceNetwork: loading " + GetType().Name + " " + placement);
            Later(() =>
            {
                if (AdStandIn.FailLoads) { loaded = false; Failed("the stand-in has no ad to give"); }
                else { loaded = true; Loaded(); }
            });
        }

        // A loaded ad is shown once.
        protected bool TakeLoaded()
        {
            if (!loaded) return false;
            loaded = false;
            Debug.Log("AudienceNetwork: showing " + GetType().Name + " " + placement);
            return true;
        }

        protected abstract void Loaded();
        protected abstract void Failed(string error);
    }

    public class AdView : AdBase
    {
        bool shown;
        public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public Action<string> AdViewDidFailWithError;

        /// <summary>
        /// The size argument is ignored in this stub, which keeps only the placement; the Audience
        /// Network SDK uses the size to set the banner's dimensions.
        /// </summary>
        public AdView(string placement, AdSize kind) : base(placement) { }

        protected override void Loaded() { AdViewDidLoad?.Invoke(); }
        protected override void Failed(string error) { AdViewDidFailWithError?.Invoke(error); }

        public void Show(AdPosition where) { ShowAt(where.ToString()); }
        public void Show(double y) { ShowAt("y=" + y); }

        void ShowAt(string where)
        {
            if (!loaded) return;
            if (!shown) Later(() => AdViewWillLogImpression?.Invoke());
            shown = true;
            Debug.Log("AudienceNetwork: banner " + placement + " shown at " + where);
        }
    }

    public class InterstitialAd : AdBase
    {
        public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose,
            interstitialAdActivityDestroyed;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placement) : base(placement) { }

        protected override void Loaded() { InterstitialAdDidLoad?.Invoke(); }
        protected override void Failed(string error) { InterstitialAdDidFailWithError?.Invoke(error); }

        public void Show()
        {
            if (!TakeLoaded()) return;
            Later(() =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                InterstitialAdDidClose?.Invoke();
                interstitialAdActivityDestroyed?.Invoke();
            });
        }
    }

    public class RewardedVideoAd : AdBase
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdDidClick, RewardedVideoAdDidClose, rewardedVideoAdComplete,
            rewardedVideoAdWillLogImpression;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placement) : base(placement) { }

        protected override void Loaded() { RewardedVideoAdDidLoad?.Invoke(); }
        protected override void Failed(string error) { RewardedVideoAdDidFailWithError?.Invoke(error); }

        public void Show()
        {
            if (!TakeLoaded()) return;
            Later(() =>
            {
                rewardedVideoAdWillLogImpression?.Invoke();
                rewardedVideoAdComplete?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
        }
    }
}
