// The start: loads the game's scene, runs frames at 30 per second of game time paced to the real
// clock, and reads one command a line from standard input until "quit" or the end of input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace CatDiaryHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "prefs.txt";
            Engine.Seed(Environment.TickCount);
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--prefs": prefs = args[++i]; break;
                    case "--seed": Engine.Seed(int.Parse(args[++i])); break;
                    case "--version": Application.version = args[++i]; break;
                    case "--ads-offline": Engine.AdsOffline = true; break;
                    default: Console.Error.WriteLine("usage: [--prefs FILE] [--seed N] [--version X.Y.Z] [--ads-offline]"); return 2;
                }
            }
            var session = new Session(prefs);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!session.Execute(line)) return 0;
            session.Execute("quit");
            return 0;
        }
    }

    /// <summary>One loaded game: the scene, its clock and the player's commands.</summary>
    public class Session
    {
        const float Step = 1f / 30;
        readonly Stopwatch clock = Stopwatch.StartNew();
        double gameTime;
        bool paused, ended;
        static readonly Vector3 Touch = new Vector3(375, 667, 0);

        /// <param name="beforeLoad">Runs after the scene is built and before it loads.</param>
        public Session(string prefsFile, Action beforeLoad = null)
        {
            PlayerPrefs.LoadFile(prefsFile);
            Scene.Build();
            beforeLoad?.Invoke();
            Engine.Load();
            Frames(1);
        }

        /// <summary>Runs n frames, each paced to the real clock.</summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Engine.Frame(Step);
                Engine.SetPointer(Engine.PointerTarget, Input.mousePosition, false, Input.GetMouseButton(0), false);
                gameTime += Step;
                Pace();
            }
        }

        void Pace()
        {
            double ahead = gameTime - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            else gameTime = clock.Elapsed.TotalSeconds;
        }

        /// <summary>Returns false once the game has ended.</summary>
        public bool Execute(string line)
        {
            if (ended) return false;
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    double seconds = double.Parse(arg, CultureInfo.InvariantCulture);
                    if (paused) { gameTime += seconds; Pace(); }
                    else Frames((int)Math.Round(seconds * 30));
                    break;
                case "tap":
                    if (Target(arg) is GameObject t)
                    {
                        Engine.SetPointer(t, Touch, true, true, false);
                        Frames(1);
                        Engine.SetPointer(t, Touch, false, false, true);
                        Frames(1);
                        Engine.SetPointer(null, Touch, false, false, false);
                    }
                    break;
                case "swipe":
                    if (Target(arg) is GameObject s)
                    {
                        Engine.SetPointer(s, Touch, true, true, false);
                        Frames(1);
                        for (int i = 1; i <= 3; i++) { Engine.SetPointer(s, Touch + new Vector3(0, 25 * i, 0), false, true, false); Frames(1); }
                        Engine.SetPointer(s, Touch + new Vector3(0, 100, 0), false, false, true);
                        Frames(1);
                        Engine.SetPointer(null, Touch, false, false, false);
                    }
                    break;
                case "click":
                    if (Target(arg)?.GetComponent<Button>() is Button b)
                    {
                        try
                        {
                            if (!b.Click()) Engine.Print($"click: {arg} does not respond");
                        }
                        catch (Exception e) { Engine.Report(e); }
                        Frames(1);
                    }
                    else Engine.Print($"click: no button {arg}");
                    break;
                case "show":
                    foreach (var go in Engine.Hierarchy().Where(g => g.activeInHierarchy))
                        foreach (var text in go.GetComponents().OfType<Text>().Where(x => x.enabled))
                            Engine.Print($"{go.name}: {text.text.Replace("\n", "\\n")}");
                    break;
                case "inspect":
                    if (Target(arg) is GameObject o) Inspect(o);
                    break;
                case "pause":
                    if (!paused) { paused = true; Engine.Pause(true); }
                    break;
                case "resume":
                    if (paused) { paused = false; Engine.Pause(false); Frames(1); }
                    break;
                case "quit":
                    if (!paused) Engine.Pause(true);
                    Engine.Quit();
                    ended = true;
                    return false;
                default:
                    Engine.Print($"unknown command: {parts[0]} (wait S, tap, swipe, click, show, inspect NAME, pause, resume, quit)");
                    break;
            }
            return true;
        }

        /// <summary>A name, or a path of names (FoodList/niboshi), each with [k] to pick the k-th (from 1, in hierarchy order).</summary>
        public static GameObject Find(string path)
        {
            List<GameObject> found = null;
            foreach (var segment in path.Split('/'))
            {
                var m = Regex.Match(segment, @"^(.*?)(?:\[(\d+)\])?$");
                string name = m.Groups[1].Value;
                var candidates = found == null
                    ? Engine.Hierarchy().Where(g => g.name == name).ToList()
                    : found.SelectMany(g => g.transform.Cast<Transform>()).Select(t => t.gameObject).Where(g => g.name == name).ToList();
                if (m.Groups[2].Success) candidates = candidates.Skip(int.Parse(m.Groups[2].Value) - 1).Take(1).ToList();
                found = candidates;
            }
            return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
        }

        static GameObject Target(string path)
        {
            var go = Find(path);
            if (go == null) Engine.Print($"no object {path}");
            return go;
        }

        static void Inspect(GameObject go)
        {
            var t = go.transform;
            var size = t is RectTransform r ? r.sizeDelta : Vector2.zero;
            var lines = new List<string> { $"{go.name}: active={go.activeInHierarchy} (self {go.activeSelf}) position={t.position} local={t.localPosition} size={size} scale={t.localScale} rotation={t.rotation}" };
            foreach (var c in go.GetComponents())
            {
                switch (c)
                {
                    case Text x: lines.Add($"  text: {x.text.Replace("\n", "\\n")} (enabled {x.enabled})"); break;
                    case Image x: lines.Add($"  image: sprite={x.sprite?.name ?? "(none)"} color={x.color} enabled={x.enabled}"); break;
                    case Button x: lines.Add($"  button: enabled={x.enabled} interactable={x.interactable}"); break;
                    case SkeletonAnimation x: lines.Add($"  animation: {x.AnimationName} loop={x.loop} playing={x.state?.current ?? "(none)"} data={x.skeletonDataAsset?.name ?? "(none)"}"); break;
                    case Rigidbody x: lines.Add($"  velocity: {x.velocity} gravity={x.useGravity} kinematic={x.isKinematic}"); break;
                    case AudioSource x: lines.Add($"  audio: clip={x.clip?.name ?? "(none)"} mute={x.mute}"); break;
                    case tk2dSprite x: lines.Add($"  sprite: {x.spriteName} color={x.color}"); break;
                }
            }
            foreach (var l in lines) Engine.Print(l);
        }
    }
}
