// Stand-in for Unity's math types (UnityEngine): plain, but the math it is asked is real (left-handed, Y up, Z forward).
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
        public static Vector3 operator -(Vector3 p_a) => new Vector3(-p_a.x, -p_a.y, -p_a.z);
        public static Vector3 operator *(Vector3 p_a, float p_d) => new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d);
        public static Vector3 operator /(Vector3 p_a, float p_d) => new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d);

        public static float Dot(Vector3 p_a, Vector3 p_b) => p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z;
        public static Vector3 Cross(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.y * p_b.z - p_a.z * p_b.y, p_a.z * p_b.x - p_a.x * p_b.z, p_a.x * p_b.y - p_a.y * p_b.x);
        public static Vector3 Scale(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);
        public static float Distance(Vector3 p_a, Vector3 p_b) => (p_a - p_b).magnitude;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int p_x, int p_y) { x = p_x; y = p_y; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float p_x, float p_y, float p_z, float p_w) { x = p_x; y = p_y; z = p_z; w = p_w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>
        /// Angles in degrees, read back in Unity's Z, X, Y order and kept in 0..360.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(-2f * (y * z - w * x), -1f, 1f))),
            Degrees(MathF.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y))),
            Degrees(MathF.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z))));

        /// <summary>
        /// Rotates p_z degrees around Z, then p_x around X, then p_y around Y, as Unity does.
        /// </summary>
        public static Quaternion Euler(float p_x, float p_y, float p_z) => AngleAxis(p_y, Vector3.up) * AngleAxis(p_x, Vector3.right) * AngleAxis(p_z, Vector3.forward);

        public static Quaternion Euler(Vector3 p_euler) => Euler(p_euler.x, p_euler.y, p_euler.z);

        public static Quaternion AngleAxis(float p_angle, Vector3 p_axis)
        {
            float half = p_angle * MathF.PI / 360f;
            Vector3 axis = p_axis.normalized * MathF.Sin(half);
            return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
        }

        /// <summary>
        /// The rotation whose forward axis is p_forward and whose up axis lies toward p_upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 p_forward, Vector3 p_upwards)
        {
            // A zero p_forward makes f, r and u all zero and falls through to the last branch,
            // giving (0, 0, 0.5, 0), which is not a unit rotation; Unity instead returns identity
            // and logs that the viewing vector is zero.
            Vector3 f = p_forward.normalized;
            Vector3 r = Vector3.Cross(p_upwards, f).normalized;
            Vector3 u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4f);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = MathF.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(s / 4f, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = MathF.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, s / 4f, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = MathF.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4f, (r.y - u.x) / t);
        }

        public static Quaternion operator *(Quaternion p_a, Quaternion p_b) => new Quaternion(
            p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
            p_a.w * p_b.y - p_a.x * p_b.z + p_a.y * p_b.w + p_a.z * p_b.x,
            p_a.w * p_b.z + p_a.x * p_b.y - p_a.y * p_b.x + p_a.z * p_b.w,
            p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);

        public static Vector3 operator *(Quaternion p_q, Vector3 p_v)
        {
            Vector3 q = new Vector3(p_q.x, p_q.y, p_q.z);
            Vector3 t = Vector3.Cross(q, p_v) * 2f;
            return p_v + t * p_q.w + Vector3.Cross(q, t);
        }

        private static float Degrees(float p_radians) => (p_radians * 180f / MathF.PI % 360f + 360f) % 360f;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1f) { r = p_r; g = p_g; b = p_b; a = p_a; }

        public static Color black => new Color(0f, 0f, 0f, 1f);

        /// <summary>
        /// Blends p_a toward p_b, with p_t kept in 0..1.
        /// </summary>
        public static Color Lerp(Color p_a, Color p_b, float p_t)
        {
            float t = Math.Clamp(p_t, 0f, 1f);
            return new Color(p_a.r + (p_b.r - p_a.r) * t, p_a.g + (p_b.g - p_a.g) * t, p_a.b + (p_b.b - p_a.b) * t, p_a.a + (p_b.a - p_a.a) * t);
        }

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static float Max(float p_a, float p_b) => p_a > p_b ? p_a : p_b;
        public static float Min(float p_a, float p_b) => p_a < p_b ? p_a : p_b;

        /// <summary>
        /// True when the two differ by less than a millionth of the larger, or by a few float epsilons near zero.
        /// </summary>
        public static bool Approximately(float p_a, float p_b) => MathF.Abs(p_b - p_a) < Max(1e-6f * Max(MathF.Abs(p_a), MathF.Abs(p_b)), float.Epsilon * 8f);
    }

    /// <summary>
    /// An axis-aligned box in world space.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 p_center, Vector3 p_size) { center = p_center; size = p_size; }

        public Vector3 extents => size * 0.5f;
    }

    /// <summary>
    /// A plane as a unit normal and the distance term d of dot(normal, point) + d = 0.
    /// </summary>
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 p_normal, Vector3 p_point)
        {
            normal = p_normal.normalized;
            distance = -Vector3.Dot(normal, p_point);
        }

        public float GetDistanceToPoint(Vector3 p_point) => Vector3.Dot(normal, p_point) + distance;
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// The camera's six frustum planes (left, right, bottom, top, near, far), normals pointing inward.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera p_camera)
        {
            Transform view = p_camera.transform;
            Vector3 p = view.position;
            Vector3 f = view.rotation * Vector3.forward, u = view.rotation * Vector3.up, r = view.rotation * Vector3.right;
            float tanV = MathF.Tan(p_camera.fieldOfView * MathF.PI / 360f), tanH = tanV * p_camera.aspect;
            return new[]
            {
                new Plane(r + f * tanH, p), new Plane(f * tanH - r, p),
                new Plane(u + f * tanV, p), new Plane(f * tanV - u, p),
                new Plane(f, p + f * p_camera.nearClipPlane), new Plane(-f, p + f * p_camera.farClipPlane),
            };
        }

        /// <summary>
        /// True unless the box lies wholly behind one of the planes.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] p_planes, Bounds p_bounds)
        {
            Vector3 e = p_bounds.extents;
            foreach (Plane plane in p_planes)
            {
                float reach = MathF.Abs(plane.normal.x) * e.x + MathF.Abs(plane.normal.y) * e.y + MathF.Abs(plane.normal.z) * e.z;
                if (plane.GetDistanceToPoint(p_bounds.center) + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
