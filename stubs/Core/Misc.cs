// Stand-in for the Unity engine (headless, no rendering): Debug, Application, Screen, Cursor, Gizmos,
// JsonUtility and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Writes to standard error with a level prefix: "[Log] ", "[Warning] ", "[Error] ".</summary>
    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        /// <summary>An error with the exception's type, message and stack (the reflection frames left out).</summary>
        public static void LogException(Exception e) => Write("Error", e.GetType().Name + ": " + e.Message + "\n" +
            string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));
        static void Write(string level, object message) => Console.Error.WriteLine($"[{level}] {message?.ToString() ?? "Null"}");
    }

    public static class Application
    {
        /// <summary>Stand-in addition: set by Quit() (the example stops after the frame).</summary>
        public static bool QuitRequested { get; internal set; }
        public static void Quit() => QuitRequested = true;

        static string dataPath;
        /// <summary>A folder created on first use ("SubwooferPlanner" in the system temp folder by default).
        /// The setter is a stand-in addition, so tests can point it at a temporary folder.</summary>
        public static string persistentDataPath
        {
            get { string p = dataPath ?? Path.Combine(Path.GetTempPath(), "SubwooferPlanner"); Directory.CreateDirectory(p); return p; }
            set => dataPath = value;
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // The new size is visible at once; Unity applies the switch only when the current
            // frame ends, so Screen.width and height still report the old values until then.
            Screen.width = width; Screen.height = height; fullScreenMode = fullscreenMode;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
        public static bool visible { get; set; } = true;
    }

    /// <summary>Editor drawing; nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Allowed on any declaration, as in Unity (a script puts it on a property); it acts on fields.</summary>
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8f) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public string componentMenu { get; } public AddComponentMenu(string menuName) { componentMenu = menuName; } }

    /// <summary>The public and [SerializeField] fields of the object's own classes (engine base classes left
    /// out), base class fields first; enums as numbers, numbers in the invariant culture.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions text = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        .Where(Cloner.IsSerialized);
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            // Every public or [SerializeField] field is written whatever its type; Unity's
            // JsonUtility leaves out fields of types its serializer cannot handle, such as a
            // Dictionary.
            foreach (var f in Fields(obj.GetType()))
            {
                sb.Append(sb[sb.Length - 1] == '{' ? "\"" : ",\"").Append(f.Name).Append("\":");
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type)
        {
            switch (v)
            {
                case null: sb.Append(type == typeof(string) ? "\"\"" : typeof(IList).IsAssignableFrom(type) ? "[]" : "{}"); break;
                case string s: sb.Append(JsonSerializer.Serialize(s, text)); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case Enum e: sb.Append(Convert.ToInt64(e, inv).ToString(inv)); break;
                case float f: sb.Append(f.ToString("R", inv)); break;
                case double d: sb.Append(d.ToString("R", inv)); break;
                case IConvertible n when v.GetType().IsPrimitive: sb.Append(n.ToString(inv)); break;
                case Object o: sb.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}'); break;
                case IList list:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); WriteValue(sb, list[i], list[i]?.GetType() ?? typeof(object)); }
                    sb.Append(']');
                    break;
                default: WriteObject(sb, v); break;
            }
        }

        /// <summary>Sets the fields named in the JSON; missing keys keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            ReadObject(doc.RootElement, objectToOverwrite);
        }

        static void ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
        }

        static object ReadValue(JsonElement e, Type type, object current)
        {
            var k = e.ValueKind;
            if (type == typeof(string)) return k == JsonValueKind.String ? e.GetString() : current;
            if (type == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.False ? e.GetBoolean() : current;
            if (type.IsEnum) return k == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt64()) : current;
            if (type.IsPrimitive) return k == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), type, inv) : current;
            if (typeof(Object).IsAssignableFrom(type)) return current;
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                if (k != JsonValueKind.Array) return current;
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => ReadValue(x, et, et.IsValueType ? Activator.CreateInstance(et) : null)).ToArray();
                IList result = type.IsArray ? Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++) { if (type.IsArray) result[i] = items[i]; else result.Add(items[i]); }
                return result;
            }
            if (k != JsonValueKind.Object) return current;
            object target = current ?? Activator.CreateInstance(type, true);
            ReadObject(e, target);   // a boxed struct changes in place
            return target;
        }
    }
}
