// Stand-in for Unity's value types and maths: vectors, quaternions, colours, rects, bounds, layer
// masks, Mathf, AnimationCurve and Random (int ranges exclude the maximum). Unity is the host and is
// not on this machine.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float fLength = axis.magnitude;
            if (fLength < 1e-6f) return identity;
            float fHalf = 0.5f * angle * Mathf.Deg2Rad;
            float fSin = (float)Math.Sin(fHalf) / fLength;
            return new Quaternion(axis.x * fSin, axis.y * fSin, axis.z * fSin, (float)Math.Cos(fHalf));
        }

        /// <summary>Rotation about z, then x, then y, as Unity applies Euler angles.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, new Vector3(0f, 1f, 0f)) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float fDot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return fDot > 0.999999f ? 0f : (float)(Math.Acos(fDot) * 2.0 * Mathf.Rad2Deg);
        }

        public Vector3 eulerAngles
        {
            get
            {
                // Inverse of Euler: x from the rotated forward's height, then y and z.
                double fSinX = 2.0 * (w * x - y * z);
                double fX = Math.Abs(fSinX) >= 1.0 ? Math.Sign(fSinX) * Math.PI / 2.0 : Math.Asin(fSinX);
                double fY = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
                double fZ = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
                return new Vector3(Wrap(fX), Wrap(fY), Wrap(fZ));
            }
        }

        static float Wrap(double i_fRadians)
        {
            float fDegrees = (float)(i_fRadians * Mathf.Rad2Deg);
            fDegrees = Mathf.Repeat(fDegrees, 360f);
            return fDegrees >= 359.9999f ? 0f : fDegrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }

        public static float LerpAngle(float a, float b, float t)
        {
            float fDelta = Repeat(b - a, 360f);
            if (fDelta > 180f) fDelta -= 360f;
            return a + fDelta * Clamp01(t);
        }

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }

        /// <summary>Critically damped spring towards the target, reaching it in about smoothTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float fDeltaTime = Time.deltaTime;
            smoothTime = Max(0.0001f, smoothTime);
            float fOmega = 2f / smoothTime;
            float fX = fOmega * fDeltaTime;
            float fExp = 1f / (1f + fX + 0.48f * fX * fX + 0.235f * fX * fX * fX);
            float fChange = current - target;
            float fTemp = (currentVelocity + fOmega * fChange) * fDeltaTime;
            currentVelocity = (currentVelocity - fOmega * fTemp) * fExp;
            float fOutput = target + (fChange + fTemp) * fExp;
            if ((target - current > 0f) == (fOutput > target))
            {
                fOutput = target;
                // A zero deltaTime gives a velocity of 0 here, where Unity divides without a
                // guard. That case only reaches this branch when current already equals target,
                // because with no time step the output stays at current.
                currentVelocity = fDeltaTime > 0f ? (fOutput - target) / fDeltaTime : 0f;
            }
            return fOutput;
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // Equal start and end times divide by zero here and leave two keys with an infinite or
            // NaN slope, unlike Unity, which returns a curve with the single key (timeStart,
            // valueStart).
            float fSlope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, fSlope), new Keyframe(timeEnd, valueEnd, fSlope, 0f));
        }

        /// <summary>Hermite interpolation between the keys around the time; constant outside them.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe k0 = keys[i - 1], k1 = keys[i];
                if (time > k1.time) continue;
                float fSpan = k1.time - k0.time;
                if (fSpan <= 0f) return k1.value;
                float t = (time - k0.time) / fSpan, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * fSpan * k0.outTangent
                    + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * fSpan * k1.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run gives the same numbers, unlike Unity, which seeds itself at
        /// startup; System.Random also gives other numbers than Unity's generator for the same
        /// seed, including after InitState.
        /// </summary>
        static System.Random ms_tRandom = new System.Random(0);

        public static void InitState(int seed) { ms_tRandom = new System.Random(seed); }

        /// <summary>
        /// NextDouble lies in [0, 1), so 1 is never returned, unlike Unity, whose Random.value
        /// includes 1.0.
        /// </summary>
        public static float value { get { return (float)ms_tRandom.NextDouble(); } }

        /// <summary>
        /// Equal bounds give min, as in Unity; otherwise the maximum is excluded, as Unity's int
        /// overload does.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : ms_tRandom.Next(min, max); }

        /// <summary>
        /// This inherits the open upper end of value, so max itself never comes back, unlike Unity,
        /// whose float Range includes both ends; with min 2 and max 4 the result lies in [2, 4).
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
