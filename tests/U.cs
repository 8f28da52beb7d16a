using System;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using Xunit;

// Small helpers shared by the tests: typed commands, what the screen shows, and captured logs.
static class U
{
    public const string G = "Canvas/GraphSettings";
    public const string P = "Canvas/SpeakerPanel";
    public const string W = "Canvas/WallPanel";
    public const string T = "Canvas/SpeakerTable";

    // Runs typed commands, one a line; a command the program refuses fails the test.
    public static string Run(Session s, params string[] lines)
    {
        var sb = new StringBuilder();
        foreach (string line in lines)
        {
            string output = s.Run(line);
            Assert.False(output.StartsWith("error:"), line + " -> " + output);
            sb.AppendLine(output);
        }
        return sb.ToString();
    }

    public static PointSource[] Speakers(Session s) =>
        s.Scene.Sources.pooledObjects.Where(p => p != null && p.gameObject.activeSelf).ToArray();

    public static Wall[] Walls(Session s) =>
        s.Scene.Surfaces.pooledObjects.OfType<Wall>().Where(w => w.gameObject.activeSelf).ToArray();

    public static bool Shown(Session s, string path) => s.Find(path).activeInHierarchy;

    // The text of an input field, of a number field's input, or of a label.
    public static string Text(Session s, string path)
    {
        GameObject go = s.Find(path);
        if (go.GetComponent<IncDecFieldSimple>() != null)
        {
            go = s.Find(path + "/inputField");
        }
        return go.GetComponent<TMP_InputField>()?.text ?? go.GetComponent<TMP_Text>().text;
    }

    public static Color Colour(Session s, string path) => s.Find(path).GetComponent<UnityEngine.UI.Graphic>().color;

    public static string Material(Component c) => c.GetComponent<Renderer>().material.name;

    // Each bar in dB above the graph's minimum SPL.
    public static float[] Db(Session s)
    {
        PlayerPreferences prefs = s.Scene.Prefs;
        float chart = prefs.PlotHeight * 1080f;
        return s.Scene.Graph.bars.Select(b => b.Bar.rectTransform.sizeDelta.y / chart * prefs.SPLRangeToPlot).ToArray();
    }

    public static string[] BarLabels(Session s) =>
        s.Scene.Graph.bars.Select(b => b.Label.text.Replace("\n", " ").Trim()).ToArray();

    public static string YLabels(Session s) =>
        s.Run("show").Split('\n').First(l => l.StartsWith("graph")).Split("y labels: ")[1].Trim();

    // A wall as its two ends, in a fixed order, e.g. "(0.0, 8.0)-(12.0, 8.0)".
    public static string Ends(Surface w)
    {
        string[] ends = { P2(w.CalculateStartPoint()), P2(w.CalculateEndPoint()) };
        Array.Sort(ends, StringComparer.Ordinal);
        return ends[0] + "-" + ends[1];
    }

    static string P2(Vector2 v) => FormattableString.Invariant($"({Math.Round(v.x, 1) + 0.0:F1}, {Math.Round(v.y, 1) + 0.0:F1})");

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

    // What the program writes to the error stream (its log) while the action runs.
    public static string Log(Action action)
    {
        TextWriter old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "subtests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}

// Scene tests leave no objects or event listeners behind (other tests build no scene).
public abstract class SceneTests : IDisposable
{
    public void Dispose()
    {
        EngineHost.Reset();
        foreach (var f in typeof(GlobalEventManager).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            f.SetValue(null, null);
        }
    }
}
