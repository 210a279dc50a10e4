// Stand-in for the Unity engine's Vector3, Quaternion, Random and Time: only the members the
// game's scripts call. The vector math is handed on to System.Numerics. Not Unity's code.
using System;
using System.Globalization;
using Num = System.Numerics;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        internal Num.Vector3 N { get { return new Num.Vector3(x, y, z); } }
        internal static Vector3 From(Num.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.N + b.N); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.N - b.N); }
        // As in the engine, == allows for float error while Equals is exact.
        public static bool operator ==(Vector3 a, Vector3 b) { return (a.N - b.N).LengthSquared() < 9.99999944E-11f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
        public override bool Equals(object other) { return other is Vector3 v && Equals(v); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        public static float Distance(Vector3 a, Vector3 b) { return Num.Vector3.Distance(a.N, b.N); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return From(Num.Vector3.Lerp(a.N, b.N, Math.Clamp(t, 0f, 1f))); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    [Serializable]
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        Num.Quaternion N { get { return new Num.Quaternion(x, y, z, w); } }
        static Quaternion From(Num.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.N * b.N); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(Num.Vector3.Transform(v.N, q.N)); }

        internal static Quaternion Inverse(Quaternion q) { return From(Num.Quaternion.Inverse(q.N)); }

        // Local +z turned to the direction, +y kept up.
        internal static Quaternion LookRotation(Vector3 direction)
        {
            Num.Vector3 f = Num.Vector3.Normalize(direction.N);
            Num.Vector3 r = Num.Vector3.Normalize(Num.Vector3.Cross(Num.Vector3.UnitY, f));
            Num.Vector3 u = Num.Vector3.Cross(f, r);
            return From(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(
                r.X, r.Y, r.Z, 0f, u.X, u.Y, u.Z, 0f, f.X, f.Y, f.Z, 0f, 0f, 0f, 0f, 1f)));
        }
    }

    /// <summary>A seeded xorshift generator; restoring a state replays the same draws.</summary>
    public static class Random
    {
        [Serializable]
        public struct State { public int s0, s1, s2, s3; }

        static State current = Seeded(Environment.TickCount);

        public static State state { get { return current; } set { current = value; } }

        public static void InitState(int seed) { current = Seeded(seed); }

        static State Seeded(int seed)
        {
            State s;
            uint v = (uint)seed;
            s.s0 = (int)v; v = v * 1812433253u + 1u;
            s.s1 = (int)v; v = v * 1812433253u + 1u;
            s.s2 = (int)v; v = v * 1812433253u + 1u;
            s.s3 = (int)v;
            return s;
        }

        static uint Next()
        {
            uint t = (uint)current.s0;
            t ^= t << 11;
            uint last = (uint)current.s3;
            current.s0 = current.s1; current.s1 = current.s2; current.s2 = current.s3;
            current.s3 = (int)(last ^ (last >> 19) ^ t ^ (t >> 8));
            return (uint)current.s3;
        }

        public static float value { get { return (Next() >> 8) / 16777216f; } }
        public static float Range(float min, float max) { return min + value * (max - min); }
        public static int Range(int min, int max) { return max > min ? min + (int)(Next() % (uint)(max - min)) : min; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
