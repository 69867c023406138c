// Stand-in for the Unity engine's runtime classes (UnityEngine): plain, set and read by the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Frame timing; the host sets both values each frame.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; set; }
        public static float time { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the message to standard error, whereas Unity sends it to its console and log as
        /// an error.
        /// </summary>
        public static void LogError(object p_message) => Console.Error.WriteLine(p_message);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Stays at 16:9 until set, whereas Unity works out the aspect from the screen or render
        /// target.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>
        /// The camera on the newest living object tagged "MainCamera".
        /// </summary>
        public static Camera main => GameObject.All.LastOrDefault(x => x && x.tag == "MainCamera")?.GetComponent<Camera>();
    }

    public class Light : Behaviour { }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The world-space box that holds the scaled and turned collider.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Quaternion turn = transform.rotation;
                // Only this object's own localScale is used, so a parent's scale does not size the
                // box, unlike Unity, which uses the full world scale.
                Vector3 e = Vector3.Scale(size, transform.localScale) * 0.5f;
                Vector3 extents = Abs(turn * Vector3.right) * e.x + Abs(turn * Vector3.up) * e.y + Abs(turn * Vector3.forward) * e.z;
                return new Bounds(transform.position + turn * Vector3.Scale(center, transform.localScale), extents * 2f);
            }
        }

        private static Vector3 Abs(Vector3 p_v) => new Vector3(MathF.Abs(p_v.x), MathF.Abs(p_v.y), MathF.Abs(p_v.z));
    }

    /// <summary>
    /// Holds named shader properties.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetFloat(string p_name, float p_value) => _floats[p_name] = p_value;
        public float GetFloat(string p_name) => _floats.GetValueOrDefault(p_name);
        public void SetColor(string p_name, Color p_value) => _colors[p_name] = p_value;
        public Color GetColor(string p_name) => _colors.GetValueOrDefault(p_name);
    }

    public static class Shader
    {
        private static readonly Dictionary<string, float> _globalFloats = new Dictionary<string, float>();

        public static void SetGlobalFloat(string p_name, float p_value) => _globalFloats[p_name] = p_value;
        public static float GetGlobalFloat(string p_name) => _globalFloats.GetValueOrDefault(p_name);
    }

    #region Attributes
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float p_min, float p_max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float p_min) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
    #endregion
}
