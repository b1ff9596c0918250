// Stand-in for the game engine's host loop (UnityEngine): scenes, frames, messages, coroutines,
// invokes, destroys and the input the player feeds. Engine is the public face the player and the
// tests drive; everything else here is what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Scene builders by build index; each creates the objects its scene holds.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        /// <summary>Where every output line goes; lines are written under a lock on the writer.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Wall-clock pacing: a frame of 1/60 s game time takes 1/60/Speed s.</summary>
        public static float Speed = 1;
        public static bool QuitRequested { get; internal set; }
        public static int ActiveScene { get; private set; }

        internal static readonly object Gate = new object();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invoke> invokes = new List<Invoke>();
        static readonly List<(float at, Action action)> posted = new List<(float, Action)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static int? pendingScene;
        static readonly Stopwatch clock = new Stopwatch();
        static double nextFrameAt;
        internal static float unscaledTime;
        static Thread mainThread;

        class Invoke { public MonoBehaviour owner; public string method; public float next, rate; }

        /// <summary>Fresh start: clears every object and the clock, opens the data folder, sets up the
        /// device (the game's own package installed, online or not), runs the game's
        /// [RuntimeInitializeOnLoadMethod] statics and builds scene 0.</summary>
        public static void Start(string dataDir, Assembly game, string package, bool online)
        {
            lock (Gate)
            {
                foreach (var go in Objects()) DestroyNow(go);
                lock (coroutines) coroutines.Clear();
                invokes.Clear(); posted.Clear(); doomed.Clear();
                Time.Reset(); unscaledTime = 0; Input.Reset(); GUI.Reset(); Physics2D.Reset();
                Application.Reset(Path.GetFullPath(dataDir), package, online);
                Debug.logger.logEnabled = true;
                QuitRequested = false; pendingScene = null;
                clock.Restart(); nextFrameAt = 0;
                mainThread = Thread.CurrentThread;
            }
            // Every such method runs here, before scene 0 is built, whatever load type its
            // attribute names; Unity by default runs them after the first scene has loaded.
            foreach (var m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
                m.Invoke(null, null);
            LoadScene(0);
        }

        public static void Print(string tag, string text)
        {
            var writer = Out;
            lock (writer) writer.WriteLine("[" + tag + "] " + text);
        }

        /// <summary>Runs one frame, then waits for the wall clock.</summary>
        public static void Frame()
        {
            lock (Gate)
            {
                Time.Advance();
                // Unscaled time gains a fixed 1/60 s each frame, however long the frame really
                // took; Unity's follows the real clock.
                unscaledTime += 1f / 60;
                for (var due = Unstarted(); due.Count > 0; due = Unstarted())
                    foreach (var b in due)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                Physics2D.Step(Time.deltaTime);
                // Only Update is sent after Start here; Frame sends no LateUpdate, which Unity
                // sends once every Update has run.
                foreach (var b in Behaviours().Where(b => b.started && b.Running)) Send(b, "Update");
                RunCoroutines();
                RunInvokes();
                foreach (var p in posted.Where(p => p.at <= unscaledTime).ToList())
                {
                    posted.Remove(p);
                    Guard(p.action);
                }
                GUI.BeginFrame();
                // OnGUI is sent once a frame, where Unity sends it once for each GUI event, layout
                // and repaint included.
                foreach (var b in Behaviours().Where(b => b.started && b.Running)) { GUI.matrix = Matrix4x4.identity; Send(b, "OnGUI"); }
                GUI.EndFrame();
                Input.EndFrame();
                // Objects destroyed during this frame's Update still get OnGUI above, since they
                // are removed only here; Unity removes them after the Update loop, before the GUI
                // is drawn.
                foreach (var o in doomed.ToList()) DestroyNow(o);
                doomed.Clear();
                if (pendingScene is int n) LoadScene(n);
            }
            nextFrameAt += 1.0 / 60 / Math.Max(Speed, 0.001f);
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            else if (now - nextFrameAt > 0.25) nextFrameAt = now;
        }

        /// <summary>Runs frames for this much game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // ---- input the player feeds; each is followed by the frames it needs ----
        public static void Touch(float x, float y) { Input.Press(new Vector3(x, y)); Frame(); }
        public static void Drag(float x, float y) { Input.mousePosition = new Vector3(x, y); Frame(); }
        public static void Release() { Input.Lift(); Frame(); }
        public static void Key(KeyCode key)
        {
            Input.SetKey(key, true); Frame();
            Input.SetKey(key, false); Frame();
        }
        public static void Gui(float x, float y) { GUI.Tap(new Vector2(x, y)); Frame(); }
        public static void Pause(bool paused)
        {
            lock (Gate) foreach (var b in Behaviours().Where(b => b.Running)) Send(b, "OnApplicationPause", paused);
            Frame();
        }
        public static void Network(bool on)
        {
            Application.SetNetwork(on);
            Frame();
        }
        public static void Install(string package) { lock (AndroidJavaObject.Installed) AndroidJavaObject.Installed.Add(package); Frame(); }
        /// <summary>Native code's UnitySendMessage: the named object's method, with the argument if given.</summary>
        public static void Message(string objectName, string method, string arg)
        {
            lock (Gate)
            {
                var go = Objects().FirstOrDefault(g => g.name == objectName);
                if (go == null) Print("error", "SendMessage: no object " + objectName);
                else go.SendMessage(method, arg);
            }
            Frame();
        }
        /// <summary>Taps the UI Button on the active object of this name.</summary>
        public static void Click(string name)
        {
            lock (Gate)
            {
                var button = Objects().Where(g => g.name == name && g.activeInHierarchy)
                    .Select(g => g.GetComponent<UI.Button>()).FirstOrDefault(b => b != null);
                if (button == null || !button.enabled) Print("error", "no button " + name);
                else if (button.interactable) button.onClick.Invoke();
            }
            Frame();
        }
        public static void Load(int scene) { pendingScene = scene; Frame(); }

        /// <summary>Prints the screen: the scene, each active object and the IMGUI buttons drawn.</summary>
        public static void Show()
        {
            lock (Gate)
            {
                Print("scene", $"{ActiveScene} timeScale={Time.timeScale:0.##}");
                var camera = Camera.main;
                foreach (var go in Objects().Where(g => g.activeInHierarchy)) Print("show", Describe(go, camera));
                foreach (var (rect, text) in GUI.drawn) Print("show", $"gui \"{text}\" {rect}");
            }
        }

        static string Describe(GameObject go, Camera camera)
        {
            var path = go.name;
            for (var t = go.transform.parent; !(t is null); t = t.parent) path = t.gameObject.name + "/" + path;
            var s = path + " " + ScreenPosition(go.transform, camera);
            var sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.enabled) s += " sprite=" + Name(sr.sprite) + Tint(sr.color);
            var mr = go.GetComponent<MeshRenderer>();
            if (mr != null) s += " material=" + mr.material.color;
            foreach (var g in go.components.OfType<UI.Graphic>().Where(g => g.enabled))
            {
                if (g is UI.Image img) s += " image=" + Name(img.sprite) + Tint(g.color);
                if (g is UI.Text txt) s += " text=\"" + txt.text + "\"";
                var mesh = g.BuildMesh();
                if (go.GetComponent<UI.BaseMeshEffect>() != null && mesh.currentVertCount >= 4)
                    s += " gradient=" + string.Join(",", Enumerable.Range(0, 4).Select(i => mesh.vertices[i].color.ToString()));
            }
            var button = go.GetComponent<UI.Button>();
            if (button != null) s += button.interactable ? " button" : " button(off)";
            var audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying) s += " playing=" + Name(audio.clip);
            return s;
        }

        internal static string Name(Object o) => o == null ? "none" : o.ToString();
        static string Tint(Color c) => c.ToString() == "#FFFFFFFF" ? "" : " color=" + c;

        static string ScreenPosition(Transform t, Camera camera)
        {
            Vector3 p = t.position;
            if (!(t is RectTransform) && camera != null) p = camera.WorldToScreenPoint(p);
            return $"({p.x:0},{p.y:0})";
        }

        // ---- object registry ----
        internal static void Register(GameObject go) { lock (Gate) objects.Add(go); }
        internal static List<GameObject> Objects() { lock (Gate) return objects.Where(g => !g.destroyed).ToList(); }
        static List<Behaviour> Unstarted() => Behaviours().Where(b => b.Running && b.awoken && !b.started).ToList();
        static List<Behaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => !b.destroyed).ToList();

        internal static void DestroyLater(Object o)
        {
            if (o is null) return;
            lock (Gate) doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void LoadScene(int n)
        {
            pendingScene = null;
            foreach (var go in Objects().Where(g => g.transform.parent is null && !g.persistent)) DestroyNow(go);
            ActiveScene = n;
            building = true;
            try { if (Scenes.TryGetValue(n, out var build)) build(); else Print("error", "no scene " + n); }
            catch (Exception e) { Report(e); }
            finally { building = false; }
            foreach (var go in Objects().Where(g => g.activeInHierarchy))
                foreach (var c in go.components.OfType<Behaviour>().Where(b => !b.awoken).ToList()) Wake(c);
        }

        /// <summary>Awake (once) and OnEnable for a component whose object has become active.</summary>
        internal static void Wake(Component c)
        {
            if (building || !(c is Behaviour b) || b.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Wake(c);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        /// <summary>A copy of the object's hierarchy and its components' fields; references into
        /// the copied hierarchy point at the copies, and UnityEvents are copied too.</summary>
        internal static Object Clone(Object original)
        {
            lock (Gate)
            {
                var source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                var wasBuilding = building;
                building = true;
                var copy = CloneTree(source, map);
                building = wasBuilding;
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = source.transform.position;
                Activate(copy);
                return original is GameObject ? copy : map[original];
            }
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.activeSelf_ = source.activeSelf_;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            // Of a RectTransform's own values, only sizeDelta and anchorMax are copied, where
            // Unity's Instantiate copies the whole component.
            if (source.transform is RectTransform rs && copy.transform is RectTransform rc) { rc.sizeDelta = rs.sizeDelta; rc.anchorMax = rs.anchorMax; }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            // Every instance field is copied, private and unserialized ones too, where Unity's
            // Instantiate copies only serialized fields and leaves the rest at their defaults.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Events.UnityEvent e) v = e.Copy();
                    // Lists, arrays and other plain objects end up shared by the original and the
                    // copy, not duplicated as Unity's serialized copy would be.
                    f.SetValue(to, v);
                }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name) =>
            methods.GetOrAdd((type, name), key =>
            {
                for (var t = key.Item1; t != null; t = t.BaseType)
                {
                    var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == key.Item2 && x.GetParameters().Length <= 1);
                    if (m != null) return m;
                }
                return null;
            });

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message);
            if (m != null) Call(b, m, args);
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            object[] pass = ps.Length == 0 ? null : new[] { args != null && args.Length > 0 ? args[0] : null };
            try
            {
                var result = m.Invoke(target, pass);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            // Only the exception's type, message and first frame outside this assembly are
            // printed, where Unity's log carries the full stack trace.
            var at = new StackTrace(e, false).GetFrames().FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(Engine).Assembly)?.GetMethod();
            Print("exception", e.GetType().Name + ": " + e.Message + (at == null ? "" : " at " + at.DeclaringType?.Name + "." + at.Name));
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        /// <summary>Runs an action on the main loop after this much unscaled time.</summary>
        internal static void Post(float delay, Action action)
        {
            lock (Gate) posted.Add((unscaledTime + delay, action));
        }

        /// <summary>The engine's rule for its calls: a thread the game starts itself may not make them.</summary>
        internal static void MainThreadOnly(string member)
        {
            // Unity throws UnityException with this wording; here it is InvalidOperationException,
            // which a catch for UnityException does not take.
            if (Thread.CurrentThread != mainThread) throw new InvalidOperationException(member + " can only be called from the main thread.");
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            MainThreadOnly("StartCoroutine");
            var c = new Coroutine { owner = owner, routine = routine };
            // The first step runs at once even when the owner's object is inactive; Unity refuses
            // to start a coroutine there and logs an error.
            Advance(c);
            if (!c.done) lock (coroutines) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (c.waiting is WaitForSecondsRealtime r) c.resumeAt = unscaledTime + r.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case WaitForSecondsRealtime _: return unscaledTime >= c.resumeAt;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine other: return other.done;
                // A yielded IEnumerator is not run here, and the routine simply resumes next
                // frame; Unity would run it as a nested coroutine and wait for it to end.
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            List<Coroutine> running;
            lock (coroutines) running = coroutines.ToList();
            foreach (var c in running)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.frame != Time.frameCount && Ready(c)) Advance(c);
            }
            lock (coroutines) coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            lock (coroutines) foreach (var c in coroutines.Where(c => c.owner == owner && which(c))) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            lock (Gate) invokes.Add(new Invoke { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            lock (Gate) invokes.RemoveAll(i => i.owner == owner);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.next || !invokes.Contains(i)) continue;
                i.next += i.rate;
                var m = FindMethod(i.owner.GetType(), i.method);
                if (m == null) Print("error", "Trying to Invoke method: " + i.method + " couldn't be called.");
                else Call(i.owner, m, null);
            }
        }
    }
}
