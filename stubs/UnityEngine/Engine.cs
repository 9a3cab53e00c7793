// Stand-in for the Unity engine's services: Time (real time), Input (what the example's input sets),
// Application, SystemInfo (this machine's values), Debug (the console), Resources (src/Resources as
// copied to the output), Social (no sign-in service: Authenticate answers false), the attributes
// and yield instructions. A plain stand-in, not a rebuilt engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected set; }
    }

    public static class Time
    {
        static Stopwatch _clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance()
        {
            float now = (float)_clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = now - unscaledTime;
            unscaledTime = now;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            _clock = Stopwatch.StartNew();
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }

        /// <summary>Stand-in only: the object under the touch, where Unity's raycast would find it.</summary>
        public static GameObject touchedObject { get; set; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static string version { get { return Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0"; } }
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine it runs on, unlike Unity, which
        /// reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>A folder under the user's config folder, made when it is missing.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Assembly-CSharp")).FullName; }
        }

        /// <summary>
        /// Only prints the URL here, while Unity hands it to the system to open in a browser or
        /// matching app.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop in this stub, unlike Unity, which reports the kind of device it runs on.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        /// <summary>Stable for this machine: a hash of its machine id, or of its name where it has none.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>Forward slashes only, as in Unity; any file ending; null when nothing is there.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            return file == null ? null : (T)LoadFile(file, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(f => (T)LoadFile(f, typeof(T))).ToArray() : new T[0];
        }

        static Object LoadFile(string file, Type type)
        {
            byte[] bytes = File.ReadAllBytes(file);
            Object asset;
            if (type == typeof(AudioClip)) asset = AudioClip.FromWav(bytes);
            else if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                texture.LoadImage(bytes);
                asset = type == typeof(Sprite) ? new Sprite { texture = texture } : texture;
            }
            else asset = new TextAsset { bytes = bytes };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    public class AssetBundle : Object { }

    public struct SortingLayer
    {
        public string name;
        public int id;

        /// <summary>The sorting layers that the code names, after Unity's own "Default".</summary>
        public static SortingLayer[] layers { get; } = { new SortingLayer { name = "Default", id = 0 }, new SortingLayer { name = "Glow", id = 1 } };
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also writes public properties and skips private [SerializeField] fields,
        /// unlike Unity's JsonUtility, which writes only public and [SerializeField] fields.
        /// </summary>
        public static string ToJson(object obj) { return Newtonsoft.Json.JsonConvert.SerializeObject(obj); }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain in-memory string in this stub, not the system clipboard that Unity reads and
        /// writes.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text = "";
        bool _selected;
        public void SelectAll() { _selected = true; }
        public void Copy() { if (_selected) GUIUtility.systemCopyBuffer = text; }
    }

    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>No sign-in service here: Authenticate answers false, and the user has no id or name.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public string id { get { return ""; } }
            public string userName { get { return ""; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
    }
}
