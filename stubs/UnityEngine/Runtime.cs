// Stand-in for the engine (not on these machines): time, application, settings, logging, saved
// preferences, resources, coroutine waits and inspector attributes, as far as the game's scripts
// call them. PlayerPrefs.DeleteAll and Resources.Add serve the tests and the host.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static int loadedLevel => SceneManager.loaded;

        public static void LoadLevel(string name) => SceneManager.Load(name);

        public static void LoadLevel(int index) => SceneManager.Load(index);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    /// <summary>Kept for the run of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object value) && value is int number ? number : 0;

        public static string GetString(string key) => values.TryGetValue(key, out object value) && value is string text ? text : "";

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Assets kept across scene loads.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string name) where T : Object => assets.TryGetValue(name, out Object asset) ? asset as T : null;

        /// <summary>Takes a built object out of the scene and keeps it as an asset.</summary>
        public static void Add(string name, GameObject asset)
        {
            foreach (Transform part in asset.transform.GetComponentsInChildren<Transform>())
                SceneManager.objects.Remove(part.gameObject);
            assets[name] = asset;
        }
    }

    public static class Gizmos
    {
        /// <summary>Editor drawing: nothing to draw here.</summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
