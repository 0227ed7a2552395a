// Stand-in for the engine's native core (engine): object registry, message calls by name, coroutines, destroy queue, deferred Awake, blank placeholders, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // [NonSerialized]/[Serializable] are the engine's serialization markers

namespace UnityEngine
{
    internal sealed class InvokeCall { public MonoBehaviour owner; public string method; public double at; }

    internal static class Engine
    {
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const double Eps = 1e-4;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Behaviour> startPending = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<List<Object>> frames = new List<List<Object>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int phase; // 0 outside a frame, 1 frame body, 2 end of frame

        // ---- registry ----
        internal static void Created(Object o) { if (frames.Count > 0) frames[frames.Count - 1].Add(o); }

        internal static IEnumerable<GameObject> Live()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (go.destroyed || !go.m_Active) continue;
                yield return go;
                var ch = go.m_Transform.children;
                for (int i = ch.Count - 1; i >= 0; i--) stack.Push(ch[i].m_GameObject);
            }
        }

        // ---- deferred Awake (scene and prefab builders, blank components) ----
        internal static List<Object> BeginDefer() { var f = new List<Object>(); frames.Add(f); return f; }
        internal static void EndDefer(bool wake)
        {
            var f = frames[frames.Count - 1];
            for (int i = 0; i < f.Count; i++) if (f[i] is Component c && !c.destroyed) FillBlanks(c);
            frames.RemoveAt(frames.Count - 1);
            if (frames.Count > 0) frames[frames.Count - 1].AddRange(f);
            else if (wake) foreach (var o in f) if (o is Component c) Refresh(c);
        }

        // ---- lifecycle ----
        internal static void Refresh(Component c)
        {
            if (frames.Count > 0 || c.destroyed || c.m_GameObject == null) return;
            var go = c.m_GameObject;
            if (go.InTemplate) return;
            if (go.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!(c is Behaviour b) || b.destroyed) return;
            bool want = b.awoken && b.m_Enabled && go.activeInHierarchy;
            if (want && !b.onEnabled)
            {
                b.onEnabled = true;
                if (!b.started && !startPending.Contains(b)) startPending.Add(b);
                Send(b, "OnEnable");
            }
            else if (!want && b.onEnabled) Disable(b, !go.activeInHierarchy);
        }

        static void Disable(Behaviour b, bool stopCoroutines)
        {
            b.onEnabled = false;
            if (stopCoroutines && b is MonoBehaviour mb) StopAll(mb);
            Send(b, "OnDisable");
        }

        internal static void SyncTree(GameObject go)
        {
            if (frames.Count > 0 || go.destroyed || go.InTemplate) return;
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var ch in go.m_Transform.children.ToArray()) SyncTree(ch.m_GameObject);
        }

        // ---- messages, called by name like the engine (private included, most-derived first) ----
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (var mi in t.GetMethods(All))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null && args.Length > 0) { m = FindMethod(c.GetType(), name, 0); args = new object[0]; }
            if (m != null) Call(c, m, args);
        }

        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(c, args.Length == 0 ? null : args);
                // Any message found by name that returns IEnumerator is started as a coroutine on
                // its owner, Awake and Update included; Unity accepts this only for some messages
                // such as Start and logs an error for Awake or Update.
                if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void CallAll(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || !b.onEnabled || b.destroyed) continue;
                var m = FindMethod(b.GetType(), message, 0);
                if (m != null) Call(b, m, new object[0]);
            }
        }

        internal static void RunStarts()
        {
            foreach (var b in startPending.ToArray())
            {
                if (b.destroyed) { startPending.Remove(b); continue; }
                if (!b.onEnabled) continue;
                startPending.Remove(b);
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static void RunInvokes()
        {
            foreach (var c in invokes.ToArray())
            {
                if (c.at > Time.now + Eps || !invokes.Remove(c) || c.owner.destroyed) continue;
                var m = FindMethod(c.owner.GetType(), c.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.method + " couldn't be called.");
                else Call(c.owner, m, new object[0]);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string method)
        {
            var co = new Coroutine { owner = owner, root = e, method = method };
            co.stack.Push(e);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void Kill(Coroutine co) { co.done = true; co.stack.Clear(); }
        internal static void StopAll(MonoBehaviour mb) { foreach (var co in coroutines) if (co.owner == mb) Kill(co); }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed) { Kill(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Kill(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waitEof = false; co.waitFor = null; co.waitTime = -1; co.waitFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.waitTime = Time.now + w.seconds;
                // End-of-frame waits resume in the order they were yielded, as in the engine.
                else if (y is WaitForEndOfFrame) { co.waitEof = true; co.eofFrame = phase == 1 ? Time.frameCount : Time.frameCount + 1; coroutines.Remove(co); coroutines.Add(co); }
                else if (y is Coroutine other) { if (!other.done) co.waitFor = other; }
                else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                return; // null and anything else: next frame
            }
        }

        // A coroutine waiting on this one resumes at once, as in the engine.
        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var w in coroutines.ToArray()) if (w.waitFor == co && !w.done) Advance(w);
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready = endOfFrame ? co.waitEof && co.eofFrame <= Time.frameCount
                    : !co.waitEof && (co.waitFor != null ? co.waitFor.done : co.waitTime >= 0 ? Time.now >= co.waitTime - Eps : Time.frameCount >= co.waitFrame);
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float t)
        {
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
            destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.now + t));
        }

        internal static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 16; guard++)
            {
                var due = destroyQueue.Where(kv => kv.Value <= Time.now + Eps).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(kv => kv.Value <= Time.now + Eps);
                foreach (var kv in due) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is Behaviour b && b.onEnabled) Disable(b, true);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                var p = go.m_Transform.m_Parent;
                if (p != null) p.children.Remove(go.m_Transform); else roots.Remove(go);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) { c.destroyed = true; Forget(c); }
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (c is Behaviour b && b.onEnabled) Disable(b, true);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.m_GameObject?.components.Remove(c);
                Forget(c);
            }
            else o.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.m_Transform.children) Collect(ch.m_GameObject, all);
        }

        static void Forget(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Remove(b);
            startPending.Remove(b);
            if (b is MonoBehaviour mb) { StopAll(mb); invokes.RemoveAll(i => i.owner == mb); }
        }

        internal static void Clear()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); behaviours.Clear(); startPending.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); frames.Clear(); phase = 0;
        }

        // ---- blank placeholders ----
        internal static bool IsEngineType(Type t)
        {
            var ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsSerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && IsEngineType(t)) || IsUserSerializable(t);
        }

        static bool IsUserSerializable(Type t)
        {
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        // Serialized fields the scene would have filled: engine objects get blanks, arrays/lists empty, strings "".
        static void FillBlanks(Component c)
        {
            for (var t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    var v = Blank(f.FieldType, f.Name, c.m_GameObject);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static object Blank(Type ft, string name, GameObject owner)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return IsSerializableElement(ft.GetElementType()) ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableElement(ft.GetGenericArguments()[0]) ? Activator.CreateInstance(ft) : null;
            // Serializable plain classes (UnityEvent, the game's data classes) are always created.
            if (IsUserSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(ft);
            if (!typeof(Object).IsAssignableFrom(ft) || !IsEngineType(ft)) return null;
            // An unset serialized field of an engine object type gets a placeholder here, where in
            // Unity it stays null. A GameObject or component field gets a child of the owner named
            // after the field, and any other engine asset type gets a new instance.
            if (ft == typeof(GameObject)) return BlankChild(owner, name);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) ft = ft.Assembly.GetTypes().FirstOrDefault(s => !s.IsAbstract && ft.IsAssignableFrom(s));
                if (ft == null) return null;
                var child = BlankChild(owner, name);
                return ft == typeof(Transform) ? child.transform : child.GetComponent(ft);
            }
            return NewAsset(ft, name);
        }

        internal static GameObject BlankChild(GameObject owner, string name)
        {
            foreach (var ch in owner.m_Transform.children) if (ch.m_GameObject.name == name) return ch.m_GameObject;
            var go = new GameObject(name) { IsPlaceholder = true };
            if (owner.m_Transform is RectTransform) go.MakeRect();
            // The placeholder becomes a real child of the owner, so child counts and child
            // searches on the owner see it. Unity adds no objects for unset fields.
            go.m_Transform.SetParent(owner.m_Transform, false);
            return go;
        }

        internal static Object NewAsset(Type t, string name)
        {
            if (t.IsAbstract || t.IsInterface || t.FullName == "UnityEngine.Texture")
            {
                var subs = t.Assembly.GetTypes().Where(s => !s.IsAbstract && t.IsAssignableFrom(s)).ToList();
                t = subs.FirstOrDefault(s => s.Name == "Texture2D") ?? subs.FirstOrDefault();
                if (t == null) return null;
            }
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
            else if (typeof(GameObject) == t) o = new GameObject(name) { IsPlaceholder = true };
            else
            {
                var ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(int) }, null);
                o = ci != null ? (Object)ci.Invoke(new object[] { 2, 2 }) : (Object)Activator.CreateInstance(t, true);
            }
            o.name = name;
            return o;
        }

        // ---- Instantiate: clone the tree, copy serialized fields, remap references inside the tree ----
        internal static Object Instantiate(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var sources = new List<Component>();
            var clone = CloneGo(srcGo, null, map, sources);
            foreach (var s in sources) CopyFields(s, (Component)map[s], map);
            clone.name = srcGo.name + "(Clone)";
            var st = srcGo.m_Transform;
            clone.m_Transform.lp = place ? pos : st.position;
            clone.m_Transform.lr = place ? Quaternion.Normalize(rot) : st.rotation;
            roots.Add(clone);
            SyncTree(clone);
            return map[original];
        }

        static GameObject CloneGo(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            var g = new GameObject(src.name, false) { IsPlaceholder = src.IsPlaceholder, layer = src.layer, tag = src.tag };
            g.m_Active = src.m_Active;
            map[src] = g;
            if (src.m_Transform is RectTransform srt)
            {
                var r = g.MakeRect();
                r.size = srt.size; r.anchorMin = srt.anchorMin; r.anchorMax = srt.anchorMax;
            }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = g.Attach(c.GetType());
                sources.Add(c);
            }
            var t = g.m_Transform;
            t.lp = src.m_Transform.lp; t.lr = src.m_Transform.lr; t.ls = src.m_Transform.ls;
            map[src.m_Transform] = t;
            if (parent != null) { t.m_Parent = parent.m_Transform; parent.m_Transform.children.Add(t); }
            foreach (var ch in src.m_Transform.children.ToArray()) CloneGo(ch.m_GameObject, g, map, sources);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object v, Type ft, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null) return typeof(Object).IsAssignableFrom(ft) || ft == typeof(string);
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            var vt = v.GetType();
            if (vt.IsValueType || v is string) return true;
            if (v is Array a)
            {
                var et = vt.GetElementType();
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { TryCopy(a.GetValue(i), et, map, depth + 1, out var e); n.SetValue(e, i); }
                r = n;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)v) { TryCopy(item, et, map, depth + 1, out var e); n.Add(e); }
                r = n;
                return true;
            }
            if (depth < 6 && IsUserSerializable(vt) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(vt);
                for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(All))
                        if (IsSerialized(f) && TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out var fv)) f.SetValue(n, fv);
                r = n;
                return true;
            }
            return false;
        }

        static Object CloneAsset(Object original)
        {
            var a = original.CloneRaw();
            for (var t = a.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    var v = f.GetValue(a);
                    if (v is Array arr) f.SetValue(a, arr.Clone());
                    else if (v != null && v.GetType().IsGenericType && (v is IList || v is IDictionary))
                        f.SetValue(a, Activator.CreateInstance(v.GetType(), v));
                }
            a.destroyed = false;
            a.name = original.name + "(Clone)";
            return a;
        }
    }
}
