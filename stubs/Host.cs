// Stand-in for Unity, which can't run here: the host's part. It keeps the build list and the running scene,
// wakes and updates the scripts, runs their coroutines and InvokeRepeating calls, clones and destroys objects
// and takes the player's input. play/ and the tests drive it; the scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public const float step = 0.02f;
        public static bool quitting;

        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Object> doomed = new();
        internal static readonly List<Routine> routines = new();
        internal static readonly List<Invocation> invokes = new();
        internal static (string name, Action compose)[] scenes;
        internal static int activeScene, pendingScene = -1;
        private static bool composing;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public double scaledAt, realAt;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        public static void Start(params (string name, Action compose)[] buildList)
        {
            scenes = buildList;
            quitting = false;
            Time.timeScale = 1;
            Time.time = Time.realtime = Time.frameCount = 0;
            Input.held.Clear();
            Array.Clear(Input.mouseHeld);
            Input.mousePosition = default;
            EventSystem.current.pointerOverUI = false;
            Load(0);
        }

        public static GameObject Prefab(GameObject original)
        {
            original.prefab = true;
            return original;
        }

        public static IEnumerable<T> Live<T>() => objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / step); frame++)
                Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtime += step;
            Time.frameCount++;
            var behaviours = Live<MonoBehaviour>();
            foreach (var behaviour in behaviours)
                Begin(behaviour);
            Physics2D.Step();
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => b.live))
            {
                Begin(behaviour);
                Call(behaviour, "Update");
            }
            foreach (var invocation in invokes.ToList().Where(i => i.at <= Time.time + 1e-4 && invokes.Contains(i) && !i.owner.destroyed))
            {
                invocation.at += invocation.rate;
                Call(invocation.owner, invocation.method);
            }
            foreach (var routine in routines.ToList().Where(r => routines.Contains(r)))
            {
                if (!routine.owner.live)
                    routines.Remove(routine);
                else if (Time.frameCount >= routine.frame && Time.time + 1e-4 >= routine.scaledAt && Time.realtime + 1e-4 >= routine.realAt)
                    Advance(routine);
            }
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => b.live))
                Call(behaviour, "LateUpdate");
            Input.down.Clear();
            Array.Clear(Input.mouseDown);
            Array.Clear(Input.mouseUp);
            Input.scroll = 0;
            foreach (var obj in doomed.ToList())
                Remove(obj);
            doomed.Clear();
            if (pendingScene >= 0)
                Load(pendingScene);
        }

        public static void Key(KeyCode key, bool pressed)
        {
            if (pressed && Input.held.Add(key))
                Input.down.Add(key);
            else if (!pressed)
                Input.held.Remove(key);
        }

        public static void Mouse(int button, bool pressed)
        {
            if (Input.mouseHeld[button] != pressed)
                (pressed ? Input.mouseDown : Input.mouseUp)[button] = true;
            Input.mouseHeld[button] = pressed;
        }

        public static void MoveMouse(Vector3 screenPoint) => Input.mousePosition = screenPoint;

        public static void Scroll(float amount) => Input.scroll = amount;

        public static void PointerOverUI(bool over) => EventSystem.current.pointerOverUI = over;

        private static void Load(int index)
        {
            pendingScene = -1;
            foreach (var obj in objects.ToList())
                Remove(obj);
            routines.Clear();
            invokes.Clear();
            Physics2D.touching.Clear();
            activeScene = index;
            composing = true;
            scenes[index].compose();
            composing = false;
            foreach (var obj in objects.ToList())
                Wake(obj);
        }

        private static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            objects.Remove(gameObject);
            gameObject.transform.SetParent(null, false);
            foreach (var child in gameObject.transform.children.ToList())
                Remove(child.gameObject);
            foreach (var each in gameObject.components)
                each.destroyed = true;
        }

        internal static void Wake(GameObject gameObject)
        {
            if (composing || !gameObject.live)
                return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToList())
                Wake(child.gameObject);
        }

        private static void Begin(MonoBehaviour behaviour)
        {
            if (!behaviour.started && behaviour.live)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Advance(routine);
        }

        private static void Advance(Routine routine)
        {
            bool more = false;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = Time.frameCount + 1;
            // Any other yielded value, including a nested coroutine or a WaitUntil, resumes the
            // routine on the next frame here. Unity instead waits for a yielded Coroutine to
            // finish and for a WaitUntil to be met.
            routine.scaledAt = routine.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            routine.realAt = routine.steps.Current is WaitForSecondsRealtime realWait ? Time.realtime + realWait.seconds : 0;
        }

        // Calls a message or a named method, private or public, as Unity does; an exception goes to stderr.
        internal static object Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static void Send(GameObject receiver, string message, object arg)
        {
            foreach (var behaviour in receiver.components.OfType<MonoBehaviour>().ToList())
                if (behaviour.live)
                    Call(behaviour, message, arg);
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, map);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = original.transform.position;
            clone.transform.localEulerAngles = original.transform.eulerAngles;
            foreach (var (from, to) in map.Where(pair => pair.Key is Component && pair.Key is not Transform))
                CopyFields(from, to, map);
            Wake(clone);
            return clone;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
                map[component] = copy.Attach(component.GetType());
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Public and [SerializeField] fields are copied; a reference into the original's hierarchy points at the clone's counterpart.
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        var value = field.GetValue(from);
                        // A public field marked [NonSerialized], or one of a type Unity doesn't
                        // serialize such as a Dictionary, is copied here, with the reference
                        // shared with the original. Unity's Instantiate instead leaves such a
                        // field as the clone's own initializer sets it.
                        field.SetValue(to, value is Object obj && map.TryGetValue(obj, out var counterpart) ? counterpart : value);
                    }
        }
    }
}
