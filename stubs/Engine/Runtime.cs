// Stand-in for the game engine (UnityEngine): time, touch and key input set by the host for one
// frame, saved progress, the application and its quality level, and the phone's screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Scaled seconds of the current frame; the fixed step inside FixedUpdate.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    /// <summary>
    /// Saved integers, in memory and, when the host names a file, written to it at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
        static string file;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null)
                File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
        }

        internal static void Open(string path)
        {
            file = path;
            if (path == null)
                return;
            values.Clear();
            if (File.Exists(path))
                foreach (string[] v in File.ReadAllLines(path).Select(l => l.Split('=')))
                    values[v[0]] = int.Parse(v[1]);
        }
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index) { Engine.nextLevel = index; }

        public static void OpenURL(string url) { Console.WriteLine("open " + url); }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class Screen
    {
        public static int width = 480, height = 800;
    }
}
