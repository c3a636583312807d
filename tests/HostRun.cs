// Starts the host as its own process with its own prefs file and commands, as a player would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CatDiary.Tests
{
    /// <summary>
    /// The host program runs as a child process fed with a prefs file and a command script. After
    /// it exits, this keeps everything it printed and every pref it saved, for assertions.
    /// </summary>
    public class HostRun
    {
        public string Output;
        public Dictionary<string, (string type, string value)> Prefs = new Dictionary<string, (string, string)>();

        /// <summary>
        /// Gives -1 when the key is absent or was not saved as an int, so a test can tell a missing
        /// or retyped key from a stored 0.
        /// </summary>
        public int Int(string key) => Prefs.TryGetValue(key, out var v) && v.type == "int" ? int.Parse(v.value) : -1;

        /// <summary>The prefs of a player who has finished the tutorial, today, with nothing pending.</summary>
        public static List<(string, object)> Played(params (string, object)[] more)
        {
            var list = new List<(string, object)>
            {
                ("tutorial_status", 1), ("operating_day", DateTime.Now.Day), ("operating_total_days", 2),
                ("trash_last_update", Now), ("user_money", 0),
            };
            // An entry in more replaces the default with the same key. For example,
            // Played(("user_money", 100)) starts the player with 100 coins instead of 0.
            foreach (var m in more) { list.RemoveAll(p => p.Item1 == m.Item1); list.Add(m); }
            return list;
        }

        /// <summary>
        /// Unix seconds in UTC, the unit the prefs use for trash_last_update. Tests subtract from
        /// it to pretend the player was away.
        /// </summary>
        public static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static HostRun Start(IEnumerable<(string key, object value)> prefs, string commands, params string[] args)
        {
            // Each run gets its own file, so parallel runs never share saved state.
            string file = Path.Combine(Path.GetTempPath(), "catdiary-test-" + Guid.NewGuid().ToString("N") + ".txt");
            // Writes the same tab-separated line that PlayerPrefs.LoadFile reads. An int or float
            // value is tagged as such, and any other value is tagged string.
            File.WriteAllLines(file, (prefs ?? new List<(string, object)>()).Select(p =>
                $"{p.key}\t{(p.value is int ? "int" : p.value is float ? "float" : "string")}\t{p.value}"));
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "CatDiaryHost.dll"));
            info.ArgumentList.Add("--prefs");
            info.ArgumentList.Add(file);
            foreach (var a in args) info.ArgumentList.Add(a);
            using var p = Process.Start(info);
            // Semicolons in the script become separate command lines, and the appended quit ends
            // the host. Closing stdin afterwards signals that no more commands follow.
            p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
            p.StandardInput.Close();
            // Stdout is drained to its end before WaitForExit. Waiting first could stall the run
            // if the host filled the pipe buffer while nobody was reading.
            var run = new HostRun { Output = p.StandardOutput.ReadToEnd() };
            p.WaitForExit();
            // These are the prefs as the host saved them on exit, read back in the same key, type
            // and value layout.
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                run.Prefs[parts[0]] = (parts[1], parts[2]);
            }
            File.Delete(file);
            return run;
        }

        /// <summary>Asserts that the lines appear in the output in this order.</summary>
        public void Saw(params string[] lines)
        {
            // Each search starts just past the previous match. A line listed twice must therefore
            // occur twice, in that order.
            int at = 0;
            foreach (var l in lines)
            {
                int i = Output.IndexOf(l, at, StringComparison.Ordinal);
                Xunit.Assert.True(i >= 0, $"missing, in order: {l}\n--- output ---\n{Output}");
                at = i + l.Length;
            }
        }
    }
}
