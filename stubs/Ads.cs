// Stand-in for the ad SDKs: Unity Ads (UnityEngine.Advertisements) and Google AdMob
// (GoogleMobileAds.Api; two of its files ship in src/GoogleMobileAds). No ad network is reached: each
// ad says to the host what it showed, and an interstitial closes as soon as it is shown.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string gameId) { initialized = true; }

        // A video is watched to its end once the SDK is initialized; before that it fails.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Say("unity ad shown: " + placementId);
            showOptions.resultCallback?.Invoke(initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        // Shown once; it is then no longer loaded and closes.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Say("interstitial shown: " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; }

        public void Show()
        {
            if (loaded) Engine.Say("banner shown: " + adUnitId);
        }

        public void Hide() { Engine.Say("banner hidden: " + adUnitId); }
    }

    public class CustomNativeTemplateAd
    {
    }
}
