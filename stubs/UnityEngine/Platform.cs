// Stand-in for Unity: PlayerPrefs in memory, Application, Screen, QualitySettings, Input set by the
// host, Time, Debug, an orthographic Camera.main and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { values[key] = value; }

        /// <summary>0 when the key is missing.</summary>
        public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteAll() { values.Clear(); }

        /// <summary>
        /// Does nothing here, so values stay only in memory and are lost when the program ends,
        /// unlike Unity, which writes them to disk.
        /// </summary>
        public static void Save() { }
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    public enum SystemLanguage { English, Korean, Japanese, French, German, Spanish }

    public enum KeyCode { Escape }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate;

        /// <summary>What Quit and OpenURL were asked, for the host and the tests.</summary>
        public static bool quitRequested;
        public static string openedURL;

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("[application] quit");
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
            Debug.Log("[application] open " + url);
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        public static float dpi = 320;
        public static int sleepTimeout;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The host sets the pointer and the keys pressed this frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static int touchCount;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// Ignores the button number here, unlike Unity, which reports each mouse button on its
        /// own.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseHeld; }

        /// <summary>
        /// Ignores the index and gives the mouse position, unlike Unity, which returns the touch at
        /// that index.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }
    }

    public static class Time
    {
        public static float time { get { return (float)(PlayerLoop.frame / 60.0); } }

        /// <summary>
        /// Always 1/60 s here, unlike Unity, which gives the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public static class Debug
    {
        /// <summary>Every line logged since the world was last emptied.</summary>
        public static readonly List<string> lines = new List<string>();

        public static void Log(object message)
        {
            lines.Add(message.ToString());
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) { Log("warning: " + message); }
    }

    /// <summary>An orthographic camera at the origin showing orthographicSize units above and below
    /// the centre of the screen.</summary>
    public sealed class Camera
    {
        public static readonly Camera main = new Camera();
        public float orthographicSize = 5;

        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return new Vector3(p.x * PixelsPerUnit + Screen.width / 2f, p.y * PixelsPerUnit + Screen.height / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
