// A stand-in for the Unity engine: Application, the running program's settings and paths.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static bool quitRequested;

        public static string version { get { return "1.0.0"; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        // The folder that the UNITY_PERSISTENT_DATA_PATH setting names, else a folder under the system's temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = DataPath();
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static string DataPath()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "MonsterTrainer") : path;
        }

        // OnApplicationQuit reaches the scripts on the next frame, as Unity quits at the end of the frame.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (quitRequested) return;
            quitRequested = true;
            EngineLoop.Post(() =>
            {
                quitRequested = false;
                EngineLoop.ApplicationQuit();
            });
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
