// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): a bottom banner and an interstitial that
// load on a later frame (or fail with Engine.AdsOffline), print when shown, and close on the frame
// after they are shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class AdRequest
    {
        public List<string> TestDevices { get; } = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() => request;
        }

        internal string Note => TestDevices.Count > 0 ? " (test device " + string.Join(",", TestDevices) + ")" : "";
    }

    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected AdRequest request;
        protected bool loaded;

        public void LoadAd(AdRequest request)
        {
            this.request = request;
            Engine.Later(() =>
            {
                if (Engine.AdsOffline) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "network unreachable" }); return; }
                loaded = true;
                Loaded();
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Loaded() { }
    }

    public class BannerView : AdBase
    {
        readonly AdSize size;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.size = size; }

        static float Density => Screen.width / 375f;
        public float GetHeightInPixels() => size.Height * Density;
        public float GetWidthInPixels() => size.Width * Density;
        protected override void Loaded() => Engine.Print("ad: AdMob banner shown" + request.Note);
    }

    public class InterstitialAd : AdBase
    {
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Print("ad: AdMob interstitial shown" + request.Note);
            Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { }
    }
}
