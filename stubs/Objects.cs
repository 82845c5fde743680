// Stand-in for Unity's objects, game objects, components and transforms: not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private int instanceId = ++nextInstanceId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return this.instanceId;
        }

        internal Object Copy()
        {
            // MemberwiseClone is shallow, so lists, arrays and other reference fields stay shared
            // with the original; Unity's Instantiate copies serialized fields instead, which is
            // why components undo the sharing in Copied.
            var copy = (Object)this.MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            return copy;
        }

        /// <summary>
        /// A copy of a ScriptableObject with its field values.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.Copy();
        }

        /// <summary>
        /// A copy of the game object with copies of its components, placed under parent as the
        /// original sits under its own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.activeSelf = original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.right = original.transform.right;
            // Only the object's own components are cloned and its child objects are not, unlike
            // Unity, which copies the whole hierarchy under the original.
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.Copy();
                clone.gameObject = copy;
                clone.Copied();
                copy.components.Add(clone);
            }
            Engine.Awake(copy);
            return copy;
        }

        /// <summary>
        /// The components of type T on the open scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().ToArray();
        }

        public static void Destroy(Object target)
        {
            // Destruction happens at once here, while Unity defers Destroy to the end of the
            // current frame, so code reading the object later in the same frame sees it as null
            // sooner than in Unity.
            if (target is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (var component in gameObject.components)
                    component.destroyed = true;
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                Engine.sceneObjects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        /// <summary>
        /// A destroyed object reads as null, as in Unity.
        /// </summary>
        public static implicit operator bool(Object target)
        {
            return !ReferenceEquals(target, null) && !target.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object target ? this == target : other == null && !this;
        }

        public override int GetHashCode()
        {
            return this.instanceId;
        }

        public override string ToString()
        {
            return this.name;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Returns a plain new instance without the Awake and OnEnable calls that Unity makes
            // on CreateInstance.
            return new T();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            this.transform = new Transform { gameObject = this };
            this.components.Add(this.transform);
            Engine.sceneObjects.Add(this);
        }

        /// <summary>
        /// The open scene's first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.sceneObjects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            this.activeSelf = value;
            Engine.Awake(this);
        }

        public T GetComponent<T>()
        {
            return this.components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            this.components.Add(component);
            Engine.Awake(this);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Called on a copy made by Instantiate, so it holds no state shared with the original.
        /// </summary>
        internal virtual void Copied()
        {
        }

        /// <summary>
        /// Advances the component by one frame after the scripts' Updates.
        /// </summary>
        internal virtual void Advance(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void Copied()
        {
            this.awoken = this.started = false;
        }
    }

    /// <summary>
    /// World position, facing in the XY plane and scale; children keep their offset to the parent.
    /// </summary>
    public sealed class Transform : Component
    {
        private Transform parentTransform;
        private float angle;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1.0f, 1.0f, 1.0f);

        public Vector3 position
        {
            // The world position is the parent's position plus localPosition, ignoring the
            // parent's facing and scale, unlike Unity, which rotates and scales the offset by its
            // parents.
            get { return this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition; }
            set { this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position; }
        }

        public Vector3 right
        {
            get { return new Vector3((float)Math.Cos(this.angle), (float)Math.Sin(this.angle), 0.0f); }
            set { this.angle = (float)Math.Atan2(value.y, value.x); }
        }

        public Transform parent
        {
            get { return this.parentTransform; }
            set
            {
                var worldPosition = this.position;
                this.parentTransform?.children.Remove(this);
                this.parentTransform = value;
                value?.children.Add(this);
                this.position = worldPosition;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
