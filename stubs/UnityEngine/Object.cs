// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour, ScriptableObject, coroutines): plain in-memory objects, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object equals null, as in the game engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals compares references only, so a destroyed object is not Equals to null here,
        /// unlike Unity, whose Equals treats it as null the way == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, where Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Host.Destroy(obj);
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        // Copies a game object (or a component's game object) with its children, components and their field values;
        // references into the copied hierarchy point at the copy. Other objects are copied member by member.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is not GameObject && original is not Component)
            {
                // A shallow copy: lists, arrays and other reference fields stay shared with the
                // original, whereas Unity builds the copy from the serialized fields.
                var clone = (T)original.MemberwiseClone();
                clone.destroyed = false;
                return clone;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = CopyTree(root, parent, map);
            copy.name += "(Clone)";
            // Unity keeps the original's active state; here a copy of an object marked template
            // starts active.
            copy.active = root.active || root.template;
            copy.template = false;
            foreach (var (from, to) in map)
            {
                if (from is Component)
                {
                    CopyFields(from, to, map);
                }
            }
            Host.Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { active = from.active, template = from.template };
            to.transform.SetParent(parent, false);
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (var c in from.components.Where(c => c is not Transform))
            {
                var componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                componentCopy.go = to;
                to.components.Add(componentCopy);
                map[c] = componentCopy;
            }
            foreach (var child in from.transform.children.Where(c => !c.destroyed))
            {
                CopyTree(child.gameObject, to.transform, map);
            }
            return to;
        }

        // Copies what the game engine would serialize: public and [SerializeField] fields, and the stand-ins' own state.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.GetValueOrDefault(o, o);
                case UnityEventBase e:
                    // The copy keeps the listeners wired as in a scene file, a listener on the copied hierarchy calling the copy.
                    var eventCopy = (UnityEventBase)Activator.CreateInstance(e.GetType());
                    e.persistent.ForEach(d => eventCopy.AddPersistent(
                        d.Target is Object t ? Delegate.CreateDelegate(d.GetType(), map.GetValueOrDefault(t, t), d.Method) : d));
                    return eventCopy;
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var copy = (Array)a.Clone();
                    for (var i = 0; i < a.Length; i++)
                    {
                        copy.SetValue(Remap(a.GetValue(i), map), i);
                    }
                    return copy;
                // Lists and nested serializable objects pass through as the same reference, so
                // copy and original share them, unlike Unity, which gives the copy its own.
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new();
        [NonSerialized] internal readonly Scene sceneOf;
        public Scene scene => sceneOf;
        internal bool active = true, template;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects not made for UI.
            transform = new RectTransform { go = this };
            components.Add(transform);
            sceneOf = Host.building ?? SceneManager.active;
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy)
            {
                Host.Deactivate(this);
            }
            else if (!was && activeInHierarchy)
            {
                Host.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)Host.Add(this, typeof(T));
        public Component AddComponent(Type type) => Host.Add(this, type);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public override string name { get => go.name; set => go.name = value; }
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls no OnEnable or OnDisable here, unlike Unity, which calls them when
        /// the value changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs; Unity's CreateInstance also calls Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A running coroutine: a stack of nested enumerators, resumed by the host once a frame.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal readonly int startFrame = Host.frame;
        internal double wakeAt;
        internal Coroutine waitFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Advance()
        {
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            if (waitFor is { done: false } || Host.now < wakeAt)
            {
                return;
            }
            waitFor = null;
            while (stack.Count > 0)
            {
                var routine = stack.Peek();
                try
                {
                    if (!routine.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                switch (routine.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine { done: true }:
                        continue;
                    case Coroutine other:
                        waitFor = other;
                        return;
                    case WaitForSeconds wait:
                        wakeAt = Host.now + wait.seconds - 1e-6;
                        return;
                    default:
                        return;
                }
            }
            done = true;
        }
    }
}
