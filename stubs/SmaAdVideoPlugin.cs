// Stand-in for the SMA rewarded-video plug-in: it has stock unless Engine.AdsOffline, and a video
// played is reported as played to the end on the next frame.
using System;
using UnityEngine;

public class SmaAdVideoPlugin
{
    public static readonly SmaAdVideoPlugin Instance = new SmaAdVideoPlugin();

    public static event Action onSmaAdVideoInitFail;
    public static event Action onSmaAdVideoInitSuccess;
    public static event Action<bool, string, string> onSmaAdVideoCanPlayVideo;
    public static event Action onSmaAdVideoPlayComplete;
    public static event Action<long> onSmaAdVideoPlayError;
    public static event Action<long> onSmaAdVideoPlayStatus;

    public void Initialize(string zoneId, string userId)
    {
        if (Engine.AdsOffline) onSmaAdVideoInitFail?.Invoke();
        else onSmaAdVideoInitSuccess?.Invoke();
    }

    public void SetDebug(bool debug) { }

    public void CanPlayVideo() => onSmaAdVideoCanPlayVideo?.Invoke(!Engine.AdsOffline, "", "");

    public void PlayVideo()
    {
        if (Engine.AdsOffline) { onSmaAdVideoPlayError?.Invoke(1); return; }
        Engine.Print("ad: SMA video played");
        Engine.Later(() => { onSmaAdVideoPlayStatus?.Invoke(0); onSmaAdVideoPlayComplete?.Invoke(); });
    }

    public void onPause() { }
    public void onResume() { }
}
