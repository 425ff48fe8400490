// Stand-in for the Unity engine's player loop: the simulated clock, messages, coroutines, Invoke,
// Destroy, scenes loaded through builders registered by name, and the input the host sets per frame.
// It is driven by the host (player/ or a test): Engine.Frame(), RunFrames, RunSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Simulates Unity's player loop for a host that calls Frame, RunFrames, RunSeconds or
    /// RunUntil. Each frame takes the next queued input and advances the clock one fixed step. It
    /// then runs, in order: Start, trigger checks, Update, Invoke calls, coroutines, LateUpdate,
    /// visibility, end-of-frame coroutines, timed destroys, Later callbacks, queued scene loads and
    /// a PlayerPrefs flush. Messages are found by reflection and cached per type. Scene builders
    /// run inside Build, which holds back Awake and OnEnable until the outermost build ends.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by this fixed step, unlike Unity, where Time.deltaTime
        /// follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Action> pendingSceneWork = new List<Action>();
        static readonly List<(float at, Action action)> later = new List<(float, Action)>();
        static readonly Queue<InputFrame> inputQueue = new Queue<InputFrame>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static Scene activeScene;
        internal static Scene dontDestroyScene;
        static Scene? buildingScene;
        static int buildDepth;
        static int nextSceneHandle = 1;

        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        internal static InputFrame input = new InputFrame();

        internal static Scene SceneForNewObjects => buildingScene ?? activeScene;

        /// <summary>Clears every object, scene, routine and the clock (a fresh player); PlayerPrefs reload from the data folder.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); routines.Clear(); later.Clear(); invocations.Clear(); destroyQueue.Clear(); pendingSceneWork.Clear();
            inputQueue.Clear(); loadedScenes.Clear(); Exceptions.Clear(); builders.Clear(); touching.Clear(); seen.Clear();
            input = new InputFrame();
            buildingScene = null; buildDepth = 0; QuitRequested = false;
            Time.Reset();
            dontDestroyScene = new Scene("DontDestroyOnLoad", nextSceneHandle++);
            activeScene = new Scene("", nextSceneHandle++);
            PlayerPrefs.Reload();
        }

        static Engine() { Reset(); }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;
        public static bool HasScene(string name) => builders.ContainsKey(name);

        /// <summary>Runs a scene builder's work: objects made inside get Awake/OnEnable only when it ends, after their fields are set.</summary>
        public static void Build(Action build)
        {
            buildDepth++;
            try { build(); }
            finally { buildDepth--; }
            if (buildDepth == 0) WakePending();
        }

        internal static void StartLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pendingSceneWork.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var s in loadedScenes.ToList()) UnloadNow(s);
                var scene = new Scene(name, nextSceneHandle++);
                loadedScenes.Add(scene);
                if (mode == LoadSceneMode.Single || activeScene.name == "") activeScene = scene;
                buildingScene = scene;
                try { Build(builders[name]); }
                finally { buildingScene = null; }
                op.Complete();
                SceneManager.RaiseLoaded(scene, mode);
            });
        }

        internal static void StartUnload(Scene scene, AsyncOperation op)
        {
            pendingSceneWork.Add(() => { UnloadNow(scene); op.Complete(); });
        }

        static void UnloadNow(Scene scene)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && g.sceneValue == scene).ToList())
                DestroyNow(go);
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : new Scene("", nextSceneHandle++);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.sceneValue = dontDestroyScene;
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return AllObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        }

        // ---------- lifecycle ----------

        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root) =>
            root.transform.SelfAndDescendants().ToDictionary(t => t.gameObject, t => t.gameObject.activeInHierarchy);

        internal static void ActivationChanged(Dictionary<GameObject, bool> before)
        {
            if (buildDepth > 0) return;
            foreach (var kv in before)
            {
                var go = kv.Key;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                {
                    if (b.destroyed || go.activeInHierarchy != now) continue;
                    if (now) Wake(b);
                    else
                    {
                        if (b.awoken && b.enabledValue) Send(b, "OnDisable");
                        routines.RemoveAll(r => r.owner == b);
                    }
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (buildDepth == 0 && c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            else if (b.enabledValue) { Send(b, "OnEnable"); return; }
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        static void WakePending()
        {
            foreach (var go in AllObjects())
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                    if (!b.awoken && !b.destroyed && go.activeInHierarchy) Wake(b);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return methodCache[(type, name)] = m;
        }

        /// <summary>Sends a message as Unity does: the method is found by name, private or public; a coroutine is started.</summary>
        internal static void Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            try
            {
                var pars = m.GetParameters();
                var result = m.Invoke(b, pars.Length == 0 ? null : args.Length == pars.Length ? args : new object[pars.Length]);
                if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        internal static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        /// <summary>Sends a message to every behaviour on an active object (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList())
                if (!b.destroyed && b.awoken) Send(b, message, args);
        }

        public static void SetApplicationPaused(bool paused) => Broadcast("OnApplicationPause", paused);
        /// <summary>Quitting sends OnApplicationQuit, then, as Unity tears every object down, OnDisable and OnDestroy to each.</summary>
        public static void QuitApplication()
        {
            Broadcast("OnApplicationQuit");
            var behaviours = AllObjects().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken && !b.destroyed).ToList();
            foreach (var b in behaviours.Where(b => b.enabledValue && b.gameObject.activeInHierarchy)) Send(b, "OnDisable");
            foreach (var b in behaviours) Send(b, "OnDestroy");
            foreach (var go in AllObjects()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
        }

        // ---------- the frame ----------

        public static void Frame()
        {
            input = inputQueue.Count > 0 ? inputQueue.Dequeue() : new InputFrame { mouseHeld = input.mouseHeld && !input.mouseUp };
            Time.Advance(FrameTime);
            var behaviours = AllObjects().SelectMany(g => g.components).OfType<Behaviour>().ToList();
            foreach (var b in behaviours)
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            Triggers();
            foreach (var b in behaviours)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");
            RunInvocations();
            StepRoutines(false);
            foreach (var b in behaviours)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "LateUpdate");
            Visibility(behaviours);
            StepRoutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            foreach (var l in later.Where(l => l.at <= Time.unscaledTime + 1e-5f).ToList()) { later.Remove(l); try { l.action(); } catch (Exception ex) { Report(ex); } }
            var work = pendingSceneWork.ToList();
            pendingSceneWork.Clear();
            foreach (var w in work) w();
            PlayerPrefs.Flush();
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Physics as far as the game needs it: when a trigger collider starts to overlap another, one of them on a
        /// Rigidbody, both objects get OnTriggerEnter.</summary>
        static void Triggers()
        {
            // Only OnTriggerEnter is sent, judged once per frame by overlap of axis-aligned world
            // bounds. Unity also sends OnTriggerStay and OnTriggerExit and runs trigger checks in
            // its physics step, which this stub does not.
            var colliders = FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders.Where(c => c.isTrigger))
                foreach (var b in colliders.Where(b => b != a && Overlap(a.worldBounds, b.worldBounds)
                    && (a.GetComponentInParent<Rigidbody>() != null || b.GetComponentInParent<Rigidbody>() != null)))
                    if (now.Add((a, b)) && !touching.Contains((a, b)))
                        foreach (var (self, other) in new[] { (a, b), (b, a) })
                            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                                if (mb.awoken && !mb.destroyed) Send(mb, "OnTriggerEnter", other);
            touching = now;
        }

        static HashSet<Renderer> seen = new HashSet<Renderer>();

        /// <summary>Rendering as far as the game needs it: a renderer is seen while an enabled camera that draws its layer has it
        /// in front, within its clip planes; the scripts beside it get OnBecameVisible / OnBecameInvisible when that changes.</summary>
        static void Visibility(List<Behaviour> behaviours)
        {
            // Only renderers beside a script that defines OnBecameInvisible are tracked, so a
            // script with just OnBecameVisible gets nothing here, while Unity sends it anyway. The
            // test is depth along the camera's forward axis, not Unity's frustum test against the
            // renderer's bounds.
            var watched = behaviours.Where(b => b.awoken && !b.destroyed && FindMethod(b.GetType(), "OnBecameInvisible") != null)
                .SelectMany(b => b.gameObject.GetComponents<Renderer>()).Distinct().ToList();
            if (watched.Count == 0) return;
            var cameras = FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
            var now = new HashSet<Renderer>(watched.Where(r => r.enabled && r.gameObject.activeInHierarchy && cameras.Any(c =>
            {
                if ((c.cullingMask & (1 << r.gameObject.layer)) == 0) return false;
                float z = Vector3.Dot(r.transform.position - c.transform.position, c.transform.forward);
                return z > c.nearClipPlane && z < c.farClipPlane;
            })));
            foreach (var r in watched.Where(r => seen.Contains(r) != now.Contains(r)))
                foreach (var mb in r.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, now.Contains(r) ? "OnBecameVisible" : "OnBecameInvisible");
            seen = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) * 2 <= a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 <= a.size.y + b.size.y
            && Math.Abs(a.center.z - b.center.z) * 2 <= a.size.z + b.size.z;

        /// <summary>For the stand-ins of outside services: answers that arrive after some real (unscaled) seconds, at the end of a frame.</summary>
        public static void Later(float seconds, Action action) => later.Add((Time.unscaledTime + seconds, action));

        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));

        /// <summary>Runs frames until the condition holds or the time is up; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds && !QuitRequested; t += FrameTime)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        // ---------- input from the host ----------

        internal class InputFrame { public bool mouseDown, mouseUp, mouseHeld; public Vector3 mousePosition; public KeyCode keyDown = KeyCode.None, keyUp = KeyCode.None; }

        /// <summary>A touch: down on the next frame, up on the one after.</summary>
        public static void Tap() => Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        public static void Tap(Vector3 position)
        {
            inputQueue.Enqueue(new InputFrame { mouseDown = true, mouseHeld = true, mousePosition = position });
            inputQueue.Enqueue(new InputFrame { mouseUp = true, mousePosition = position });
        }
        public static void PressKey(KeyCode key)
        {
            inputQueue.Enqueue(new InputFrame { keyDown = key });
            inputQueue.Enqueue(new InputFrame { keyUp = key });
        }

        // ---------- coroutines ----------

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float resumeAt;
            public Coroutine handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, root = e, handle = new Coroutine() };
            r.stack.Push(e);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    var top = r.stack.Peek();
                    if (!top.MoveNext()) { r.stack.Pop(); continue; }
                    var cur = top.Current;
                    if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { r.stack.Push(nested); continue; }
                    r.wait = cur;
                    if (cur is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                    else if (cur is WaitForSecondsRealtime wr) r.resumeAt = Time.unscaledTime + wr.waitTime;
                    return;
                }
            }
            catch (Exception ex) { Report(ex); r.stack.Clear(); }
            Finish(r);
        }

        static void Finish(Routine r)
        {
            r.handle.done = true;
            routines.Remove(r);
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= r.resumeAt - 1e-5f;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.unscaledTime >= r.resumeAt - 1e-5f;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine c: return !endOfFrame && c.done;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                default: return !endOfFrame;
            }
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r) || r.owner.destroyed) { routines.Remove(r); continue; }
                if (Ready(r, endOfFrame)) Step(r);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c)
        {
            if (c == null) return;
            routines.RemoveAll(r => r.owner == owner && r.handle == c);
        }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator e) => routines.RemoveAll(r => r.owner == owner && r.root == e);
        internal static void StopCoroutine(MonoBehaviour owner, string name) =>
            routines.RemoveAll(r => r.owner == owner && r.root.GetType().Name.StartsWith("<" + name + ">"));
        internal static void StopAllCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        // ---------- Invoke ----------

        class Invocation { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invocations.Any(i => i.owner == owner && i.method == method);

        static void RunInvocations()
        {
            foreach (var i in invocations.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                if (i.owner.destroyed) { invocations.Remove(i); continue; }
                if (!i.owner.isActiveAndEnabled && i.repeat < 0) { invocations.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invocations.Remove(i);
                Send(i.owner, i.method);
            }
        }

        // ---------- Destroy ----------

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                {
                    if (active && b.awoken && b.enabledValue) Send(b, "OnDisable");
                    if (b.awoken) Send(b, "OnDestroy");
                }
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                routines.RemoveAll(r => r.owner.gameObject == go);
                invocations.RemoveAll(i => i.owner.gameObject == go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && c.gameObject.activeInHierarchy && b.awoken)
                {
                    if (b.enabledValue) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                invocations.RemoveAll(i => i.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is Component comp)
            {
                var goClone = (GameObject)Clone(comp.gameObject, parent);
                return goClone.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject source))
            {
                // A copied non-GameObject object keeps its name here, while Unity's Instantiate
                // appends (Clone) to it.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            buildDepth++;
            try
            {
                root = CloneTree(source, map);
                foreach (var kv in map.ToList())
                    if (kv.Value is Component c && !(c is Transform)) Remap(c, map);
                root.transform.SetParent(parent, false);
                root.name = source.name + "(Clone)";
            }
            finally { buildDepth--; }
            if (buildDepth == 0) WakePending();
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            var t = go.transform;
            t.localPosition = source.transform.localPosition; t.localRotation = source.transform.localRotation; t.localScale = source.transform.localScale;
            if (source.transform is RectTransform sr && t is RectTransform tr) { tr.sizeDelta = sr.sizeDelta; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; }
            map[source.transform] = t;
            foreach (var c in source.components.Skip(1))
            {
                // Components are copied with MemberwiseClone, which copies every field, serialized
                // or not, and leaves referenced lists and other objects shared. Unity's
                // Instantiate copies through serialization instead.
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                if (copy is Behaviour b) { b.awoken = false; b.started = false; }
                copy.Attach(go);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (v is Array arr && !(v is string))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
