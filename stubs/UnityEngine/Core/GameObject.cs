// Stand-in for UnityEngine.GameObject (engine): name, tag, layer, active state, components, Find; blank placeholders answer Find/GetComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, dontDestroy, isTemplate;
        string m_Tag = "Untagged";

        // Hook: a blank stand-in for missing scene/prefab content (see SceneLoader / Resources).
        public bool IsPlaceholder { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (root) Engine.roots.Add(this);
            Engine.Created(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any int is kept as the layer, while Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as the tag, while Unity reports an error for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }
        internal bool InTemplate
        {
            get { var t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject.isTemplate; }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return MakeRect();
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name);
                return null;
            }
            var c = Attach(type);
            Engine.Refresh(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            if (NeedsRect(type)) MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            Engine.Created(c);
            if (c is Behaviour b) Engine.behaviours.Add(b);
            return c;
        }

        // UI components live on RectTransforms, as the engine's RequireComponent does for them.
        static bool NeedsRect(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI" || t.FullName == "UnityEngine.Canvas") return true;
            return false;
        }

        internal RectTransform MakeRect()
        {
            if (m_Transform is RectTransform r) return r;
            var old = m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls; rt.m_Parent = old.m_Parent;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.destroyed = true;
            return rt;
        }

        // Adds a blank component: its serialized engine fields get blanks before its Awake.
        internal Component AddBlank(Type type)
        {
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(RectTransform)) return MakeRect();
            Engine.BeginDefer();
            try { return Attach(type); }
            finally { Engine.EndDefer(true); }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // Where no live component matches, a placeholder object attaches a blank one of the
            // asked type and returns it, where Unity returns null.
            return IsPlaceholder ? AddBlank(type) : null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = FindInChildren(this, typeof(T), includeInactive);
            // Here too a placeholder gets a blank component, where Unity would return null.
            if (found == null && IsPlaceholder) found = AddBlank(typeof(T));
            return (T)(object)found;
        }
        static Component FindInChildren(GameObject go, Type type, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return null;
            foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            foreach (var ch in go.m_Transform.children)
            {
                var r = FindInChildren(ch.m_GameObject, type, inactive);
                if (r != null) return r;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, list, includeInactive);
            return list.ToArray();
        }
        static void CollectInChildren<T>(GameObject go, List<T> list, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var ch in go.m_Transform.children) CollectInChildren(ch.m_GameObject, list, inactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.components) if (c is T r && !c.destroyed) return r;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var root in Engine.roots.ToArray())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    if (parts.Length == 1) return root;
                    var t = root.m_Transform.FindPath(parts[1], false);
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (var go in Engine.Live()) if (go.name == name) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (var go in Engine.Live()) if (go.m_Tag == tag) return go;
            return null;
        }
    }
}
