// Stand-in for the nend ad SDK (NendUnityPlugin.AD): the full-screen ad reports each load on a
// later frame and loads the next one after each Show; the banner reports a failed load through
// its scene-wired event. With Engine.AdsOffline nothing loads.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NendUnityPlugin.AD
{
    public class NendAdInterstitialLoadEventArgs : EventArgs { }

    public class NendAdInterstitial
    {
        public static readonly NendAdInterstitial Instance = new NendAdInterstitial();
        public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
        bool loaded;

        public void Load(string apiKey, string spotId) => Fetch();

        void Fetch()
        {
            if (Engine.AdsOffline) return;
            Engine.Later(() => { loaded = true; AdLoaded?.Invoke(this, new NendAdInterstitialLoadEventArgs()); });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Print("ad: nend interstitial shown");
            Fetch();
        }
    }

    public class NendAdBanner : MonoBehaviour
    {
        public UnityEvent AdFailedToReceive = new UnityEvent();

        void Start()
        {
            if (Engine.AdsOffline) Engine.Later(AdFailedToReceive.Invoke);
            else Engine.Print("ad: nend banner shown");
        }
    }
}
