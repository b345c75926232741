// Stand-in for the engine's (Unity's) static services: time, input, screen, camera, logging,
// application, audio. Nothing is drawn or played.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape, Menu
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Dutch, English, Russian, Unknown
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) { return FrameLoop.KeysUp.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        public static int width, height;
        public static bool fullScreen;
        public static Resolution[] resolutions = { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1920, height = 1080 } };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset()
        {
            SetResolution(1024, 768, false);
        }

        static Screen() { Reset(); }
    }

    public static class Application
    {
        /// <summary>
        /// Always false; Unity gives true in the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "mahjong");
        static bool quitCancelled;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "nl": return SystemLanguage.Dutch;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        //---------------------------------------------------------
        // Tells every behaviour; a CancelQuit during that keeps the game running.
        //---------------------------------------------------------
        public static void Quit()
        {
            quitCancelled = false;
            FrameLoop.Broadcast("OnApplicationQuit");
            FrameLoop.HasQuit = !quitCancelled;
        }

        public static void CancelQuit() { quitCancelled = true; }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.NotReachable;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Size zero or less, the default here, gives one unit per pixel; Unity's default size is
        /// 5.
        /// </summary>
        public float orthographicSize = -1;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // World units per pixel.
        float UnitsPerPixel { get { return orthographicSize > 0 ? orthographicSize * 2.0f / pixelHeight : 1.0f; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - pixelWidth / 2.0f) * UnitsPerPixel, (p.y - pixelHeight / 2.0f) * UnitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + pixelWidth / 2.0f, d.y / UnitsPerPixel + pixelHeight / 2.0f, d.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1.0f;
        public bool isPlaying;

        /// <summary>
        /// Only sets isPlaying, which stays true; Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}
