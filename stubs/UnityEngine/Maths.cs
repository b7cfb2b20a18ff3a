// Stands in for the Unity engine: vectors, rotations, colours, rectangles and random numbers.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

        /// <summary>Degrees between two directions; 0 when either is zero.</summary>
        public static float Angle(Vector3 a, Vector3 b)
        {
            float m = a.magnitude * b.magnitude;
            if (m < 1e-15f) return 0f;
            return (float)(Math.Acos(Mathf.Clamp(Dot(a, b) / m, -1f, 1f)) * Mathf.Rad2Deg);
        }

        internal N.Vector3 ToN() { return new N.Vector3(x, y, z); }
        internal static Vector3 FromN(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
        /// <summary>
        /// Up to two decimals with trailing zeros dropped, e.g. (0, 1.6, 0); Unity pads to a fixed
        /// number of decimals.
        /// </summary>
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 v && v == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
        public static float Angle(Vector2 a, Vector2 b) { return Vector3.Angle(a, b); }
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

        /// <summary>Applies Z, then X, then Y, as the engine does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            N.Quaternion qx = N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitX, x * Mathf.Deg2Rad);
            N.Quaternion qy = N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitY, y * Mathf.Deg2Rad);
            N.Quaternion qz = N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitZ, z * Mathf.Deg2Rad);
            return new Quaternion(qy * qx * qz);
        }
        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 z = forward.normalized;
            if (z == Vector3.zero) return identity;
            Vector3 x = Vector3.Cross(up, z).normalized;
            if (x == Vector3.zero) x = Vector3.Cross(Vector3.forward, z).normalized;
            Vector3 y = Vector3.Cross(z, x);
            N.Matrix4x4 m = new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1);
            return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t))); }
        public static Quaternion Inverse(Quaternion a) { return new Quaternion(N.Quaternion.Inverse(a.q)); }
        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }
        public static Vector3 operator *(Quaternion a, Vector3 v) { return Vector3.FromN(N.Vector3.Transform(v.ToN(), a.q)); }

        /// <summary>Degrees 0 to 360 in the Z, X, Y order of Euler.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 ex = this * Vector3.right, ey = this * Vector3.up, ez = this * Vector3.forward;
                float ax = (float)Math.Asin(Mathf.Clamp(-ez.y, -1f, 1f));
                float ay, az;
                if (Math.Abs(ez.y) < 0.9999f) { ay = (float)Math.Atan2(ez.x, ez.z); az = (float)Math.Atan2(ex.y, ey.y); }
                else { ay = (float)Math.Atan2(-ex.z, ex.x); az = 0f; }
                return new Vector3(Wrap(ax * Mathf.Rad2Deg), Wrap(ay * Mathf.Rad2Deg), Wrap(az * Mathf.Rad2Deg));
            }
        }
        static float Wrap(float a) { a %= 360f; if (a < 0f) a += 360f; return a >= 359.9995f || a == 0f ? 0f : a; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
    }

    /// <summary>Kept as its edges, so setting one edge keeps the opposite one.</summary>
    public struct Rect
    {
        public float xMin, yMin, xMax, yMax;
        public Rect(float x, float y, float width, float height) { xMin = x; yMin = y; xMax = x + width; yMax = y + height; }
        public float height { get { return yMax - yMin; } }
        public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// Always below 1 here, from System.Random; Unity's value can also be exactly 1.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }
}
