// Stand-in for Unity's services: Time, Input (set by the host for a frame), Debug, Application,
// Screen, GUI (keeps the labels for the host's screen), ScreenCapture (a blank PNG), PlayerPrefs (a
// file under persistentDataPath), Resources, JsonUtility (System.Text.Json) and Social (prints).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s in this stub, while Unity reports the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 30f;

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>The host sets the touches, the mouse button and its position for the next frame.</summary>
    public static class Input
    {
        private static bool s_Mouse;
        private static bool s_MouseBefore;

        public static Touch[] touches { get; set; } = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static Touch GetTouch(int index) => touches[index];

        public static void SetMouseButton(bool pressed) => s_Mouse = pressed;

        /// <summary>
        /// Only button 0 can ever read as pressed here, while Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Mouse;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_Mouse && !s_MouseBefore;

        public static bool GetMouseButtonUp(int button) => button == 0 && !s_Mouse && s_MouseBefore;

        internal static void EndFrame() => s_MouseBefore = s_Mouse;
    }

    public static class Debug
    {
        public static TextWriter output = Console.Out;

        public static void Log(object message) => output.WriteLine("log: " + message);

        public static void LogException(Exception exception) => output.WriteLine("exception: " + exception);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// A fixed string here, while Unity returns the bundle identifier from the player settings.
        /// </summary>
        public static string identifier => "com.DefaultCompany.Game";

        /// <summary>From the UNITY_PERSISTENT_DATA_PATH setting, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints the address, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.output.WriteLine("open url: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the current window or display size.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> s_Labels = new List<string>();

        /// <summary>The labels drawn in the last OnGUI pass.</summary>
        public static IReadOnlyList<string> labels => s_Labels;

        /// <summary>
        /// Records only the text and ignores the rectangle and style, while Unity draws the label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => s_Labels.Add(text);
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank (black) PNG of the screen's size to persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var header = new byte[13];
            WriteInt(header, 0, Screen.width);
            WriteInt(header, 4, Screen.height);
            header[8] = 8;
            var rows = new MemoryStream();
            using (var zlib = new ZLibStream(rows, CompressionLevel.Fastest, true))
            {
                var row = new byte[Screen.width + 1];
                for (int y = 0; y < Screen.height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            using var file = File.Create(Path.Combine(Application.persistentDataPath, filename));
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", rows.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            for (int i = 0; i < 4; i++)
            {
                buffer[offset + i] = (byte)(value >> (24 - 8 * i));
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            WriteInt(chunk, chunk.Length - 4, (int)~crc);
            stream.Write(chunk);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store s_Store;
        private static string s_Path;

        private static Store Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Store == null || s_Path != path)
                {
                    s_Path = path;
                    s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.Ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values.Ints[key] = value;

        public static string GetString(string key, string defaultValue = "") => Values.Strings.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value) => Values.Strings[key] = value;

        public static void DeleteAll()
        {
            s_Store = new Store();
            Save();
        }

        public static void Save() => File.WriteAllText(s_Path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"),
            JsonSerializer.Serialize(Values));
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Reads name.json or name.txt from the Resources folder beside the build.</summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (var extension in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                // Any type other than TextAsset gives null in this stub, while Unity loads any
                // asset type from a Resources folder.
                if (typeof(T) == typeof(TextAsset) && File.Exists(file))
                {
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    /// <summary>Public and [SerializeField] fields, as Unity serializes them, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = Options(false);
        private static readonly JsonSerializerOptions s_Pretty = Options(true);

        private static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions
        {
            WriteIndented = pretty,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseSerializedFields } }
        };

        private static void UseSerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            for (var type = info.Type; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(Cloner.IsSerialized))
                {
                    var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    info.Properties.Add(property);
                }
            }
            if (info.CreateObject == null && info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                info.CreateObject = () => Activator.CreateInstance(info.Type, true);
            }
        }

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);

        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
    }

    public static class Social
    {
        /// <summary>
        /// Only prints, while Unity opens the platform's leaderboard view.
        /// </summary>
        public static void ShowLeaderboardUI() => Debug.output.WriteLine("leaderboard: shown");
    }
}
