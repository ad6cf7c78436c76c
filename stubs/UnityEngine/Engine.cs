// Stand-in of the Unity engine: Engine, the player loop (not Unity's API: the host's and the tests' way to run the stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1f / 60f;
        public static List<string> printed = new List<string>();
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int pendingLoad = -1;
        static bool inStep, levelLoaded;
        static int frame;
        static GameObject mouseTarget;
        internal static int loadedLevel;
        internal static string loadedLevelName = "";

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double next; public float rate; public bool cancelled; }

        // ------------------------------------------------------------------ the stand-in's API
        public static void Print(string line)
        {
            Console.Out.WriteLine(line);
            printed.Add(line);
        }

        /// <summary>Build order is registration order (0, 1, ...).</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>What Application.LoadLevel does: during a frame the load happens at its end.</summary>
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            if (inStep) pendingLoad = index; else LoadNow(index);
        }
        public static void LoadScene(string name) { int i = SceneIndex(name); if (i >= 0) LoadScene(i); }
        internal static void QueueLoad(AsyncOperation op) { loads.Add(op); }
        /// <summary>Application.LoadLevel: the load happens at the end of this frame (or of the next one, outside a frame).</summary>
        internal static void QueueLevel(int index) { if (index >= 0 && index < scenes.Count) pendingLoad = index; else LoadScene(index); }
        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        /// <summary>Makes the object a prefab: out of the scene (no messages, not found, kept over loads), active, so its clones come out active.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            if (go.IsLive) Deactivate(go);
            go.transform.SetParent(null, false);
            go.asset = true;
            go.active = true;
            return go;
        }

        public static void Run(float seconds)
        {
            // Every frame here counts as frameTime long, where Unity's frames vary, and seconds
            // round to whole frames: Run(1f) makes 60 Steps, and Run(0.01f) rounds 0.6 up to one
            // Step.
            int n = (int)Math.Round(seconds / frameTime);
            for (int i = 0; i < n && !quit; i++) Step();
        }

        /// <summary>One frame: starts, fixed updates and 2D physics, mouse messages, Update, invokes and coroutines, LateUpdate, visibility, end of frame, destroys, loads.</summary>
        public static void Step()
        {
            inStep = true;
            try
            {
                frame++;
                Time.BeginFrame();
                Input.BeginFrame();
                RunStarts();
                // These catch-up fixed steps have no cap like Unity's Time.maximumDeltaTime; as
                // many run as the gap between fixed time and frame time needs.
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-7)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    ForEach("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    Time.inFixed = false;
                }
                RunStarts();
                MouseEvents();
                ForEach("Update");
                RunInvokes();
                RunCoroutines(false);
                ForEach("LateUpdate");
                Renderer.CheckVisibility();
                RunCoroutines(true);
                // Queued destroys run only here, after LateUpdate, the visibility pass and
                // end-of-frame coroutines. Unity finishes them before rendering, so objects queued
                // for destruction during the frame still exist in those later passes here.
                while (destroyQueue.Count > 0)
                {
                    Object[] batch = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (Object o in batch) DestroyNow(o);
                }
                foreach (AsyncOperation op in loads.ToArray())
                {
                    // Loading takes no time: once allowSceneActivation is true, the scene loads at
                    // the end of that same frame. Unity loads in the background over later frames.
                    if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                    loads.Remove(op);
                    pendingLoad = -1;
                    LoadNow(op.sceneIndex);
                    op.progress = 1f;
                    op.isDone = true;
                }
                if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; LoadNow(i); }
            }
            finally { inStep = false; Time.inFixed = false; }
        }

        /// <summary>Pointer enter, IPointerClickHandler, the Button's onClick (if interactable), pointer exit; OnMouseDown/Up to its scripts.
        /// Nothing under a disabled Canvas, or a CanvasGroup that blocks no raycasts or is not interactable.</summary>
        public static void Click(GameObject target)
        {
            // The target is given rather than found by a raycast, so nothing drawn over it can
            // take the click, unlike a click routed through Unity's EventSystem. Only the Canvas
            // and CanvasGroup checks below can refuse it.
            if (target == null || !target.IsLive) { Print("Click: " + (target == null ? "null" : target.name) + " is not active"); return; }
            for (Transform t = target.transform; t != null; t = t.parentTransform)
            {
                Canvas c = t.go.GetComponent<Canvas>();
                CanvasGroup g = t.go.GetComponent<CanvasGroup>();
                string why = c != null && !c.enabled ? "its Canvas is disabled" : g != null && !g.blocksRaycasts ? "its CanvasGroup blocks no raycasts"
                    : g != null && !g.interactable ? "its CanvasGroup is not interactable" : null;
                if (why != null) { Print("Click: " + target.name + " can't be clicked (" + t.go.name + ": " + why + ")"); return; }
            }
            SendAll(target, "OnMouseDown");
            foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) Guard(() => h.OnPointerEnter(new PointerEventData(null)));
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>())
                if (!(h is Button)) Guard(() => h.OnPointerClick(new PointerEventData(null)));
            Button b = target.GetComponent<Button>();
            if (b != null && b.interactable && b.enabled && target.IsLive) Guard(() => b.onClick.Invoke());
            foreach (IPointerExitHandler h in target.GetComponents<IPointerExitHandler>()) Guard(() => h.OnPointerExit(new PointerEventData(null)));
            SendAll(target, "OnMouseUp");
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to the active scripts, as Unity sends it.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabled && mb.go.IsLive) Call(mb, "OnApplicationPause", paused, true);
        }

        /// <summary>Forgets every object, scene, coroutine, invoke, load, time, input and printed line (Random is untouched).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); scenes.Clear(); pendingStart.Clear(); destroyQueue.Clear();
            coroutines.Clear(); invokes.Clear(); loads.Clear(); methods.Clear();
            pendingLoad = -1; inStep = levelLoaded = false; frame = 0; mouseTarget = null; quit = false;
            loadedLevel = 0; loadedLevelName = "";
            printed.Clear();
            Time.Reset(); Input.Reset(); Physics2D.Reset(); Resources.Reset();
            Screen.width = 1920; Screen.height = 1080;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1f;
            AndroidJavaObject.installedApps.Clear();
        }

        // ------------------------------------------------------------------ objects
        static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tf.parentTransform == null && !go.keep && !go.asset) DestroyTree(go);
            destroyQueue.RemoveAll(o => o.destroyed);
            loadedLevel = index;
            loadedLevelName = scenes[index].Key;
            Guard(scenes[index].Value);
            if (!levelLoaded) { levelLoaded = true; return; }   // as in Unity, not for the first scene of the run
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.IsLive) Call(mb, "OnLevelWasLoaded", index, true);
        }

        /// <summary>Awake (once) and OnEnable for the scripts of an object that just became active, and of its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.IsLive) Wake(mb);
            foreach (Transform child in go.tf.children.ToArray())
                if (child.go.IsLive) Activate(child.go);
        }
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.go.IsLive) { Call(mb, "OnEnable"); QueueStart(mb); }
        }
        /// <summary>OnDisable for the scripts of an object that stops being active (and its active children); their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    StopAllCoroutines(mb);
                }
            foreach (Transform child in go.tf.children.ToArray())
                if (child.go.active) Deactivate(child.go);
        }
        internal static void QueueStart(MonoBehaviour mb) { if (!mb.started) pendingStart.Add(mb); }
        static void RunStarts()
        {
            var waiting = new List<MonoBehaviour>();
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (mb.enabled && mb.go.IsLive) { mb.started = true; Call(mb, "Start"); }
                    else waiting.Add(mb);
                }
            }
            pendingStart.AddRange(waiting);
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) { DestroyTree(go); return; }
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
            if (o is Component c)
            {
                if (c is MonoBehaviour mb) Retire(mb, c.go.IsLive);
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            o.destroyed = true;
        }
        static void Retire(MonoBehaviour mb, bool live)
        {
            if (live && mb.awoken && mb.enabled) Call(mb, "OnDisable");
            if (mb.awoken) Call(mb, "OnDestroy");
            StopAllCoroutines(mb);
            CancelInvoke(mb, null);
            mb.destroyed = true;
            behaviours.Remove(mb);
        }
        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            if (go.IsLive) Deactivate(go);
            Kill(go);
            Transform p = go.tf.parentTransform;
            if (p != null) { p.children.Remove(go.tf); go.tf.parentTransform = null; }
        }
        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) Retire(mb, false);
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            if (mouseTarget == go) mouseTarget = null;
            foreach (Transform child in go.tf.children.ToArray()) Kill(child.go);
        }

        // ------------------------------------------------------------------ messages
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Any))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0)) { found = m; break; }
                    if (hasArg && n == 0 && found == null) found = m;
                }
            methods[(type, name, hasArg)] = found;
            return found;
        }

        /// <summary>Calls a message on a script by reflection (any visibility); an IEnumerator result runs as a coroutine; exceptions are printed.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                // Any message that returns an IEnumerator becomes a coroutine here, Update
                // included. Unity refuses a coroutine Update with a script error.
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { PrintException(e.InnerException ?? e); }
            catch (ArgumentException e) { PrintException(e); }
            return true;
        }
        /// <summary>A message to every script of the object (also disabled ones, as Unity does for physics and mouse messages).</summary>
        internal static void SendAll(GameObject go, string name, object arg = null, bool hasArg = false)
        {
            if (go == null || !go.IsLive) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg, hasArg);
        }
        static void ForEach(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.go.IsLive) Call(mb, name);
        }
        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { PrintException(e); }
        }
        internal static void PrintException(Exception e)
        {
            Print("Exception: " + e.GetType().Name + ": " + e.Message);
            if (e.StackTrace == null) return;
            // Unity logs the full trace. Here at most three stack lines follow the message,
            // reflection and Engine frames are skipped, and folders are cut from file paths.
            int n = 0;
            foreach (string line in e.StackTrace.Split('\n'))
            {
                string l = line.Trim();
                if (l.StartsWith("at System.Reflection.") || l.StartsWith("at InvokeStub_") || l.StartsWith("at UnityEngine.Engine.")) continue;
                if (n++ == 3) break;
                Print("  " + Regex.Replace(l, @" in .*[/\\]", " in "));
            }
        }

        // ------------------------------------------------------------------ coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.IsLive || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { PrintException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.frame = frame;
                if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.now + w.seconds; }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is AsyncOperation op) { co.wait = Coroutine.Wait.Async; co.operation = op; }
                else if (y is IEnumerator || y is Coroutine)
                {
                    Coroutine child = y as Coroutine ?? StartCoroutine(co.owner, (IEnumerator)y);
                    if (child == null || child.done) continue;
                    co.wait = Coroutine.Wait.Other;
                    child.waiters.Add(co);
                }
                else co.wait = Coroutine.Wait.Frame;
                return;
            }
        }
        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine w in co.waiters.ToArray()) if (!w.done) Advance(w);
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.EndOfFrame: ready = endOfFrame; break;
                    case Coroutine.Wait.Frame: ready = !endOfFrame && co.frame < frame; break;
                    case Coroutine.Wait.Seconds: ready = !endOfFrame && co.frame < frame && Time.now >= co.until - 1e-6; break;
                    case Coroutine.Wait.Async: ready = !endOfFrame && co.operation.isDone; break;
                    default: ready = false; break;
                }
                if (ready) Advance(co);
            }
        }
        static void Stop(Coroutine co) { co.done = true; coroutines.Remove(co); }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.owner == owner && co.routine == routine) Stop(co);
        }
        internal static void StopCoroutine(Coroutine co) { if (co != null) Stop(co); }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (ReferenceEquals(co.owner, owner)) Stop(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, next = Time.now + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(e => ReferenceEquals(e.owner, owner) && e.method == method && !e.cancelled);
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || Time.now < e.next - 1e-6) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.next += e.rate; else e.cancelled = true;
                if (!Call(e.owner, e.method)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ------------------------------------------------------------------ mouse messages from the touch
        static void MouseEvents()
        {
            // Only touch 0 drives these messages. Hits come only from Physics2D.Pick through
            // Camera.main, and only OnMouseDown, OnMouseDrag and OnMouseUp are sent. Unity also
            // sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton, and it tests 3D
            // colliders too.
            if (Input.touchCount == 0) return;
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                Camera cam = Camera.main;
                if (cam == null) return;
                Collider2D hit = Physics2D.Pick(cam.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0f)));
                mouseTarget = hit == null ? null : hit.gameObject;
                if (mouseTarget != null) SendMouse("OnMouseDown");
            }
            else if (mouseTarget != null && mouseTarget.IsLive)
            {
                SendMouse(t.phase == TouchPhase.Ended ? "OnMouseUp" : "OnMouseDrag");
                if (t.phase == TouchPhase.Ended) mouseTarget = null;
            }
        }
        static void SendMouse(string name)
        {
            foreach (Component c in mouseTarget.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) Call(mb, name);
        }
        internal static bool HasMouseHandler(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && (FindMethod(mb.GetType(), "OnMouseDown", false) != null || FindMethod(mb.GetType(), "OnMouseDrag", false) != null)) return true;
            return false;
        }
    }
}
