// Stand-in for the Unity engine (not rebuilt here): its value types and static services (time, input,
// logging, the application's folders).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            // Exact comparison; Unity's Vector3 == counts vectors within about 1e-5 of each other
            // as equal.
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Vector3 v && v == this;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    /// <summary>
    /// No components: identity is the default value, whereas Unity's identity is (0, 0, 0, 1) and
    /// differs from default(Quaternion).
    /// </summary>
    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public override string ToString()
        {
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Time
    {
        public static float deltaTime = 1 / 60f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value; Unity reads it from the project's player settings.
        /// </summary>
        public static string version = "1.0.0";
        public static event Action quitting;

        /// <summary>From the PERSISTENT_DATA_PATH variable, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                       ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MapClient");
            }
        }

        /// <summary>
        /// Only logs and raises quitting; unlike a Unity player, the process does not end and
        /// frames can still run.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[quit]");
            quitting?.Invoke();
        }
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        KeypadEnter,
        Space,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        /// <summary>The host presses no mouse buttons: its clicks reach the click handlers.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        /// <summary>The host presses a key: GetKeyDown is true until the end of the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        internal static void Clear()
        {
            keys.Clear();
        }
    }
}
