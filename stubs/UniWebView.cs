// Stand-in for the UniWebView plug-in: loads a local page from disk on the frame after it starts
// (any other address fails, as there is no network), and prints when it is shown or hidden; when
// shown it asks for its edge insets.
using System;
using System.IO;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    /// <summary>A page under StreamingAssets, or any other address.</summary>
    public string url;

    void Start() => Engine.Later(() =>
    {
        string file = Path.Combine(Application.streamingAssetsPath, url ?? "");
        bool ok = url != null && !url.Contains("://") && File.Exists(file);
        OnLoadComplete?.Invoke(this, ok, ok ? null : "cannot reach " + url);
    });

    public void Show()
    {
        var insets = InsetsForScreenOreitation?.Invoke(this, UniWebViewOrientation.Portrait);
        Engine.Print($"web view: shown {url}" + (insets == null ? "" : $" insets top={insets.top} bottom={insets.bottom}"));
    }

    public void Hide() => Engine.Print($"web view: hidden {url}");
}
