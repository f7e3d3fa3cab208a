// A plain stand-in for the Unity engine (the host), not Unity itself: its loop. The host registers a
// builder for each scene, starts one and steps frames; each frame sends the messages as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>What a scene holds, built in code by the host; SceneManager.LoadScene builds it again.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static string activeScene, pendingScene;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject pressed;
        static double clock;
        static readonly string[] mouseMessages = { "OnMouseDown", "OnMouseOver", "OnMouseDrag", "OnMouseUp" };
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Call
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly float every;
            public float at;

            public Call(MonoBehaviour target, string method, float at, float every)
            {
                this.target = target;
                this.method = method;
                this.at = at;
                this.every = every;
            }
        }

        /// <summary>A new run, as a program start: all objects go, the clock restarts, Random is seeded, the scene is built.</summary>
        public static void Start(string scene, int seed)
        {
            foreach (var g in live.ToList())
            {
                DestroyNow(g);
            }
            destroys.Clear();
            invokes.Clear();
            touching.Clear();
            Array.Clear(Input.held);
            Array.Clear(Input.before);
            clock = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Random.InitState(seed);
            Load(scene);
        }

        /// <summary>Takes an object and its children out of the scene: an asset that only Instantiate copies.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            live.Remove(prefab);
            foreach (var child in prefab.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void Step(float deltaTime)
        {
            clock += deltaTime;
            Time.time = (float)clock;
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            AwakeAll();
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Mouse();
            foreach (var b in Behaviours().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (var call in invokes.Where(c => c.at <= Time.time).OrderBy(c => c.at).ToList())
            {
                if (!invokes.Contains(call)) continue;
                if (call.every > 0 && call.target != null) call.at += call.every; else invokes.Remove(call);
                if (call.target != null) Send(call.target, call.method);
            }
            Triggers();
            Input.held.CopyTo(Input.before, 0);
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                foreach (var g in live.Where(g => g.transform.parent is null && !g.keep).ToList())
                {
                    DestroyNow(g);
                }
                Load(pendingScene);
            }
        }

        static void Load(string scene)
        {
            activeScene = scene;
            pendingScene = null;
            Scenes[scene]();
            AwakeAll();
        }

        static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>
        /// Awake goes only to enabled behaviours here, unlike Unity, which calls Awake on a
        /// disabled behaviour of an active object too.
        /// </summary>
        static void AwakeAll()
        {
            foreach (var b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        /// <summary>Calls a message by name at any access level; what it throws is printed and the frame goes on.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (b.destroyed || Method(b, message) is not MethodInfo m) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        static MethodInfo Method(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m;
        }

        static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
            {
                Send(b, message, args);
            }
        }

        static bool Has(GameObject g, string message) => g.components.OfType<MonoBehaviour>().Any(b => Method(b, message) != null);

        static List<BoxCollider2D> Colliders() => Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToList();

        /// <summary>Whether the box of c, grown by width x height, holds (x, y).</summary>
        static bool Inside(BoxCollider2D c, Vector3 p, float width, float height)
        {
            var t = c.transform;
            // Boxes are treated as axis-aligned and the transform's rotation is ignored, unlike
            // Unity, whose BoxCollider2D turns with its transform.
            return Math.Abs(p.x - t.position.x) * 2 < c.size.x * t.localScale.x + width
                && Math.Abs(p.y - t.position.y) * 2 < c.size.y * t.localScale.y + height;
        }

        /// <summary>The mouse's object is the nearest (smallest z) under it that has a mouse message.</summary>
        static void Mouse()
        {
            var camera = Camera.main;
            if (camera == null) return;
            var point = camera.ScreenToWorldPoint(Input.mousePosition);
            // Picking ignores boxes whose objects have no mouse message, so they never block one
            // behind them; in Unity, any collider in front blocks the ray.
            var hit = Colliders().Where(c => Inside(c, point, 0, 0) && mouseMessages.Any(m => Has(c.gameObject, m)))
                .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = hit;
                if (hit != null) SendAll(hit, "OnMouseDown");
            }
            else if (pressed != null)
            {
                SendAll(pressed, Input.held[0] ? "OnMouseDrag" : "OnMouseUp");
                if (!Input.held[0]) pressed = null;
            }
            if (hit != null) SendAll(hit, "OnMouseOver");
        }

        /// <summary>OnTriggerEnter2D to each side of a pair of boxes that overlap now and did not the frame before.</summary>
        static void Triggers()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled boxes that begin to overlap raise the message; Unity also requires a
            // trigger collider and a Rigidbody2D on one side.
            foreach (var a in colliders.Where(a => Has(a.gameObject, "OnTriggerEnter2D")))
            {
                foreach (var b in colliders)
                {
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    if (a.destroyed || a == b || !Inside(a, b.transform.position, b.size.x * b.transform.localScale.x, b.size.y * b.transform.localScale.y)) continue;
                    if (now.Add(pair) && !touching.Contains(pair))
                    {
                        SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            touching = now;
        }

        /// <summary>Copies an object with its children and components, as Unity's Instantiate.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>();
            var copy = Copy(original, position - original.transform.position, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.rotation = rotation;
            foreach (var (from, to) in copies.Where(c => c.Key is Component && c.Key is not Transform))
            {
                // Only public fields are copied; Unity's Instantiate also copies private fields
                // marked SerializeField.
                foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(to, Map(field.GetValue(from), copies));
                }
            }
            AwakeAll();
            return copy;
        }

        static GameObject Copy(GameObject original, Vector3 shift, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position + shift;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var c in original.components)
            {
                var component = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(component);
                copies[c] = component;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, shift, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>A reference into the copied hierarchy points to its copy; lists and arrays are new ones.</summary>
        static object Map(object value, Dictionary<object, object> copies)
        {
            if (value is Object && copies.TryGetValue(value, out var copy)) return copy;
            if (value is Array array)
            {
                var mapped = (Array)array.Clone();
                for (int i = 0; i < mapped.Length; i++) mapped.SetValue(Map(array.GetValue(i), copies), i);
                return mapped;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var mapped = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) mapped.Add(Map(item, copies));
                return mapped;
            }
            return value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components) c.destroyed = true;
                g.transform.destroyed = true;
                g.transform.SetParent(null);
                live.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        internal static GameObject Root(Object obj)
        {
            var t = obj is GameObject g ? g.transform : ((Component)obj).transform;
            while (t.parent is not null) t = t.parent;
            return t.gameObject;
        }
    }
}
