// Stand-in for the Unity engine (UnityEngine): Application, RuntimePlatform, Screen, Handheld. Values are host settings; OpenURL/Quit/Vibrate are recorded.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Engine.Reset: the game-set and recorded values go back to a fresh process's.
        static Application() { Engine.Resetting += () => { lastOpenedUrl = null; quitRequested = false; targetFrameRate = -1; }; }

        // The player's fixed values (an Android phone).
        public static RuntimePlatform platform { get; } = RuntimePlatform.Android;
        public static bool isEditor { get; } = false;
        public static bool isPlaying { get; } = true;
        public static string version { get; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;

        // Read by the host/tests.
        public static string lastOpenedUrl;
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            lastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try { h(condition, stackTrace, type); }
                catch (Exception e) { Console.Out.WriteLine("[Exception] in logMessageReceived handler: " + e); }
            }
        }
    }

    public static class Screen
    {
        // A portrait phone.
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public static class Handheld
    {
        // Read by the host/tests.
        public static int vibrateCount;

        static Handheld() { Engine.Resetting += () => vibrateCount = 0; }

        public static void Vibrate()
        {
            vibrateCount++;
            Debug.Log("Handheld.Vibrate");
        }
    }
}
