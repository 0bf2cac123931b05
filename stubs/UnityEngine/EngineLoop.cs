// The engine stand-in's frame loop: runs the MonoBehaviour lifecycle, coroutines, Invoke, destruction and
// scene loading on a fixed time step. Not part of Unity: the host (host/) and the tests drive it, and
// register one builder for each scene name and Resources prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float Step = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int buildingAssets;
        static int deferWake;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        /// <summary>Exceptions and errors logged while running; tests read them.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string LoadedScene { get; internal set; } = "";
        public static int FrameCount { get; private set; }
        public static event Action BeforeUpdate;
        /// <summary>Real milliseconds each frame waits (the host sets it when network events must arrive).</summary>
        public static int SleepPerFrame;

        /// <summary>The objects at the top of the hierarchy.</summary>
        public static IEnumerable<GameObject> Roots() { return roots.ToArray(); }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        public static void RegisterResource(string path, Func<Object> builder) { resources[path] = builder; }
        /// <summary>A scene's build index is its place in the order the host registered them.</summary>
        internal static string SceneName(int index) { return scenes.Keys.ElementAt(index); }

        /// <summary>Builds an asset (a prefab): an object tree outside the scene that runs no scripts.</summary>
        public static GameObject MakeAsset(Func<GameObject> builder)
        {
            buildingAssets++;
            try { return builder(); }
            finally { buildingAssets--; }
        }

        /// <summary>Creates scene objects as a scene file would: fields set first, Awake and OnEnable after.</summary>
        public static void Build(Action builder)
        {
            deferWake++;
            try { builder(); }
            finally { deferWake--; }
            if (deferWake == 0) WakeAll();
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            if (loadedResources.TryGetValue(path, out asset)) return asset;
            Func<Object> builder;
            if (!resources.TryGetValue(path, out builder)) return null;
            buildingAssets++;
            try { asset = builder(); }
            finally { buildingAssets--; }
            loadedResources[path] = asset;
            return asset;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Tree(root)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (deferWake == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.CallByName("Awake", null);
            }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                mb.CallByName("OnEnable", null);
            }
        }

        static void WakeAll()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (deferWake > 0 || go.isAsset) return;
            foreach (GameObject g in Tree(go).ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    if (active && g.activeInHierarchy) Wake(mb);
                    else if (!active) Disable(mb, true);
                }
            }
        }

        static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) StopCoroutines(mb, c => true);
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                mb.CallByName("OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || deferWake > 0) return;
            if (b.enabled && b.gameObject.activeInHierarchy) Wake(mb);
            else if (!b.enabled) Disable(mb, false);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj.destroyQueued) return;
            obj.destroyQueued = delay <= 0;
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
                return;
            }
            Component comp = obj as Component;
            if (comp == null)
            {
                obj.destroyed = true;
                return;
            }
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb, true);
                CancelInvokes(mb);
                if (mb.awoken) mb.CallByName("OnDestroy", null);
                behaviours.Remove(mb);
            }
            comp.destroyed = true;
            if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            if (routine == null) return c;
            c.routines.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>Runs a coroutine until its next wait, or its end.</summary>
        static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            while (!c.done)
            {
                IEnumerator top = c.routines.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.routines.Clear();
                    c.routines.Push(top);
                }
                if (!more)
                {
                    c.routines.Pop();
                    if (c.routines.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    c.routines.Push((IEnumerator)current);
                    continue;
                }
                c.yieldFrame = FrameCount;
                if (current is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                c.waitingFor = current ?? c;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine && w != c) return ((Coroutine)w).done;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return FrameCount > c.yieldFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.waitingFor != null && Ready(c, endOfFrame)) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            FrameCount++;
            if (SleepPerFrame > 0) System.Threading.Thread.Sleep(SleepPerFrame);
            // Each frame passes the fixed Step to Time.Advance rather than measuring real time,
            // even when SleepPerFrame makes the frame wait.
            Time.Advance(Step);
            BeforeUpdate?.Invoke();
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    mb.CallByName("Start", null);
                }
            }
            // No FixedUpdate is sent in this frame, unlike Unity's loop.
            foreach (MonoBehaviour mb in all)
            {
                if (Runs(mb) && mb.started) mb.CallByName("Update", null);
            }
            Animator.SendEvents(false);
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                i.owner.CallByName(i.method, null);
            }
            RunCoroutines(false);
            foreach (MonoBehaviour mb in all)
            {
                if (Runs(mb) && mb.started) mb.CallByName("LateUpdate", null);
            }
            foreach (MonoBehaviour mb in all)
            {
                // OnGUI is called once per frame, where Unity calls it once for each GUI event,
                // layout and repaint among them.
                if (Runs(mb) && mb.HasMessage("OnGUI")) mb.CallByName("OnGUI", null);
            }
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            // A scene load takes effect at the end of the frame that asked for it, and its
            // AsyncOperation is done in that same frame rather than over several frames as with
            // Unity's asynchronous loading.
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - Step / 2; t += Step) Frame();
        }

        /// <summary>Runs frames until the condition holds; false when the time runs out first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += Step)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        internal static AsyncOperation LoadScene(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keepOnLoad) DestroyNow(root);
            }
            LoadedScene = name;
            Action builder;
            if (scenes.TryGetValue(name, out builder)) Build(builder);
            else Debug.LogError("Scene '" + name + "' has no builder");
            op.isDone = true;
        }

        /// <summary>Ends the application: OnApplicationQuit everywhere and PlayerPrefs saved.</summary>
        public static void Quit()
        {
            // Quitting only sends OnApplicationQuit and saves PlayerPrefs; unlike Unity, no object
            // is disabled or destroyed, so no OnDisable or OnDestroy follows, and Frame still runs
            // if the caller goes on.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken) mb.CallByName("OnApplicationQuit", null);
            }
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Sends OnApplicationPause to every script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb)) mb.CallByName("OnApplicationPause", paused);
            }
        }

        /// <summary>Drops every object and all state (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            loadedResources.Clear();
            Errors.Clear();
            pendingScene = null;
            QuitRequested = false;
            LoadedScene = "";
            BeforeUpdate = null;
            Animator.SendEvents(true);
            Time.Reset();
            Input.Reset();
        }
    }
}
