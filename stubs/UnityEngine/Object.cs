// A plain stand-in for the Unity engine (the host), not Unity itself: the objects, components and
// messages that the game's scripts use, and no more. The engine loop that drives them is in Engine.cs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        static bool Alive(Object o) => o is not null && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.Root(target).keep = true;

        /// <summary>The components of type T on live, active objects.</summary>
        public static T[] FindObjectsOfType<T>() => Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool keep;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object is live in the scene at once; Engine.MakePrefab turns it into an asset.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Engine.live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        /// <summary>Held on every component here (Unity has it on behaviours, renderers and colliders).</summary>
        public bool enabled = true;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => ReferenceEquals(c.target, this) && c.method == methodName);
    }

    /// <summary>Each transform holds its own world position; a parent only orders and carries its children.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += translation;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }
}
