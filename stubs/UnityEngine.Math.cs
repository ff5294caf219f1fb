// Stand-in for the Unity engine's value types and math helpers (UnityEngine): vectors, colours,
// rectangles, ranges, curves, Mathf and the seeded Random, with the members the scripts call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each type is a plain value with public fields and no engine behind it. Vector3 arithmetic
    /// works component by component, and the implicit conversions turn a Vector3 or a Vector2Int
    /// into a Vector2 by keeping only x and y.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        /// <summary>
        /// magnitude is private here, while in Unity it is public.
        /// </summary>
        float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        /// <summary>Angle in degrees from one vector to the other, signed by the axis.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float dot = from.x * to.x + from.y * to.y + from.z * to.z;
            float len = from.magnitude * to.magnitude;
            if (len == 0) return 0;
            float angle = (float)(Math.Acos(Math.Clamp(dot / len, -1, 1)) * 180 / Math.PI);
            float cross = (from.y * to.z - from.z * to.y) * axis.x + (from.z * to.x - from.x * to.z) * axis.y + (from.x * to.y - from.y * to.x) * axis.z;
            return cross < 0 ? -angle : angle;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(Vector2Int a, Vector2Int b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2Int a, Vector2Int b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector2Int v && v == this; }
        public override int GetHashCode() { return x * 73856093 ^ y; }
        public static implicit operator Vector2(Vector2Int v) { return new Vector2(v.x, v.y); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// identity here is the all-zero default struct, while Unity's identity has w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct RangeInt
    {
        public int start;
        public int length;

        public RangeInt(int start, int length)
        {
            this.start = start;
            this.length = length;
        }

        public int end { get { return start + length; } }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        /// <summary>
        /// inTangent and outTangent are dropped, and AnimationCurve joins keys by straight lines,
        /// whereas Unity bends the curve by the tangents.
        /// </summary>
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve through its keys, read by straight lines between them.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    float t = span <= 0 ? 1 : (time - keys[i - 1].time) / span;
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Mathf
    {
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
    }

    /// <summary>The engine's random numbers; InitState fixes the sequence.</summary>
    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // A seed starts a System.Random sequence here, so the numbers differ from the ones
            // Unity's own generator gives for the same seed.
            random = new System.Random(seed);
        }

        /// <summary>An int from min up to, but not including, max; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }
}
