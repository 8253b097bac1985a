// Stand-in for Unity's runtime services: Time, Screen, Input, Debug, Application, PlayerPrefs and the
// active scene. Unity is the host and is not on this machine; the host program sets the screen, the
// touches and the folders, and this keeps the values the scripts read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float i_fSeconds)
        {
            frameCount++;
            unscaledDeltaTime = i_fSeconds;
            unscaledTime += i_fSeconds;
            deltaTime = i_fSeconds * timeScale;
            time += deltaTime;
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get; private set; }
        public static ScreenOrientation orientation { get; set; }

        /// <summary>Set by the host: the device's resolution, which also decides the orientation.</summary>
        public static void SetResolution(int i_iWidth, int i_iHeight, float i_fDpi)
        {
            width = i_iWidth;
            height = i_iHeight;
            dpi = i_fDpi;
            // Here the orientation follows only the width and height; Unity's follows the device
            // and its autorotation settings.
            orientation = i_iWidth > i_iHeight ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] ms_tTouches = new Touch[0];
        static bool ms_bMouseHeld, ms_bMouseDown, ms_bMouseUp;

        public static Touch[] touches { get { return (Touch[])ms_tTouches.Clone(); } }
        public static int touchCount { get { return ms_tTouches.Length; } }
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity, which
        /// reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && ms_bMouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && ms_bMouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && ms_bMouseUp; }

        /// <summary>Set by the host before a frame: the touches of that frame.</summary>
        public static void SetTouches(params Touch[] i_tTouches) { ms_tTouches = i_tTouches; }

        /// <summary>Set by the host before a frame: mouse button 0 and the pointer position.</summary>
        public static void SetMouse(bool i_bPressed, Vector2 i_vPosition)
        {
            ms_bMouseDown = i_bPressed && !ms_bMouseHeld;
            ms_bMouseUp = !i_bPressed && ms_bMouseHeld;
            ms_bMouseHeld = i_bPressed;
            mousePosition = i_vPosition;
        }

        internal static void Reset()
        {
            ms_tTouches = new Touch[0];
            ms_bMouseHeld = ms_bMouseDown = ms_bMouseUp = false;
        }

        internal static void EndFrame()
        {
            ms_tTouches = new Touch[0];
            ms_bMouseDown = ms_bMouseUp = false;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Platform, editor flag and reachability are fixed here; Unity reports the running
        /// platform and the current connection.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Only prints the URL; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] open " + url); }
    }

    /// <summary>Kept in PlayerPrefs.json in the persistent data folder: read at start, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> ms_tValues = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            ms_tValues = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(ms_tValues, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key) { return ms_tValues.ContainsKey(key); }
        public static void DeleteKey(string key) { ms_tValues.Remove(key); }

        // Each value keeps its type as a prefix, so a key read as another type gives the default.
        public static void SetInt(string key, int value) { ms_tValues[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { ms_tValues[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { ms_tValues[key] = "s" + value; }

        static string Get(string i_sKey, char i_cType)
        {
            return ms_tValues.TryGetValue(i_sKey, out string s) && s.Length > 0 && s[0] == i_cType ? s.Substring(1) : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Get(key, 'i');
            return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Get(key, 'f');
            return s != null ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This stub's scene carries only its name; Unity's Scene also has a build index, path and load
    /// state.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Set by the host: the name of the scene it loaded.</summary>
        public static string activeSceneName = "Game";

        public static Scene GetActiveScene() { return new Scene { name = activeSceneName }; }
    }
}
