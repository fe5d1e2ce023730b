// Stand-in for Unity's static services: Time, Input, Screen, SystemInfo, Application, Debug,
// PlayerPrefs (kept in memory) and SceneManager. The host sets the device values it wants to try.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // True in the frame after the host pressed the key.
        public static bool GetKeyDown(KeyCode key) { return Engine.pressed == key; }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Android Phone";
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.example.traingame";
        public static string loadedLevelName { get { return Engine.activeScene; } }

        // Nothing is opened here; the host is told the address.
        public static void OpenURL(string url) { Engine.Say("opened " + url); }

        // Ends the host's run.
        public static void Quit()
        {
            Engine.Quit = true;
            Engine.Say("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Say("log: " + message); }
        public static void LogWarning(object message) { Engine.Say("warning: " + message); }
        public static void LogError(object message) { Engine.Say("error: " + message); }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    // A load takes effect at the end of the frame, through the builder the host registered.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = Engine.sceneNames[sceneBuildIndex]; }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene, buildIndex = Engine.sceneNames.IndexOf(Engine.activeScene) };
        }
    }
}
