// Stand-in for UnityEngine.Debug, Application, Screen, SystemInfo, Handheld, Android Java bridge and their enums (engine) on a Linux player.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Debug
    {
        static void Write(string level, object message) { Console.WriteLine("[" + level + "] " + (message ?? "Null")); }
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception)
        {
            var lines = (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
            Write("Exception", exception.GetType().Name + ": " + exception.Message + Environment.NewLine + string.Join("\n", lines));
        }
        public static void Assert(bool condition) { if (!condition) Write("Error", "Assertion failed"); }
        /// <summary>
        /// This draws nothing, while in Unity the ray shows in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public sealed class Application
    {
        static string dataDir;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// These are fixed answers, where Unity reports the actual player platform and system
        /// language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string persistentDataPath
        {
            get { if (dataDir == null) SetDataPath(Path.Combine(Path.GetTempPath(), "game-data")); return dataDir; }
        }
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }
        /// <summary>
        /// This only prints the URL, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }

        // Hook: the host's data folder.
        public static void SetDataPath(string dir)
        {
            Directory.CreateDirectory(dir);
            dataDir = Path.GetFullPath(dir);
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Size and dpi are fixed, while Unity reports the actual display or window.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static float dpi { get { return 160f; } }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get { return "Linux PC"; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Russian = 30 }

    public enum AndroidActivityIndicatorStyle { Small = 2 }

    public sealed class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    // The Java bridge exists only on Android; this player is Linux, so calls do nothing and answer defaults.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void Call(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
