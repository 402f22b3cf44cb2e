// Stand-in for the Unity engine, which cannot run here: Vector3, Quaternion, Color, Plane, Bounds,
// LayerMask and Mathf, with only the members the scripts call.
using System;

namespace UnityEngine
{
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

        public Vector3 normalized
        {
            // A zero vector gives NaN components in this stub, unlike Unity, which returns the
            // zero vector for lengths near zero.
            get { return this / (float)Math.Sqrt(Dot(this, this)); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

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

        public static Color red
        {
            get { return new Color(1, 0, 0, 1); }
        }

        public static Color blue
        {
            get { return new Color(0, 0, 1, 1); }
        }

        public static Color yellow
        {
            get { return new Color(1, 0.92f, 0.016f, 1); }
        }
    }

    /// <summary>
    /// The points p with Dot(normal, p) + distance = 0; positive on the side the normal points to
    /// </summary>
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }
    }

    /// <summary>
    /// Axis-aligned box
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        /// <summary>
        /// Squared distance from the point to the nearest point of the box, 0 inside it
        /// </summary>
        public float SqrDistance(Vector3 point)
        {
            float dx = Math.Max(Math.Abs(point.x - center.x) - size.x / 2, 0);
            float dy = Math.Max(Math.Abs(point.y - center.y) - size.y / 2, 0);
            float dz = Math.Max(Math.Abs(point.z - center.z) - size.z / 2, 0);
            return dx * dx + dy * dy + dz * dz;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
