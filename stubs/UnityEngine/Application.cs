// Stand-in for the Unity engine's Application and AndroidJavaClass (UnityEngine), written for this project's scripts.
// Quitting (Application.Quit or java.lang.System.exit) only asks the host to end after the frame.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath => EngineHost.dataPath;

        public static void Quit() => EngineHost.RequestQuit("Application.Quit");

        // The old level API, kept by the engine as aliases of SceneManager.
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ClearListeners() => logMessageReceived = null;
    }

    // Java calls do nothing here, except java.lang.System.exit, which asks the host to end.
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className == "java.lang.System" && methodName == "exit")
                EngineHost.RequestQuit("java.lang.System.exit");
        }

        public void Dispose() { }
    }
}
