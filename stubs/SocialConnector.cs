// Stand-in for the SocialConnector plug-in: prints what would be shared.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string text, string url, string imagePath) =>
        Engine.Print($"share: {text} | url: {url ?? "(none)"} | image: {imagePath}");
}
