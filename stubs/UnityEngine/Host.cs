// Stand-in for the game engine's player and its scene files: builds registered scenes and wires their fields, runs frames on a simulated clock, reads typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal const double FrameTime = 1.0 / 60;
        const int MaxWiringDepth = 8;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type[]> scenes = new();
        static readonly Dictionary<string, Action<Scene>> setups = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<Tween> tweens = new();
        internal static Scene building;
        internal static int frame;
        internal static double now;

        static readonly HashSet<(Type, string)> leftEmpty = new();

        public static void RegisterScene(string name, params Type[] rootComponents) => scenes[name] = rootComponents;

        // Fields that the code fills itself when it finds them empty: the scene files leave them empty.
        public static void LeaveEmpty(Type type, params string[] fields) => leftEmpty.UnionWith(fields.Select(f => (type, f)));

        // The setup adds what a scene file has beyond the wired fields (components that the code finds with GetComponent);
        // the fields of what it adds are wired after it.
        public static void RegisterScene(string name, Action<Scene> setup, params Type[] rootComponents)
        {
            scenes[name] = rootComponents;
            setups[name] = setup;
        }

        // One root object per type, named after it; a single load first unloads the scenes loaded before.
        internal static void Load(string name, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out var types))
            {
                Debug.LogWarning($"Scene '{name}' is not registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                assets.Clear();
                SceneManager.loaded.ToList().ForEach(Unload);
            }
            var scene = new Scene(name) { isLoaded = true };
            SceneManager.loaded.Add(scene);
            SceneManager.active = mode == LoadSceneMode.Single ? scene : SceneManager.active;
            building = scene;
            var shared = sceneShared = new Dictionary<Type, Object>();
            var roots = types.Select(t => (Component)(shared[t] = Add(new GameObject(t.Name), t))).ToList();
            roots.ForEach(c => Wire(c, c, shared, 0));
            if (setups.TryGetValue(name, out var setup))
            {
                setup(scene);
                Wire(scene);
            }
            building = null;
            roots.ForEach(c => Activate(c.gameObject));
        }

        static Dictionary<Type, Object> sceneShared;

        // Wires what a setup has added to the scene being built: its panels are shared like the wired ones.
        public static void Wire(Scene scene)
        {
            var all = scene.GetRootGameObjects().SelectMany(g => g.Tree()).SelectMany(g => g.components).ToList();
            all.Where(c => NearestStandIn(c.GetType()) == typeof(MonoBehaviour)).ToList().ForEach(c => sceneShared.TryAdd(c.GetType(), c));
            all.ForEach(c => Wire(c, c, sceneShared, 0));
        }

        internal static void Unload(Scene scene)
        {
            scene.GetRootGameObjects().ToList().ForEach(Destroy);
            scene.isLoaded = false;
            SceneManager.loaded.Remove(scene);
        }

        // Fills the empty serialized fields of a component the way a scene file would.
        static void Wire(object target, Component owner, Dictionary<Type, Object> shared, int depth)
        {
            for (var t = target.GetType(); depth < MaxWiringDepth && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))
                        || leftEmpty.Contains((f.DeclaringType, f.Name))
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        || f.GetValue(target) is { } value && !(value is Object o && o == null))
                    {
                        continue;
                    }
                    var prefab = f.Name.EndsWith("Prefab") || f.Name.EndsWith("Prefabs");
                    var element = f.FieldType.GetElementType();
                    if (f.FieldType.IsArray && Made(element))
                    {
                        var array = Array.CreateInstance(element, 4);
                        for (var i = 0; i < array.Length; i++)
                        {
                            array.SetValue(Make(element, f.Name + i, owner, prefab, true, shared, depth), i);
                        }
                        f.SetValue(target, array);
                    }
                    else if (Made(f.FieldType))
                    {
                        f.SetValue(target, Make(f.FieldType, f.Name, owner, prefab, false, shared, depth));
                    }
                    else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        f.SetValue(target, Asset(f.FieldType, owner, shared, depth));
                    }
                }
            }
        }

        // For a scene's setup: a listener wired as a scene file wires it; it stays through RemoveAllListeners and a copy of a prefab
        // calls the copy.
        public static void WireListener(UnityEvent e, UnityAction call) => e.AddPersistent(call);

        // For a scene's setup: an inactive prefab template under the owner, with its own fields wired.
        public static T CreatePrefab<T>(Component owner) where T : Component => (T)Make(typeof(T), typeof(T).Name, owner, true, false, new(), 0);

        // An asset is the one in Resources named after its type, or a new one, its fields wired; one per type for all that the
        // screen's scenes refer to, prefabs included.
        static readonly Dictionary<Type, Object> assets = new();

        static Object Asset(Type type, Component owner, Dictionary<Type, Object> shared, int depth)
        {
            if (!assets.TryGetValue(type, out var asset))
            {
                asset = assets[type] = (Object)typeof(Resources).GetMethod(nameof(Resources.Load)).MakeGenericMethod(type).Invoke(null, [type.Name]) ?? ScriptableObject.CreateInstance(type);
                Wire(asset, owner, shared, depth + 1);
            }
            return asset;
        }

        static bool Made(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract;

        // A panel (a view class, whose nearest stand-in base is MonoBehaviour, not named …View) is one object per scene;
        // a …View is a part of its owner, and an array element or a prefab (an inactive template) has parts of its own throughout;
        // art is a blank placeholder; anything else is a new child object.
        static Object Make(Type type, string name, Component owner, bool prefab, bool arrayElement, Dictionary<Type, Object> shared, int depth)
        {
            var panel = !arrayElement && !prefab && !type.Name.EndsWith("View") && NearestStandIn(type) == typeof(MonoBehaviour) && type != typeof(MonoBehaviour);
            if (panel && shared.TryGetValue(type, out var found))
            {
                return found;
            }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name) { active = !prefab, template = prefab };
            // A shared panel is a child of the scene's root object, like the panels of a scene file.
            go.transform.SetParent(panel && shared == sceneShared ? Top(owner.transform) : owner.transform, false);
            if (type == typeof(GameObject))
            {
                return go;
            }
            var component = Add(go, type);
            if (panel)
            {
                shared[type] = component;
            }
            Wire(component, component, prefab || arrayElement ? new() { [type] = component } : shared, depth + 1);
            return component;
        }

        static Transform Top(Transform t) => t.parent == null ? t : Top(t.parent);

        static Type NearestStandIn(Type t) => t.Assembly == typeof(Host).Assembly ? t : NearestStandIn(t.BaseType);

        internal static Component Add(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = go;
            go.components.Add(component);
            if (component is MonoBehaviour b)
            {
                Wake(b);
            }
            return component;
        }

        // Awake once, then OnEnable, for every behaviour of an object that has become active (not while a scene is built).
        internal static void Activate(GameObject go)
        {
            if (building == null && go.activeInHierarchy)
            {
                go.components.OfType<MonoBehaviour>().ToList().ForEach(Wake);
                go.transform.children.ToList().ForEach(c => Activate(c.gameObject));
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (building != null || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go) => go.Tree().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.onEnabled).ToList().ForEach(Disable);

        static void Disable(MonoBehaviour b)
        {
            b.onEnabled = false;
            StopCoroutines(b);
            Send(b, "OnDisable");
        }

        // The object equals null at once; it leaves its parent's children at the end of the frame.
        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Deactivate(go);
                var all = go.Tree().SelectMany(g => g.components.Where(c => !c.destroyed).Append<Object>(g)).ToList();
                all.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
                all.ForEach(o => o.destroyed = true);
            }
            else if (obj is Component c and not Transform)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.onEnabled)
                    {
                        Disable(b);
                    }
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Calls a message method (Awake, Start, Update, …) that the behaviour's class declares, public or not.
        static void Send(MonoBehaviour b, string message)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, Declared, Type.EmptyTypes);
                }
                messages[(type, message)] = method;
            }
            try
            {
                if (method?.Invoke(b, null) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning($"Coroutine couldn't be started because {owner.name} is inactive");
            }
            var coroutine = new Coroutine(owner, routine);
            coroutine.Advance();
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.Where(c => c.owner == owner).ToList().ForEach(c => c.done = true);

        // Each frame: Start for the behaviours not started yet, Update, coroutines, tweens, then destroyed objects leave.
        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames; i++)
            {
                now = ++frame * FrameTime;
                var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                foreach (var b in live.Where(b => !b.started))
                {
                    if (b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
                foreach (var b in live)
                {
                    if (b.started && b.isActiveAndEnabled)
                    {
                        Send(b, "Update");
                    }
                }
                coroutines.Where(c => c.startFrame < frame).ToList().ForEach(c => c.Advance());
                coroutines.RemoveAll(c => c.done);
                foreach (var t in tweens.ToList())
                {
                    try
                    {
                        t.Advance(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        t.dead = true;
                        Debug.LogException(e);
                    }
                }
                tweens.RemoveAll(t => t.dead);
                objects.Where(g => g.destroyed).ToList().ForEach(g => g.transform.parentTransform?.children.Remove(g.transform));
                objects.RemoveAll(g => g.destroyed);
            }
        }

        // Steps at least one frame, and on until no coroutine or tween is left and a frame changes nothing on the screen
        // (an Update may show what waited for the last animation).
        public static void RunUntilIdle(int maxFrames = 6000)
        {
            var frames = 0;
            string screen = null, last;
            do
            {
                last = screen;
                Step();
                screen = coroutines.Count + tweens.Count > 0 ? null : Listing();
            }
            while (++frames < maxFrames && (screen == null || screen != last));
        }

        // The screen's visible objects with their texts, buttons and toggles, one a line.
        static string Listing() => string.Concat(Roots().SelectMany(Active).Select(g =>
            new string(' ', 2 * Depth(g)) + g.name + string.Concat(g.components.Select(Describe)) + "\n"));

        // One command a line until the end or "quit": list, call, click, point, toggle, step.
        public static void RunCommands(TextReader input, TextWriter output)
        {
            RunUntilIdle();
            for (var line = input.ReadLine(); line != null && line.Trim() != "quit"; line = input.ReadLine())
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    Command(words, output);
                }
                catch (Exception e)
                {
                    output.WriteLine($"error: {(e is TargetInvocationException { InnerException: { } inner } ? inner : e).Message}");
                }
                RunUntilIdle();
            }
        }

        static void Command(string[] words, TextWriter output)
        {
            switch (words[0])
            {
                case "list":
                    output.Write(Listing());
                    return;
                case "call":
                    Call(words[1], words[2..]);
                    break;
                case "click":
                    var button = Find(words[1]).GetComponent<Button>() ?? throw new InvalidOperationException($"{words[1]} has no button");
                    if (!button.interactable)
                    {
                        throw new InvalidOperationException($"{words[1]} is not interactable");
                    }
                    button.onClick.Invoke();
                    break;
                case "point":
                    Find(words[1]).components.OfType<EventSystems.IPointerEnterHandler>().ToList().ForEach(h => h.OnPointerEnter(new()));
                    break;
                case "toggle":
                    (Find(words[1]).GetComponent<Toggle>() ?? throw new InvalidOperationException($"{words[1]} has no toggle")).isOn = words[2] == "on";
                    break;
                case "step":
                    Step(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                default:
                    throw new InvalidOperationException($"unknown command {words[0]}");
            }
            output.WriteLine("ok");
        }

        static string Describe(Component c) => c switch
        {
            TextMeshProUGUI t => $" \"{t.text?.Replace("\n", "\\n")}\"",
            Button b => b.interactable ? " [button]" : " [button] (disabled)",
            Toggle t => t.isOn ? " [toggle on]" : " [toggle off]",
            _ => "",
        };

        static IEnumerable<GameObject> Roots() => SceneManager.loaded.SelectMany(s => s.GetRootGameObjects());
        static IEnumerable<GameObject> Active(GameObject g) => g.activeSelf && !g.destroyed ? g.transform.children.SelectMany(c => Active(c.gameObject)).Prepend(g) : [];
        static int Depth(GameObject g) => g.transform.parent == null ? 0 : 1 + Depth(g.transform.parent.gameObject);
        static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        // An object's name, or the end of its path from a root ("Panel/Button").
        static GameObject Find(string path) =>
            Roots().SelectMany(Active).FirstOrDefault(g => ("/" + PathOf(g)).EndsWith("/" + path)) ?? throw new InvalidOperationException($"no active object {path}");

        // "Component.Method" on the first active component of that type, or "Path/To/Object:Component.Method".
        static void Call(string target, string[] args)
        {
            var colon = target.IndexOf(':');
            var dot = target.LastIndexOf('.');
            var typeName = target[(colon + 1)..dot];
            var candidates = colon < 0 ? Roots().SelectMany(Active) : [Find(target[..colon])];
            var component = candidates.SelectMany(g => g.components).FirstOrDefault(c => Is(c.GetType(), typeName))
                ?? throw new InvalidOperationException($"no active {typeName}");
            Exception error = new MissingMethodException($"{typeName} has no public method {target[(dot + 1)..]} taking {args.Length} arguments");
            foreach (var m in component.GetType().GetMethods().Where(m => m.Name == target[(dot + 1)..] && m.GetParameters().Length == args.Length))
            {
                object[] values;
                try
                {
                    values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
                }
                catch (Exception e)
                {
                    error = e;
                    continue;
                }
                if (m.Invoke(component, values) is IEnumerator routine && component is MonoBehaviour b)
                {
                    b.StartCoroutine(routine);
                }
                return;
            }
            throw error;
        }

        static bool Is(Type t, string name) => t != null && (t.Name == name || Is(t.BaseType, name));

        static object Parse(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(GameObject))
            {
                return Find(text);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Find(text).components.FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidOperationException($"{text} has no {type.Name}");
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
