// Stand-in for UnityEngine: Time (advanced by EngineLoop), Debug (to the console), Application, Screen, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed partial class Time
    {
        internal static double timeD, unscaledD, levelLoadD;
        static float dt, udt;
        static int frames;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return dt; } }
        public static float smoothDeltaTime { get { return dt; } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static float unscaledDeltaTime { get { return udt; } }
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadD); } }
        public static float fixedTime { get { return (float)timeD; } }
        public static int frameCount { get { return frames; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float delta)
        {
            frames++;
            udt = delta;
            unscaledD += delta;
            dt = delta * timeScale;
            timeD += dt;
        }

        internal static void ResetClock()
        {
            timeD = unscaledD = levelLoadD = 0;
            dt = udt = 0f;
            frames = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public sealed partial class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static void Write(string level, object message)
        {
            Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
        // Lines drawn in the editor's scene view only.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public sealed partial class Application
    {
        static string persistentPath, createdPath;

        // The stand-in device is an Android phone of the game's main package (its Java side: AndroidJavaClass).
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.lv.supermaket"; } }
        // The machine's language, as the device's settings give it.
        public static SystemLanguage systemLanguage { get { return Language(System.Globalization.CultureInfo.CurrentUICulture); } }
        internal static SystemLanguage Language(System.Globalization.CultureInfo culture)
        {
            var code = culture.TwoLetterISOLanguageName;
            if (code == "zh") return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            if (code == "iv") return SystemLanguage.English;   // a machine with no locale set (C): its messages are English ones
            SystemLanguage found;
            return Enum.TryParse(new System.Globalization.CultureInfo(code).EnglishName.Split(' ')[0], out found) ? found : SystemLanguage.Unknown;
        }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null) persistentPath = Path.Combine(Environment.CurrentDirectory, "run", "data");
                if (createdPath != persistentPath) { Directory.CreateDirectory(persistentPath); createdPath = persistentPath; }
                return persistentPath;
            }
        }
        public static void SetPersistentDataPath(string path) { persistentPath = path; }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string loadedLevelName { get; internal set; } = "";

        // Scenes are not shipped: loading one drops every object not kept with DontDestroyOnLoad and records its name.
        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel " + name);
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keepOnLoad) Object.Destroy(go);
            loadedLevelName = name;
            Time.levelLoadD = Time.timeD;
        }
        public static void LoadLevel(int index) { LoadLevel("Level" + index); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public sealed partial class Screen
    {
        public static int width { get; internal set; } = 1136;
        public static int height { get; internal set; } = 640;
        public static float dpi { get { return 326f; } }
    }

    public sealed partial class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                uint h = 2166136261;
                foreach (char c in Environment.MachineName + Environment.UserName) h = (h ^ c) * 16777619;
                return h.ToString("x8") + "00000000000000000000000000000000".Substring(8);
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static bool supportsImageEffects { get { return false; } }
    }
}
