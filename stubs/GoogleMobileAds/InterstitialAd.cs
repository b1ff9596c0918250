// Stand-in for the ad network's interstitial ads (GoogleMobileAds.Api): a request loads one second
// later on the main loop when the device is online and fails otherwise; Show prints the ad, which
// opens at once and closes a frame later.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>
        /// The request's contents are not read; the real SDK sends the request's targeting with the
        /// load.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Engine.Print("ads", "request " + adUnitId);
            Engine.Post(1f, () =>
            {
                if (destroyed) return;
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Engine.Print("ads", "failed to load " + adUnitId);
                    // Being offline is the only failure here, always with this message; the real
                    // SDK reports whichever error occurred.
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                    return;
                }
                loaded = true;
                Engine.Print("ads", "loaded " + adUnitId);
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded && !destroyed;

        public void Show()
        {
            if (!IsLoaded()) return;
            Engine.Print("ads", "show interstitial " + adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Engine.Post(1f / 60, () =>
            {
                Engine.Print("ads", "closed " + adUnitId);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
