// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members the
// game calls, doing the engine's work in its plainest form. Objects and components, message
// methods found by name, the frame loop, coroutines, Instantiate, Resources, trigger contacts,
// PlayerPrefs and scene loading. The host program (example/) builds the scenes and prefabs and
// drives the frames through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host.Step drives each frame at a fixed length: it starts, checks triggers, updates and ticks
    /// coroutines for every active MonoBehaviour, calling message methods by name through
    /// Host.Call. Only after that does it perform a scene load that SceneManager or Application
    /// requested during the step.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws when min is greater than max; Unity's Mathf.Clamp never throws and
        /// just compares the value against both bounds.
        /// </summary>
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    }

    public static class Random
    {
        public static System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>A deep copy of a GameObject (or a component's object) and its children; references into its own hierarchy point at the copies.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = src.CloneTree(null, map);
            copy.name = src.name + "(Clone)";
            foreach (var comp in map.Values.OfType<Component>()) Host.Remap(comp, map);
            if (copy.activeInHierarchy) Host.ActiveChanged(copy, true);
            return original is Component ? map[original] : copy;
        }

        /// <summary>
        /// Destruction takes effect at once here: the object leaves the scene and compares equal to
        /// null immediately. Unity delays it to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            go.persistent = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool persistent;
        bool active = true;
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Register(this);
        }

        GameObject(bool asClone) { }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Host.ActiveChanged(this, !before);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            var comp = (Component)Activator.CreateInstance(t);
            comp.gameObject = this;
            components.Add(comp);
            if (comp is MonoBehaviour mb && activeInHierarchy && !Host.building) mb.Wake();
            return comp;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>Calls the named method on every MonoBehaviour of this object that has it.</summary>
        public void SendMessage(string method, object value = null)
        {
            // A MonoBehaviour without the method is skipped silently, and no receiver at all gives
            // no error, while Unity's SendMessage logs an error by default when nothing receives
            // it.
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Host.Call(mb, method, value == null ? new object[0] : new[] { value });
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(true) { name = name, layer = layer, active = active };
            map[this] = copy;
            Host.Register(copy);
            foreach (var comp in components)
            {
                var cc = comp.CloneFor(copy);
                copy.components.Add(cc);
                map[comp] = cc;
                if (cc is Transform t) copy.transform = t;
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parentT = parent;
            parent?.children.Add(copy.transform);
            foreach (var child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyTree();
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentT; set => SetParent(value); }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            bool before = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            position = world;
            if (before != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !before);
        }

        public Vector3 position
        {
            // World position is the parents' local positions added up; parent scale is ignored
            // here, while Unity applies the parent's scale and rotation.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                // Turning enabled off calls nothing here, while Unity calls OnDisable; turning it
                // back on calls OnEnable as Unity does.
                if (on && gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.awoken) Host.Call(mb, "OnEnable");
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    /// <summary>A box trigger around the object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Touches(Collider2D o)
        {
            Vector3 a = transform.position, b = o.transform.position;
            // Overlap comes from positions and sizes alone; object scale is not applied, unlike
            // Unity's collider bounds.
            return Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && Math.Abs(a.y - b.y) * 2 < size.y + o.size.y;
        }
    }

    public static class Physics2D
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>The speaker's stand-in: it prints the name of each clip it is asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("sound: play " + clip?.name);
        public void PlayOneShot(AudioClip c, float volume = 1) => Console.WriteLine("sound: " + c?.name);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<(string name, IEnumerator routine, float wait)> routines = new List<(string, IEnumerator, float)>();

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.awoken = c.started = false;
            c.routines = new List<(string, IEnumerator, float)>();
            return c;
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Host.Call(this, "Awake"); }
            if (enabled && gameObject.activeInHierarchy) Host.Call(this, "OnEnable");
        }

        public object StartCoroutine(IEnumerator routine) => Run(null, routine);

        public object StartCoroutine(string method) => Run(method, (IEnumerator)Host.Call(this, method));

        public void StopCoroutine(string method) => routines.RemoveAll(r => r.name == method);

        object Run(string name, IEnumerator routine)
        {
            var entry = (name, routine, 0f);
            routines.Add(entry);
            Step(entry, 0);
            return routine;
        }

        /// <summary>Runs each coroutine on to its next yield once its wait is over.</summary>
        internal void Tick(float dt)
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                Step(r, dt);
            }
        }

        void Step((string name, IEnumerator routine, float wait) r, float dt)
        {
            float wait = r.wait - dt;
            int i = routines.IndexOf(r);
            if (wait > 0) { routines[i] = (r.name, r.routine, wait); return; }
            routines.RemoveAt(i);
            try { if (!r.routine.MoveNext() || destroyed) return; }
            catch (Exception e) { Host.Log(e, this, r.name ?? r.routine.GetType().Name.Trim('<').Split('>')[0]); return; }
            var next = (r.name, r.routine, r.routine.Current is WaitForSeconds w ? w.seconds : 0f);
            if (!gameObject.activeInHierarchy) return;
            routines.Insert(Math.Min(i, routines.Count), next);
        }
    }

    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A prefab that the host registered under this path, else a file under Root of that name.</summary>
        public static Object Load(string path, Type type)
        {
            if (Host.prefabs.TryGetValue(path, out var prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file.EndsWith(".txt"))) return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (type == typeof(AudioClip) || (type == typeof(Object) && file.EndsWith(".wav"))) return new AudioClip { name = name };
            return new Sprite { name = name };
        }
    }

    /// <summary>Integer preferences kept in a file, so they outlive the program.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "game.prefs";

        static Dictionary<string, int> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Each call rewrites the whole file at once, so values persist without a Save call, while
        /// Unity keeps changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class AsyncOperation
    {
        public int priority;
        public bool isDone;
    }

    public static class Application
    {
        public static AsyncOperation LoadLevelAsync(string scene) => Host.RequestLoad(scene);
    }

    /// <summary>What the host program does as the engine: the scene objects, prefabs, the frame loop and scene loads.</summary>
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>Builds the named scene's objects; set by the host program.</summary>
        public static Action<string> BuildScene;
        public static string sceneName;
        public static float frame = 1 / 60f;
        internal static bool building;
        static AsyncOperation pending;
        static string pendingScene;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>A prefab: built like a scene object, but kept out of the scene.</summary>
        public static GameObject Prefab(string path, GameObject root)
        {
            foreach (var go in root.Tree()) objects.Remove(go);
            root.persistent = true;
            return prefabs[path] = root;
        }

        /// <summary>Destroys the objects of the current scene (not those kept across loads), builds the named scene and wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in objects.Where(o => !o.persistent && o.transform.parent == null).ToList()) go.DestroyTree();
            contacts.Clear();
            sceneName = name;
            building = true;
            int first = objects.Count;
            try { BuildScene(name); } finally { building = false; }
            foreach (var go in objects.Skip(first).ToList())
                if (go.activeInHierarchy) foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Wake();
        }

        internal static AsyncOperation RequestLoad(string scene)
        {
            pendingScene = scene;
            return pending = new AsyncOperation();
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            foreach (var o in go.Tree().Where(o => o.activeSelf || o == go).ToList())
            {
                if (o != go && !o.activeInHierarchy && nowActive) continue;
                // Deactivation stops the coroutines as in Unity but calls no OnDisable, which
                // Unity would call.
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) mb.Wake();
                    else mb.routines.Clear();
                }
            }
        }

        public static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name + args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            try { return m?.Invoke(mb, args); }
            catch (TargetInvocationException e) { Log(e.InnerException, mb, name); return null; }
        }

        /// <summary>As Unity does with a script's exception in a message method or a coroutine: one console line, and the frame goes on.</summary>
        internal static void Log(Exception e, MonoBehaviour mb, string method) =>
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + mb.GetType().Name + "." + method + ")");

        static List<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>One frame: Start, trigger contacts, Update, coroutines, then a requested scene load.</summary>
        public static void Step()
        {
            // deltaTime is a fixed frame length scaled by timeScale, not the measured frame time
            // Unity gives.
            Time.deltaTime = frame * Time.timeScale;
            foreach (var mb in Live())
                if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            Triggers();
            foreach (var mb in Live())
                if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "Update");
            foreach (var mb in Live()) mb.Tick(Time.deltaTime);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                pending.isDone = true;
                LoadScene(scene);
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Step();
        }

        /// <summary>
        /// Both sides of a pair of enabled colliders on non-ignored layers get OnTriggerEnter2D in
        /// the first frame they overlap. Unlike Unity, no Rigidbody2D or trigger flag is needed,
        /// and OnTriggerStay2D and OnTriggerExit2D never come.
        /// </summary>
        static void Triggers()
        {
            var cols = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (Physics2D.ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.Touches(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                            if (self.gameObject.activeInHierarchy) Call(mb, "OnTriggerEnter2D", other);
                }
            contacts = now;
        }

        /// <summary>Points a copied component's references into the original hierarchy at the copies.</summary>
        internal static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Transform)) continue;
                    object v = f.GetValue(comp);
                    if (v is Object o && map.TryGetValue(o, out var copy)) f.SetValue(comp, copy);
                    else if (v is Array a)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out var ec)) na.SetValue(ec, i);
                        f.SetValue(comp, na);
                    }
                }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Host.RequestLoad(name);
        public static Scene GetActiveScene() => new Scene { name = Host.sceneName };
    }
}
