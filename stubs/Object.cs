// Stands in for the Unity engine: objects, components and their messages as src/ calls them, and
// the host side (frame loop, scene loading, contacts) that the start and the tests drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        readonly int id = ++ids;
        internal bool gone;
        public string name;

        internal virtual bool Gone => gone;

        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Accepts only a GameObject; a component throws InvalidCastException here, whereas
            // Unity clones the component's whole object and returns the copy of that component.
            var source = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var clone = source.Clone(null, position - source.transform.position, map);
            clone.transform.rotation = rotation;
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                // Field values are copied; references into the cloned hierarchy point to the clones.
                for (var t = pair.Key.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Copies every instance field, private ones included, whereas Unity's
                    // Instantiate copies only serialized fields.
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var copy) ? copy : value);
                    }
                }
            }
            Engine.Wake(clone);
            return (T)(Object)clone;
        }

        /// <summary>
        /// Accepts only a GameObject; Unity's Destroy also accepts a component and removes just
        /// that component, which throws InvalidCastException here.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static void DestroyImmediate(Object obj) => ((GameObject)obj).Kill();

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool live, kept;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Host side: a child of parent, and with template set (or a template parent) an object for
        /// Instantiate only, which gets no messages and is not found by tag.
        /// </summary>
        public GameObject(string name, Transform parent = null, bool template = false)
        {
            this.name = name;
            transform = Add(new Transform());
            transform.parent = parent;
            parent?.children.Add(transform);
            live = !template && (parent == null || parent.gameObject.live);
            if (live) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (gone) throw new InvalidOperationException(name + " has been destroyed");
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Add(new T());
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// Any string works as a tag, and an unknown tag simply finds nothing, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Clone(Transform parent, Vector3 shift, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name + "(Clone)", parent) { tag = tag, activeSelf = activeSelf };
            clone.transform.position = transform.position + shift;
            clone.transform.rotation = transform.rotation;
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (var c in components.Skip(1)) map[c] = clone.Add((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in transform.children) child.gameObject.Clone(clone.transform, shift, map);
            return clone;
        }

        internal void Kill()
        {
            if (gone) return;
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.awoken)) b.Send("OnDestroy");
            gone = true;
            Engine.objects.Remove(this);
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Gone => gameObject.Gone;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public static void print(object message) => Debug.Log(message);

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent leaves its children's positions as they were, unlike
        /// Unity, where children move with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) =>
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void DetachChildren()
        {
            foreach (var child in children) child.parent = null;
            children.Clear();
        }
    }

    /// <summary>
    /// Host side: the frame loop around the scripts. A frame loads the scene asked for, calls Start
    /// and Update, moves rigidbodies and reports new contacts, runs due Invokes, then removes what
    /// was destroyed.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int scene = -1;
        public static bool quit;
        /// <summary>The build index that LoadScene asked for, built at the start of the next frame.</summary>
        public static int? next;
        internal static float time;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

        public static void Run(float seconds)
        {
            for (var frames = (int)MathF.Round(seconds / Time.deltaTime); frames > 0; frames--) Frame();
        }

        public static void Frame()
        {
            if (next is int index)
            {
                next = null;
                foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) o.Kill();
                scene = index;
                Time.timeSinceLevelLoad = 0;
                scenes[index]();
            }
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started)) if (Active(b)) { b.started = true; b.Send("Start"); }
            foreach (var b in behaviours.Where(b => b.started)) if (Active(b)) b.Send("Update");

            var live = objects.Where(o => o.activeInHierarchy).ToList();
            var bodies = live.Where(o => o.GetComponent<Rigidbody>() != null).ToList();
            // Bodies move by velocity alone, with no gravity or drag, unlike Unity, where gravity
            // acts on a rigidbody by default.
            foreach (var o in bodies) o.transform.position += o.GetComponent<Rigidbody>().velocity * Time.deltaTime;
            var touching = new HashSet<(GameObject, GameObject)>();
            foreach (var a in bodies)
            {
                // Contact means centres less than 1 unit apart with a root object, and needs no
                // colliders, unlike Unity, where both objects need colliders.
                foreach (var b in live.Where(b => b != a && b.transform.parent == null && Vector3.Distance(a.transform.position, b.transform.position) < 1))
                {
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (touching.Add(pair) && !contacts.Contains(pair))
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }
            contacts = touching;

            foreach (var call in invokes.Where(c => c.at <= time).ToList())
            {
                invokes.Remove(call);
                if (call.target) call.target.Send(call.method);
            }
            foreach (var o in doomed.ToList()) o.Kill();
            doomed.Clear();
            Input.down.Clear();
            time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
        }

        internal static void Wake(GameObject o)
        {
            if (!o.live || !o.activeInHierarchy) return;
            foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                b.Send("Awake");
            }
            foreach (var child in o.transform.children.ToList()) Wake(child.gameObject);
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Active(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        static void Touch(GameObject o, GameObject other)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) b.Send("OnCollisionEnter", new Collision { gameObject = other });
        }
    }
}
