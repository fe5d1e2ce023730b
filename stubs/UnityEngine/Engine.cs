// Stand-in for the Unity player loop and scene loader: the one static entry that the host (the example
// or a test) calls to run frames, tap objects, press keys, register scene builders and set inspector
// values. What the stand-ins say (logs, sounds, ads, loads) is gathered in Events for the host to show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<string> sceneNames = new List<string>();
        internal static string activeScene, pendingScene;
        internal static KeyCode? pressed;
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        public static readonly List<string> Events = new List<string>();
        public static bool Quit { get; internal set; }

        public static void Say(string what) { Events.Add(what); }

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            builders[name] = build;
        }

        // One frame: Start where due, every Update, trigger contacts, then destroys and a pending load.
        public static void Frame(float seconds)
        {
            // Time.deltaTime is the host's step times the scale, with no upper cap; Unity caps it
            // at Time.maximumDeltaTime.
            Time.deltaTime = seconds * Time.timeScale;
            foreach (Behaviour b in Behaviours().Where(b => !b.started))
            {
                if (!b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (Behaviour b in Behaviours().Where(b => b.started))
                if (b.isActiveAndEnabled) Call(b, "Update");
            // Trigger messages are sent here after every Update; Unity sends them in its physics
            // step, before that frame's Update.
            Contacts();
            pressed = null;
            EndOfFrame();
        }

        // A tap reaches a Button, else OnMouseDown through an enabled collider.
        public static void Tap(GameObject target)
        {
            var button = target.GetComponent<UI.Button>();
            if (button != null)
                Guard(() => button.onClick.Invoke());
            else if (target.components.OfType<Collider2D>().Any(c => c.enabled))
                Send(target, "OnMouseDown");
            else
                Say(target.name + " takes no tap");
        }

        public static void Press(KeyCode key) { pressed = key; }

        // Sets an inspector value, private [SerializeField] fields included, as the scene loader does.
        public static void SetField(object target, string field, object value)
        {
            Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
        }

        // Takes an object out of the scene: no Update, not found by Find, a source for Instantiate.
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                objects.Remove(g);
                g.prefab = true;
            }
            root.activeSelf = true;
            return root;
        }

        // Ends everything, kept objects too, and clears the static state, for a fresh run.
        public static void Reset()
        {
            foreach (GameObject g in objects) Kill(g);
            objects.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            sceneNames.Clear();
            builders.Clear();
            activeScene = pendingScene = null;
            pressed = null;
            Events.Clear();
            Quit = false;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Screen.width = 1080;
            Screen.height = 1920;
            SystemInfo.deviceModel = "Android Phone";
            Application.platform = RuntimePlatform.Android;
            Purchasing.UnityPurchasing.paid = false;
        }

        private static List<Behaviour> Behaviours()
        {
            return objects.ToList().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        private static void Contacts()
        {
            var colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Here any two enabled circle colliders on different objects that overlap in x
                    // and y make a contact, with no trigger flag or Rigidbody2D needed. Unity
                    // sends OnTriggerEnter2D only when a trigger collider and a Rigidbody2D are
                    // involved.
                    if (a.gameObject != b.gameObject && d.x * d.x + d.y * d.y < (a.radius + b.radius) * (a.radius + b.radius))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (a.gameObject) Send(a.gameObject, "OnTriggerExit2D", b);
                if (b.gameObject) Send(b.gameObject, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        private static void EndOfFrame()
        {
            Destroys();
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.ToList())
                if (!Root(g).keep) Kill(g);
            objects.RemoveAll(g => g.destroyed);
            activeScene = scene;
            Say("loaded " + scene);
            builders[scene]();
            Destroys();
        }

        private static void Destroys()
        {
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject g)
                {
                    g.transform.parent?.children.Remove(g.transform);
                    foreach (GameObject t in Tree(g)) Kill(t);
                }
                else if (o is Component c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
            destroyQueue.Clear();
            objects.RemoveAll(g => g.destroyed);
        }

        private static void Kill(GameObject g)
        {
            // Destroying here only marks the object and its components and sends no message,
            // whereas Unity sends OnDisable and OnDestroy to its active scripts.
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
        }

        private static GameObject Root(GameObject g)
        {
            return g.transform.parent == null ? g : Root(g.transform.parent.gameObject);
        }

        private static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));
        }

        // Sends Awake (first time), OnEnable and OnDisable down a tree whose activity may have changed.
        internal static void Refresh(GameObject g)
        {
            bool active = g.activeInHierarchy;
            if (active != g.notified)
            {
                g.notified = active;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (active && !b.awoken) Awaken(b);
                    else if (b.enabled) Call(b, active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in g.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Send(GameObject g, string method, params object[] args)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, method, args);
        }

        // Calls a script's own message method, public or private; like Unity, logs what it throws.
        internal static void Call(Component c, string method, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            Guard(() =>
            {
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            });
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Say("exception: " + e.GetType().Name + ": " + e.Message); }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            Transform t = copy.transform;
            t.worldPosition = source.transform.position;
            t.worldRotation = source.transform.rotation;
            t.localScale = source.transform.localScale;
            t.parentTransform = parent;
            parent?.children.Add(t);
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component k = c.Copy();
                if (k is Behaviour b) b.awoken = b.started = false;
                copy.Attach(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map);
            return copy;
        }
    }
}
