/*
 * The engine's part at run time: runs frames, turns typed commands into clicks, keys and mouse
 * moves, and prints what the screen would show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Session
{
    public readonly Scene Scene;

    /// <summary>
    /// Every command named here is handled in Execute; help works as well, even though it is not
    /// listed.
    /// </summary>
    public const string Help = "commands: click PATH | hover PATH | type PATH TEXT | pick PATH N | slide PATH VALUE | "
        + "key ACTION | hold KEY [N] | mouse DX DY | frames N | show [PATH] | quit";

    public Session()
    {
        // A new scene starts from a clean engine and no listeners left from an earlier one.
        EngineHost.Reset();
        // Every public static field of GlobalEventManager is set to null, which drops whatever
        // listeners its delegate fields held from a previous session.
        foreach (var f in typeof(GlobalEventManager).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            f.SetValue(null, null);
        }
        // Order: build the scene, load it into the engine, then run one frame, so the first show
        // already reflects one frame's work.
        Scene = SceneBuilder.Build();
        EngineHost.LoadScene();
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Program's read loop stops once this is true.
    /// </summary>
    public bool Quit => Application.QuitRequested;

    /// <summary>
    /// Runs one typed command and returns what it prints; a frame runs after it.
    /// </summary>
    public string Run(string line)
    {
        // Splitting drops empty entries, so repeated spaces do no harm. A line whose first word
        // starts with # is ignored and prints nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        try
        {
            // Frames run only after a command succeeds. A CommandException returns its message and
            // runs no frame; any other exception is not caught here.
            string output = Execute(words[0], words.Skip(1).ToArray(), out int frames);
            for (int i = 0; i < frames; i++)
            {
                EngineHost.RunFrame();
            }
            return output;
        }
        catch (CommandException e)
        {
            return "error: " + e.Message;
        }
    }

    class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    string Execute(string command, string[] args, out int frames)
    {
        // One frame runs after each command unless the case below changes this count.
        frames = 1;
        switch (command)
        {
            case "click":
            case "hover":
                GameObject target = Find(Arg(args, 0, "PATH"));
                if (!target.activeInHierarchy)
                {
                    throw new CommandException(target.name + " is not on screen");
                }
                // The pointer events go in this order: enter, down, up, click, exit. Each is sent
                // to every component on the target object itself, not to its parents. A hover
                // sends the enter event only, with no exit.
                var data = new PointerEventData();
                Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
                if (command == "hover")
                {
                    return "";
                }
                Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                Send<IPointerExitHandler>(target, h => h.OnPointerExit(data));
                return "";
            case "type":
                var field = Widget<TMP_InputField>(Arg(args, 0, "PATH"));
                // The words after the path are joined with single spaces, so runs of spaces in the
                // typed text collapse.
                field.SimulateTyping(string.Join(" ", args.Skip(1)));
                return "";
            case "pick":
                // The number is truncated toward zero, so "2.7" picks option 2.
                Widget<TMP_Dropdown>(Arg(args, 0, "PATH")).value = (int)Number(Arg(args, 1, "N"));
                return "";
            case "slide":
                Widget<Slider>(Arg(args, 0, "PATH")).value = Number(Arg(args, 1, "VALUE"));
                return "";
            case "key":
                string action = Arg(args, 0, "ACTION");
                if (!Scene.PlayerInput.TriggerAction(action))
                {
                    throw new CommandException("no action " + action + " in the current action map");
                }
                return "";
            case "hold":
                // Key names are matched without regard to case. The error message can use args[0]
                // because Arg has already checked that it exists.
                if (!Enum.TryParse(Arg(args, 0, "KEY"), true, out KeyCode key))
                {
                    throw new CommandException("unknown key " + args[0]);
                }
                // For example, "hold W 30" runs 30 frames with W down and then releases W with no
                // frame after it; frames is reset to 0 so that Run adds none.
                frames = args.Length > 1 ? (int)Number(args[1]) : 1;
                EngineHost.SetKey(key, true);
                for (int i = 0; i < frames; i++)
                {
                    EngineHost.RunFrame();
                }
                EngineHost.SetKey(key, false);
                frames = 0;
                return "";
            case "mouse":
                // The view turns in the first frame; scripts that run before the camera see it in the next.
                EngineHost.SetMouseDelta(new Vector2(Number(Arg(args, 0, "DX")), Number(Arg(args, 1, "DY"))));
                frames = 2;
                return "";
            case "frames":
                // The count is truncated; zero or a negative number runs no frames.
                frames = (int)Number(Arg(args, 0, "N"));
                return "";
            case "show":
                // Showing runs no frame, so it never changes the state it prints.
                frames = 0;
                return args.Length == 0 ? Screen() : Detail(Find(args[0]));
            case "quit":
                frames = 0;
                Application.Quit();
                return "";
            case "help":
                frames = 0;
                return Help;
            default:
                throw new CommandException("unknown command " + command + "; " + Help);
        }
    }

    static string Arg(string[] args, int i, string name)
    {
        if (args.Length <= i)
        {
            throw new CommandException("missing " + name);
        }
        return args[i];
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string text)
    {
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            throw new CommandException("not a number: " + text);
        }
        return value;
    }

    /// <summary>
    /// The handlers are copied into a list before any call, so a handler that adds or removes
    /// components does not disturb the loop.
    /// </summary>
    static void Send<T>(GameObject target, Action<T> call) where T : class
    {
        foreach (T handler in target.GetComponents<Component>().OfType<T>().ToList())
        {
            call(handler);
        }
    }

    /// <summary>
    /// Finds an object by names from a root, separated by "/"; a number after a name picks the Nth
    /// (from 1) of the same-named children.
    /// </summary>
    public GameObject Find(string path)
    {
        // For example, "Canvas/Tools/MoveTool" walks down by name from the scene roots;
        // "A/Row/2/Text" takes the second child named Row. A segment made only of digits right
        // after a name is always read as that name's index.
        string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        List<Transform> candidates = EngineHost.SceneRoots().Select(g => g.transform).ToList();
        Transform current = null;
        for (int i = 0; i < parts.Length; i++)
        {
            List<Transform> named = candidates.Where(t => t.name == parts[i]).ToList();
            int pick = 1;
            if (i + 1 < parts.Length && int.TryParse(parts[i + 1], out int n))
            {
                pick = n;
                i++;
            }
            // An index of 0 or less, or one beyond the number of same-named objects, is an error.
            if (named.Count < pick || pick < 1)
            {
                throw new CommandException("no object " + path);
            }
            current = named[pick - 1];
            candidates = Children(current).ToList();
        }
        // Reached with an empty path, such as "/" or "".
        if (current == null)
        {
            throw new CommandException("no object " + path);
        }
        return current.gameObject;
    }

    // The widget on the object, or on the first child that has one (an IncDec field's input).
    T Widget<T>(string path) where T : Component
    {
        GameObject target = Find(path);
        // Looks at the object itself first and then at its direct children only, taking the first
        // child that has the widget.
        T widget = target.GetComponent<T>() ?? Children(target.transform).Select(c => c.GetComponent<T>()).FirstOrDefault(w => w != null);
        if (widget == null)
        {
            throw new CommandException(target.name + " has no " + typeof(T).Name);
        }
        // An input inside a hidden window cannot be typed into, just as a hidden object cannot be
        // clicked.
        if (!widget.gameObject.activeInHierarchy)
        {
            throw new CommandException(target.name + " is not on screen");
        }
        return widget;
    }

    /// <summary>
    /// Yields direct children only, in index order.
    /// </summary>
    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            yield return t.GetChild(i);
        }
    }

    static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
    static string V(Vector2 v) => "(" + F(v.x) + ", " + F(v.y) + ")";
    // Rounded first, and + 0.0 turns a negative zero into zero, so -0.001 prints as 0.00.
    static string F(float f, string format = "F2") =>
        (Math.Round(f, int.Parse(format.Substring(1))) + 0.0).ToString(format, CultureInfo.InvariantCulture);

    // Everything a person would see.
    string Screen()
    {
        var sb = new StringBuilder();
        var p = Scene.Player;
        var prefs = Scene.Prefs;
        sb.AppendLine($"mode {p.GetPlayerMode()}, tool {p.GetPlayerTool()}, units {prefs.DistanceUnits}, cursor {Cursor.lockState}");
        Vector3 look = Scene.Camera.transform.rotation.eulerAngles;
        // eulerAngles.x lies in 0–360, so values above 180 are shifted down to show pitch as
        // signed; for example, 350 prints as -10.
        sb.AppendLine($"player at {V(prefs.PlayerPosition)}, looking yaw {F(look.y, "F0")} pitch {F(look.x > 180 ? look.x - 360 : look.x, "F0")}");
        sb.AppendLine("reticle: " + (Scene.Player.reticle.enabled ? Reticle() : "hidden"));
        sb.AppendLine("tools: " + string.Join(" ", Scene.Tools.Select(t => t.isOn ? "[" + t.name + "]" : t.name)));
        // Windows are listed in the order Build created them, and only those active in the
        // hierarchy.
        foreach (GameObject window in Scene.Windows.Where(w => w.activeInHierarchy))
        {
            Tree(sb, window.transform, 0, false);
        }
        Graph(sb);
        sb.AppendLine("speakers:");
        // Speakers are filtered on activeSelf, and null pool entries are skipped.
        foreach (PointSource source in Scene.Sources.pooledObjects.Where(s => s != null && s.gameObject.activeSelf))
        {
            sb.AppendLine("  " + Describe(source));
        }
        sb.AppendLine("walls:");
        // OfType<Wall> keeps only walls, whatever else the surface pool holds.
        foreach (Surface surface in Scene.Surfaces.pooledObjects.OfType<Wall>().Where(w => w.gameObject.activeSelf))
        {
            sb.AppendLine("  " + Describe(surface));
        }
        Roof roof = Scene.Surfaces.roof;
        sb.Append("roof: " + (roof.gameObject.activeSelf ? "on at " + F(roof.GetHeight()) + " m" : "off"));
        return sb.ToString();
    }

    string Reticle()
    {
        Transform cam = Scene.Camera.transform;
        // Casts 100 units along the camera's forward direction.
        if (!Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, 100f))
        {
            return "nothing";
        }
        GameObject go = hit.transform.gameObject;
        string what = go.GetComponent<PointSource>() is PointSource s ? "speaker \"" + s.speakerName + "\""
            : go.GetComponent<Surface>() is Surface w && !(w is SurfaceFloor) && !(w is Roof) ? "wall \"" + w.GetSurfaceName() + "\""
            : go.name.ToLower();
        return what + " at " + V(hit.point);
    }

    static string Describe(PointSource s)
    {
        var presets = SpeakerPartSelector.SharedInstance.modelToModels[s.GetSpeakerModel()].presetList;
        // A preset index past the end of the model's list prints as "?".
        string preset = s.GetPreset() < presets.Count ? presets[s.GetPreset()].presetName : "?";
        string material = s.GetComponent<Renderer>().material?.name;
        return $"#{s.GetSpeakerNum()} \"{s.speakerName}\" {s.GetSpeakerModel()} preset \"{preset}\" at {V(s.transform.position)} "
            + $"{s.GetSubMode()} volume {F(s.volume)} delay {F(s.DelayVal)} ms{(s.muted ? " MUTED" : "")}"
            + $"{(s.phaseInverted ? " PHASE-INVERTED" : "")} [{material}]";
    }

    static string Describe(Surface w)
    {
        string material = w.GetComponent<Renderer>().material?.name;
        return $"#{w.GetWallNum()} \"{w.GetSurfaceName()}\" from {V(w.CalculateStartPoint())} to {V(w.CalculateEndPoint())} "
            + $"height {F(w.transform.localScale.y)} [{material}]";
    }

    void Graph(StringBuilder sb)
    {
        NewGraph graph = Scene.Graph;
        // The chart's full height in pixels; for example, 0.3 × 1080 = 324.
        float chartHeight = Scene.Prefs.PlotHeight * Scene.Canvas.GetComponent<CanvasScaler>().referenceResolution.y;
        // GetYLabelVal(0, 1) is used as the bottom of the scale and GetYLabelVal(1, 1) as its top.
        float min = graph.GetYLabelVal(0, 1);
        float top = graph.GetYLabelVal(1, 1);
        // Only active children of Labels that have text are listed, so the hidden templates are
        // left out.
        var labels = Children(Children(graph.transform).First(c => c.name == "Labels")).Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<TMP_Text>()).Where(t => t != null).Select(t => t.text);
        sb.AppendLine("graph (dB SPL at the listener), y labels: " + string.Join(" ", labels));
        foreach (GraphBar bar in graph.bars.Where(b => b != null))
        {
            float h = bar.Bar.rectTransform.sizeDelta.y;
            string label = bar.Label.text.Replace("\n", " ").Trim();
            // dB = min + h / chartHeight × (top − min); for example, min 60, top 120, chart 324
            // and h 162 give 60 + 0.5 × 60 = 90.0, drawn as 20 × 162 / 324 = 10 #s. A height of 0
            // or less prints as below the lowest label.
            string db = h > 0 ? F(min + h / chartHeight * (top - min), "F1") : "below " + F(min, "F0");
            sb.AppendLine($"  {label,-12} {new string('#', (int)Math.Round(20 * h / chartHeight))} {db} (bar {F(h, "F1")})");
        }
    }

    // One line per widget, indented by depth; containers show their name.
    static void Tree(StringBuilder sb, Transform t, int depth, bool detail)
    {
        string line = Widget(t.gameObject, detail, out bool leaf);
        sb.AppendLine(new string(' ', 2 * depth) + line);
        if (leaf && !detail)
        {
            return;
        }
        foreach (Transform child in Children(t).Where(c => c.gameObject.activeSelf))
        {
            Tree(sb, child, depth + 1, detail);
        }
    }

    /// <summary>
    /// The checks run in this order, so an IncDec field prints as one line and its inner input and
    /// buttons are not listed. Toggles and buttons are leaves except in detail, and an object with
    /// no matching widget counts as a container ending in "/".
    /// </summary>
    static string Widget(GameObject go, bool detail, out bool leaf)
    {
        leaf = true;
        string name = go.name;
        var parts = new List<string>();
        if (go.GetComponent<IncDecFieldSimple>() is IncDecFieldSimple number)
        {
            var input = SceneBuilder.Get<TMP_InputField>(number, "inputField");
            parts.Add(name + ": " + input.text + (input.interactable ? "" : " (locked)"));
        }
        else if (go.GetComponent<TMP_InputField>() is TMP_InputField input)
        {
            parts.Add(name + ": \"" + input.text + "\"" + (input.interactable ? "" : " (locked)"));
        }
        else if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            // A value outside the option list prints an empty choice.
            string chosen = dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
            parts.Add(name + ": " + chosen + " (" + string.Join(", ", dropdown.options.Select((o, i) => i + " " + o.text)) + ")");
        }
        else if (go.GetComponent<Toggle>() is Toggle toggle)
        {
            parts.Add((toggle.isOn ? "[x] " : "[ ] ") + name);
            leaf = !detail;
        }
        else if (go.GetComponent<Button>() is Button button)
        {
            parts.Add("<" + name + ">" + (button.interactable ? "" : " (disabled)"));
            leaf = !detail;
        }
        else if (go.GetComponent<TMP_Text>() is TMP_Text text)
        {
            parts.Add(name + ": \"" + text.text.Replace("\n", " ") + "\"");
        }
        else
        {
            parts.Add(name + "/");
            leaf = false;
        }
        if (detail)
        {
            // In detail, each Graphic on the object prints its sprite (or "none") and its colour,
            // and is marked hidden when disabled.
            foreach (Graphic g in go.GetComponents<Graphic>())
            {
                parts.Add((g is Image image ? "image " + (image.sprite != null ? image.sprite.name : "none") + (image.enabled ? "" : " hidden") : "text")
                    + " colour " + ColourName(g.color));
            }
            if (go.GetComponent<UITextGradient>() != null && go.GetComponent<Graphic>() is Graphic graphic)
            {
                parts.Add("vertex colours " + string.Join(" ", graphic.vertices.Select(v => ColourName(v.color))));
            }
        }
        return string.Join("; ", parts);
    }

    static string ColourName(Color c)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a);
    }

    // One object and what is under it, with colours and sprites.
    static string Detail(GameObject go)
    {
        var sb = new StringBuilder();
        sb.AppendLine((go.activeInHierarchy ? "" : "(not on screen) ") + "components: "
            + string.Join(", ", go.GetComponents<Component>().Select(c => c.GetType().Name)));
        Tree(sb, go.transform, 0, true);
        // The trailing newline is trimmed because Program's WriteLine adds its own.
        return sb.ToString().TrimEnd();
    }
}
