// Stand-in for Unity, which can't run here: objects, game objects, components, transforms and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Host.Clone(original);

        public static void Destroy(Object obj) => Host.doomed.Add(obj);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var asset = new T();
            Host.Call(asset, "OnEnable");
            return asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool prefab;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !destroyed && activeInHierarchy && !root.prefab;
        internal GameObject root => transform.parent is null ? this : transform.parent.gameObject.root;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                Attach(type);
            Host.objects.Add(this);
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Host.Wake(this);
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
                Host.Wake(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
                child.gameObject.Collect(found);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.live && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal bool live => !destroyed && gameObject.live;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = new(1, 1, 1);

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            // Angles here add up axis by axis and are never wrapped, so a result can be negative
            // or above 360. Unity composes the rotations and gives each angle in the range 0 to
            // 360.
            get => parent is null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent is null ? value : value - parent.eulerAngles;
        }

        internal float scale => Math.Abs(localScale.x) * (parent is null ? 1 : parent.scale);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // When worldPositionStays is true, only the position and the angles are kept here and
            // localScale is left as it was. Unity also changes the local scale so that the world
            // scale is kept.
            Vector3 world = position, euler = eulerAngles;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = euler;
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            eulerAngles = rotation.eulerAngles;
        }

        // Unity turns about Z first, then Y; X is never turned by the scripts.
        public Vector3 TransformPoint(Vector3 point)
        {
            var scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            var local = localPosition + Turn(Turn(scaled, localEulerAngles.z, 2), localEulerAngles.y, 1);
            return parent is null ? local : parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = parent is null ? point : parent.InverseTransformPoint(point);
            var turned = Turn(Turn(local - localPosition, -localEulerAngles.y, 1), -localEulerAngles.z, 2);
            return new Vector3(turned.x / localScale.x, turned.y / localScale.y, localScale.z == 0 ? 0 : turned.z / localScale.z);
        }

        private static Vector3 Turn(Vector3 p, float degrees, int axis)
        {
            float c = MathF.Cos(degrees * MathF.PI / 180), s = MathF.Sin(degrees * MathF.PI / 180);
            return axis == 2 ? new Vector3(p.x * c - p.y * s, p.x * s + p.y * c, p.z) : new Vector3(p.x * c + p.z * s, p.y, p.z * c - p.x * s);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Host.Call(this, methodName));

        /// <summary>
        /// Removes any routine with these steps, whichever behaviour started it. Unity stops only
        /// the routines of this behaviour.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Host.routines.RemoveAll(r => r.steps == routine);

        public void StopAllCoroutines() => Host.routines.RemoveAll(r => ReferenceEquals(r.owner, this));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });

        public void CancelInvoke() => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }
}
