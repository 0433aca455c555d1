// Stand-in for the Unity engine (UnityEngine): the value types, the virtual clock, input,
// PlayerPrefs, the screen and the random numbers that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static readonly Quaternion identity = new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return Math.Min(a, b); }

        public static int Min(int a, int b) { return Math.Min(a, b); }

        public static float Abs(float f) { return Math.Abs(f); }

        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }

        public static float Clamp01(float value) { return Clamp(value, 0, 1); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Seeds the generator, so that a game repeats.
        /// </summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// From min up to max, max excluded; min where max isn't above it.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }

        /// <summary>
        /// Unity's float Range can return max itself, but this stub never does, because NextDouble
        /// always stays below 1.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    /// <summary>
    /// A virtual clock that PlayerLoop advances frame by frame, so that a run repeats exactly.
    /// </summary>
    public static class Time
    {
        internal static double gameTime, realTime;

        public static float timeScale = 1;

        public static float time { get { return (float)gameTime; } }

        public static float realtimeSinceStartup { get { return (float)realTime; } }

        public static float smoothDeltaTime { get; private set; }

        internal static void Reset()
        {
            gameTime = realTime = 0;
            timeScale = 1;
        }

        internal static void Advance(float frameTime)
        {
            realTime += frameTime;
            // Unity's smoothDeltaTime is an average over recent frames, whereas this stub takes
            // only the current frame's scaled time.
            smoothDeltaTime = frameTime * timeScale;
            gameTime += smoothDeltaTime;
        }
    }

    public enum KeyCode
    {
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        // The keys and buttons that PlayerLoop.Press holds down for one frame.
        internal static readonly HashSet<object> pressed = new HashSet<object>();

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out object value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static float GetFloat(string key, float defaultValue)
        {
            return values.TryGetValue(key, out object value) && value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value) { values[key] = value; }

        public static void DeleteAll() { values.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 480 by 800 here, whereas Unity reports the real screen's size.
        /// </summary>
        public static int width { get { return 480; } }

        public static int height { get { return 800; } }
    }

    public static class Application
    {
        /// <summary>
        /// False: this stands in for the player on a phone.
        /// </summary>
        public static bool isEditor { get { return false; } }
    }
}
