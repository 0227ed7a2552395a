// Stand-in for the engine's player loop, scene loading, UnityEngine.Resources and UnityEngine.Time (engine); EngineLoop/SceneLoader are the host's hooks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FixedStep = 1f / 30f;
        public static event Action Resetting;

        // One frame: time, FixedUpdate, Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, Destroy queue, input.
        public static void Step()
        {
            Engine.phase = 1;
            try
            {
                Time.frameCount++;
                Time.now += FixedStep;
                for (int i = 0; i < 10 && Time.fixedDeltaTime > 1e-4f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6; i++)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Engine.CallAll("FixedUpdate");
                }
                Engine.RunStarts();
                Engine.CallAll("Update");
                Engine.RunCoroutines(false);
                Engine.RunInvokes();
                Engine.CallAll("LateUpdate");
                Engine.phase = 2;
                Engine.RunCoroutines(true);
                Engine.ProcessDestroyQueue();
                Input.EndFrame();
            }
            finally { Engine.phase = 0; }
        }

        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now < end - 1e-4) Step();
        }

        // Sends a message (OnApplicationFocus/Pause/Quit...) to every active MonoBehaviour by name.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (b is MonoBehaviour && b.awoken && !b.destroyed && b.m_GameObject.activeInHierarchy && !b.m_GameObject.InTemplate)
                    Engine.Send(b, message, args ?? new object[0]);
        }

        // The app quits as in the engine: OnApplicationQuit, then every object is destroyed (the scene's,
        // then those kept across loads), so OnDisable/OnDestroy run.
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            foreach (var root in Engine.roots.Where(r => !r.dontDestroy).ToArray()) Engine.DestroyNow(root);
            foreach (var root in Engine.roots.ToArray()) Engine.DestroyNow(root);
        }

        public static void Reset()
        {
            try { Resetting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            Engine.Clear();
            Resources.ClearCache();
            Time.now = 0; Time.fixedNow = 0; Time.frameCount = 0;
            Input.Clear();
            SceneLoader.CurrentScene = null;
            Camera.ClearMain();
        }
    }

    public static class SceneLoader
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string CurrentScene { get; set; }
        public static event Action<string> Loaded;
        // The live root objects (this scene's and the DontDestroyOnLoad ones), for the host's listing.
        public static IEnumerable<GameObject> RootObjects { get { return Engine.roots.Where(r => !r.destroyed && !r.isTemplate).ToArray(); } }

        // Drops every root not kept by DontDestroyOnLoad (unless additive), builds the scene with Awake deferred, fills blanks, then Awake/OnEnable in creation order.
        public static void Load(string name, bool additive = false)
        {
            if (!additive)
            {
                foreach (var root in Engine.roots.ToArray()) if (!root.dontDestroy) Engine.DestroyNow(root);
                CurrentScene = name;
            }
            var created = Engine.BeginDefer();
            try
            {
                if (name != null && Scenes.TryGetValue(name, out var build) && build != null) build();
            }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                foreach (var o in created.ToArray())
                    if (o is GameObject go && !go.destroyed && go.m_Transform.m_Parent == null && !go.isTemplate) go.IsPlaceholder = true;
                Engine.EndDefer(true);
            }
            foreach (var root in Engine.roots.ToArray()) Engine.SyncTree(root);
            try { Loaded?.Invoke(name); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class Resources
    {
        // Hook: prefab path -> builder filling the root template (named after the last path segment).
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // Table prefabs, or a blank asset of the asked type for the missing art (an untyped path outside
        // the prefab table is taken for a texture); null for a prefab path outside the table, which
        // names nothing, as the engine gives for a path with no resource.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (t == null || t == typeof(Object))
                t = Prefabs.ContainsKey(path) ? typeof(GameObject) : typeof(Object).Assembly.GetType("UnityEngine.Texture2D") ?? typeof(GameObject);
            if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && !Prefabs.ContainsKey(path)) return null;
            string key = t.FullName + ":" + path;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object o;
            if (t == typeof(GameObject)) o = Template(path, last);
            else if (typeof(Component).IsAssignableFrom(t)) o = Template(path, last).GetComponent(t);
            else o = Engine.NewAsset(NamedSubtype(t, last), last);
            cache[key] = o;
            return o;
        }

        // A base asset type (ScriptableObject) asked for a path named like one of its subclasses gives that subclass.
        static Type NamedSubtype(Type t, string name)
        {
            if (t != typeof(ScriptableObject) && !t.IsAbstract) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var s in types) if (s.Name == name && !s.IsAbstract && t.IsAssignableFrom(s)) return s;
            }
            return t;
        }

        static GameObject Template(string path, string name)
        {
            if (templates.TryGetValue(path, out var go) && go) return go;
            go = new GameObject(name, false) { IsPlaceholder = true, isTemplate = true };
            templates[path] = go;
            Engine.BeginDefer();
            try { if (Prefabs.TryGetValue(path, out var build) && build != null) build(go); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.EndDefer(false); }
            return go;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void ClearCache()
        {
            foreach (var go in templates.Values) if (!go.destroyed) Engine.DestroyNow(go);
            templates.Clear();
            cache.Clear();
        }
    }

    public sealed class Time
    {
        internal static double now, fixedNow;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return EngineLoop.FixedStep; } }
        public static float smoothDeltaTime { get { return EngineLoop.FixedStep; } }
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}

// Stand-in for UnityEngine.SceneManagement (engine): a scene loaded by name, alone or over the loaded ones.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { SceneLoader.Load(sceneName, mode == LoadSceneMode.Additive); }
    }
}
