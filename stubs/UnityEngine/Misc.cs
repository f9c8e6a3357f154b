// Stand-in for the Unity engine: resources, player prefs, application, debug log, input and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".xml", ".txt", ".json", ".bytes" };

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A text file under Resources/ is a TextAsset; anything else is a blank placeholder named after the path
        // (untyped: an AudioClip, as the scripts load sounds by name).
        static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            if (cache.TryGetValue(key, out var o) && o) return o;
            // Unity returns null when no asset exists at the path. Here only a TextAsset request
            // gets null; any other type gets a new placeholder object.
            string file = textExt.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
            if (file != null && (type == null || type.IsAssignableFrom(typeof(TextAsset)))) o = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(TextAsset)) return null;
            else if (type == null || type == typeof(Object)) o = new AudioClip();
            else if (type == typeof(GameObject)) o = Engine.MakePrefab(new GameObject());
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return cache[key] = o;
        }
        internal static void Reset() => cache.Clear();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        // One key a line: type letter, key, value, tab separated.
        static Dictionary<string, object> D
        {
            get
            {
                if (data != null && loadedFrom == FilePath) return data;
                loadedFrom = FilePath;
                data = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unescape(p[1]), v = Unescape(p[2]);
                        data[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        static void Write() => File.WriteAllLines(FilePath, D.Select(kv =>
            (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, object value) { D[key] = value; Write(); }

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string t ? t : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Write(); }
        internal static void Reset() { data = null; loadedFrom = null; }
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>The setter is stand-in only: the host chooses the folder.</summary>
        public static string persistentDataPath
        {
            get => dataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent"));
            set { Directory.CreateDirectory(value); dataPath = value; }
        }
        /// <summary>
        /// Only raises a flag, while Unity stops the player (and does nothing in the editor).
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Out.WriteLine("Error: " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
    }

    public enum KeyCode { None = 0, Menu = 319 }

    /// <summary>Axes and buttons: the host declares the names the input settings hold and sets their values.</summary>
    public static class Input
    {
        static readonly HashSet<string> declared = new HashSet<string>();
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static Dictionary<string, float> last = new Dictionary<string, float>(), ended = new Dictionary<string, float>();
        static HashSet<string> pending = new HashSet<string>(), pulse = new HashSet<string>();
        static HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        public static bool simulateMouseWithTouches { get; set; } = true;
        public static void Declare(params string[] names) { foreach (var n in names) declared.Add(n); }
        public static void SetAxis(string name, float value) { Check(name); held[name] = value; }
        public static void Press(string name) { Check(name); pending.Add(name); }
        public static void PressKey(KeyCode key) => keysPending.Add(key);

        static void Check(string name) { if (!declared.Contains(name)) throw new ArgumentException("Input Axis " + name + " is not setup."); }
        static float Value(string n) => held.TryGetValue(n, out var v) && v != 0 ? v : pulse.Contains(n) ? 1 : 0;
        static float Last(string n) => last.TryGetValue(n, out var v) ? v : 0;
        public static float GetAxis(string axisName) { Check(axisName); return Value(axisName); }
        public static bool GetButtonDown(string buttonName) { Check(buttonName); return Value(buttonName) != 0 && Last(buttonName) == 0; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Always empty in this stub; Unity lists the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames() => new string[0];

        internal static void BeginFrame()
        {
            last = ended; ended = new Dictionary<string, float>();
            pulse = pending; pending = new HashSet<string>();
            keysDown = keysPending; keysPending = new HashSet<KeyCode>();
        }
        internal static void EndFrame() { foreach (var n in declared) ended[n] = Value(n); }
        internal static void Reset() { held.Clear(); last.Clear(); ended.Clear(); pending.Clear(); pulse.Clear(); keysPending.Clear(); keysDown.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Min and max are ignored here, while Unity's RangeAttribute keeps them as fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type0, type1, type2;
        public RequireComponent(Type requiredComponent) { type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { type0 = requiredComponent; type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { type0 = requiredComponent; type1 = requiredComponent2; type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
