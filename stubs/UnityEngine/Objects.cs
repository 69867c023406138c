// Stand-in for the Unity engine's object model (UnityEngine): plain, with only the members src/ and the example call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        #region Variables
        private float _destroyTime = float.PositiveInfinity;
        #endregion
        #region Properties
        public string name { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Makes a new object named like the original, with the given pose and the original's scale.
        /// </summary>
        public static GameObject Instantiate(GameObject p_original, Vector3 p_position, Quaternion p_rotation)
        {
            GameObject copy = new GameObject(p_original.name + "(Clone)") { tag = p_original.tag };
            copy.transform.localPosition = p_position;
            copy.transform.localRotation = p_rotation;
            copy.transform.localScale = p_original.transform.localScale;
            return copy;
        }

        /// <summary>
        /// Destroys the object once <see cref="Time.time"/> has passed the call time plus p_time.
        /// </summary>
        public static void Destroy(Object p_object, float p_time = 0f)
        {
            p_object._destroyTime = Time.time + p_time;
        }

        private static bool Exists(Object p_object) => p_object is not null && Time.time <= p_object._destroyTime;

        public static bool operator ==(Object p_a, Object p_b) => !Exists(p_a) && !Exists(p_b) || ReferenceEquals(p_a, p_b);
        public static bool operator !=(Object p_a, Object p_b) => !(p_a == p_b);
        public static implicit operator bool(Object p_object) => Exists(p_object);
        public override bool Equals(object p_other) => p_other is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();
        #endregion
    }

    /// <summary>
    /// A scene object: a transform and a list of components.
    /// </summary>
    public sealed class GameObject : Object
    {
        #region Variables
        internal static readonly List<GameObject> All = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();
        #endregion
        #region Properties
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        #endregion

        #region Constructors
        public GameObject(string p_name = "New Game Object")
        {
            name = p_name;
            transform = AddComponent<Transform>();
            All.Add(this);
        }
        #endregion

        #region Methods
        public void SetActive(bool p_value) => activeSelf = p_value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches this object first, then its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            return own != null ? own : transform.Children.Select(x => x.gameObject.GetComponentInChildren<T>()).FirstOrDefault(x => x != null);
        }
        #endregion
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// Local pose of an object; the world pose goes through the parents.
    /// </summary>
    public class Transform : Component
    {
        #region Variables
        internal readonly List<Transform> Children = new List<Transform>();
        #endregion
        #region Properties
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position => parent == null ? localPosition : parent.ToWorld(localPosition);
        public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
        #endregion

        #region Methods
        /// <summary>
        /// Moves this transform under p_parent; its local pose stays as it is.
        /// </summary>
        public void SetParent(Transform p_parent)
        {
            parent?.Children.Remove(this);
            parent = p_parent;
            parent?.Children.Add(this);
        }

        private Vector3 ToWorld(Vector3 p_local)
        {
            Vector3 point = localPosition + localRotation * Vector3.Scale(localScale, p_local);
            return parent == null ? point : parent.ToWorld(point);
        }
        #endregion
    }
}
