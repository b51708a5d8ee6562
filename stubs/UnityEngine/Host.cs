// Stand-in for the Unity engine's host loop (not a Unity name): registers and loads scenes, runs
// frames and the components' life cycle, feeds the mouse and keys, prints the screen, resets for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // What a visible component shows: a label's text, a sprite or a texture.
    internal interface IShown
    {
        string Shows { get; }
    }

    public static class Host
    {
        internal const float FrameSeconds = 0.02f;
        const double Epsilon = 1e-6;

        public static TextWriter output = Console.Out;
        public static TextWriter error = Console.Error;
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider2D> boxes = new List<BoxCollider2D>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Action> actions = new List<Action>();
        static (Vector3 position, bool down)? mouse;
        static KeyCode? key;
        static bool building;
        static int frame;
        internal static int loadedLevel, requestedLevel = -1;

        internal static float unscaledTime => frame * FrameSeconds;

        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public double due;
            public int frame;
            public bool dead;
        }

        // Scenes in build order.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static void LoadScene(string name)
        {
            Load(SceneIndex(name));
        }

        public static void Seed(int seed)
        {
            Random.generator = new System.Random(seed);
        }

        // Input for the next frame: the mouse goes down or up at a screen pixel, a key is held for one frame,
        // or an action (a click on a button) runs in that frame's input step.
        public static void Press(float x, float y)
        {
            mouse = (new Vector3(x, y, 0), true);
        }

        public static void Release(float x, float y)
        {
            mouse = (new Vector3(x, y, 0), false);
        }

        public static void Key(KeyCode code)
        {
            key = code;
        }

        public static void Do(Action action)
        {
            actions.Add(action);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var m in behaviours.Where(m => m.live).ToList()) Invoke(m, "OnApplicationPause", paused);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0 && !quit; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.now += Time.deltaTime;
            Starts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame here, while Unity
                // runs its fixed step zero or more times in a frame, depending on how far its
                // fixed clock lags the frame clock.
                Each("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            if (mouse is var (position, down))
            {
                Input.mouse = position;
                Input.held = Input.down = down;
                Input.up = !down;
            }
            Input.key = key;
            var now = actions.ToList();
            actions.Clear();
            foreach (var action in now) Guard(action);
            Each("Update");
            foreach (var call in invokes.Where(c => c.due <= Time.now + Epsilon).OrderBy(c => c.due).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) Invoke(call.owner, call.method);
            }
            foreach (var routine in routines.ToList())
            {
                if (!routine.dead && routine.frame < frame && routine.due <= Time.now + Epsilon) Step(routine);
            }
            Input.down = Input.up = false;
            Input.key = key = null;
            mouse = null;
            foreach (var obj in destroyQueue.ToList()) Kill(obj as GameObject ?? ((Component)obj).gameObject);
            destroyQueue.Clear();
            if (requestedLevel >= 0) Load(requestedLevel);
        }

        // The pending Start calls, which come before anything of a new component is drawn.
        static void Starts()
        {
            foreach (var m in behaviours.ToList())
            {
                if (m.live && !m.started)
                {
                    m.started = true;
                    Invoke(m, "Start");
                }
            }
        }

        public static GameObject Find(string name)
        {
            return objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        // The screen: scene, time, each active object that shows a label, sprite or texture, and the drawn lines.
        public static string Show()
        {
            Starts();
            var text = new StringWriter();
            text.WriteLine(FormattableString.Invariant($"scene {scenes[loadedLevel].name}, time {Time.now:0.00}"));
            var camera = Camera.main;
            foreach (var g in objects.Where(g => g.activeInHierarchy).OrderBy(g => -Math.Round(Screen(camera, g.transform.position).y)).ThenBy(g => Screen(camera, g.transform.position).x))
            {
                var shows = g.components.OfType<IShown>().Select(s => s.Shows).Where(s => s != null).ToList();
                if (shows.Count > 0) text.WriteLine("  " + g.name + (g.tag == "Untagged" ? "" : " [" + g.tag + "]") + " " + Pixel(camera, g.transform.position) + ": " + string.Join(", ", shows));
            }
            foreach (var line in Vectrosity.VectorLine.drawn) text.WriteLine("  line " + string.Join(" - ", line.shown.Select(p => Pixel(camera, p))));
            return text.ToString();
        }

        static Vector3 Screen(Camera camera, Vector3 world)
        {
            return camera == null ? world : camera.WorldToScreenPoint(world);
        }

        static string Pixel(Camera camera, Vector3 world)
        {
            var p = Screen(camera, world);
            return FormattableString.Invariant($"({p.x:0}, {p.y:0})");
        }

        // Ends the run: OnApplicationQuit to every live component.
        internal static void Quit()
        {
            foreach (var m in behaviours.Where(m => m.live).ToList()) Invoke(m, "OnApplicationQuit");
            quit = true;
        }

        // Quits the last run, then clears the engine, the stand-ins' state and the scenes, for a new launch.
        public static void Reset(int seed)
        {
            Quit();
            foreach (var g in objects.ToList()) Kill(g);
            scenes.Clear();
            invokes.Clear();
            routines.Clear();
            actions.Clear();
            destroyQueue.Clear();
            mouse = null;
            key = null;
            quit = false;
            frame = 0;
            Time.now = 0;
            Time.timeScale = 1;
            requestedLevel = -1;
            Seed(seed);
            Physics2D.Reset();
            Vectrosity.VectorLine.drawn.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Forget();
            UnityEngine.Purchasing.UnityPurchasing.paid = false;
            GooglePlayGames.PlayGamesPlatform.Reset();
            ADSManager.Instance = new ADSManager();
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.name == name);
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene with Awake and OnEnable held
        // until its fields are set, then wakes every active component in creation order.
        static void Load(int index)
        {
            requestedLevel = -1;
            foreach (var g in objects.ToList())
            {
                var root = g.transform;
                while (root.parent != null) root = root.parent;
                if (!root.gameObject.kept) Kill(g);
            }
            Vectrosity.VectorLine.drawn.Clear();
            loadedLevel = index;
            building = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building = false;
            }
            foreach (var m in behaviours.ToList()) Refresh(m);
        }

        /// <summary>
        /// Kill marks the object, its children and their components destroyed and drops them from
        /// the lists without sending OnDisable or OnDestroy, whereas Unity sends both to each
        /// script of a destroyed object.
        /// </summary>
        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            g.destroyed = true;
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
            foreach (var c in g.components)
            {
                c.destroyed = true;
                components.Remove(c);
                if (c is MonoBehaviour m) behaviours.Remove(m);
                if (c is BoxCollider2D box) boxes.Remove(box);
            }
            objects.Remove(g);
            StopRoutines(r => r.owner.gameObject == g);
        }

        internal static void Added(Component c)
        {
            components.Add(c);
            if (c is BoxCollider2D box) boxes.Add(box);
            if (c is MonoBehaviour m)
            {
                behaviours.Add(m);
                Refresh(m);
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return components.OfType<T>().Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled));
        }

        internal static void Refresh(GameObject g)
        {
            if (building) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Refresh(m);
            foreach (var child in g.transform.children.ToList()) Refresh(child.gameObject);
        }

        // Awake the first time the object is active, OnEnable / OnDisable as it becomes live or not;
        // coroutines stop when the object goes inactive.
        internal static void Refresh(MonoBehaviour m)
        {
            if (building || m.destroyed) return;
            bool active = m.gameObject.activeInHierarchy;
            if (active && !m.awoken)
            {
                m.awoken = true;
                Invoke(m, "Awake");
            }
            bool live = m.gameObject.activeInHierarchy && m.enabled && !m.destroyed;
            if (live && !m.live)
            {
                m.live = true;
                Invoke(m, "OnEnable");
            }
            else if (!live && m.live)
            {
                m.live = false;
                Invoke(m, "OnDisable");
            }
            if (!m.gameObject.activeInHierarchy) StopRoutines(r => r.owner == m);
        }

        static void Each(string message)
        {
            foreach (var m in behaviours.ToList())
            {
                if (m.live && m.started) Invoke(m, message);
            }
        }

        internal static void Send(GameObject g, string message, object argument)
        {
            foreach (var m in g.components.OfType<MonoBehaviour>().Where(m => m.live).ToList()) Invoke(m, message, argument);
        }

        // A method by name, public or not, declared on the type or a base type.
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            }
            return methods[(type, name)] = found;
        }

        static void Invoke(MonoBehaviour m, string name, params object[] arguments)
        {
            var method = Method(m.GetType(), name);
            if (method != null) Guard(() => method.Invoke(m, arguments.Length == 0 ? null : arguments));
        }

        // A script's exception is printed and the frame goes on, as in Unity.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                error.WriteLine("exception: " + e.GetBaseException());
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutine(MonoBehaviour owner, string name)
        {
            StopRoutines(r => r.owner == owner && r.name == name);
        }

        static void StopRoutines(Predicate<Routine> which)
        {
            foreach (var r in routines.Where(r => which(r))) r.dead = true;
            routines.RemoveAll(which);
        }

        // Runs to the next yield: null or a WWW resumes next frame, WaitForSeconds after that much scaled time.
        static void Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            if (!more || routine.dead)
            {
                routine.dead = true;
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            // Any yielded value other than WaitForSeconds, a nested IEnumerator or Coroutine
            // included, resumes the routine on the next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            routine.due = routine.body.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }
    }
}
