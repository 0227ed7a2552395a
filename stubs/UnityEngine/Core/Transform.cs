// Stand-in for UnityEngine.Transform and RectTransform (engine): parent/children, local and world position/rotation/scale, Find.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 ls = new Vector3(1f, 1f, 1f);
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? lp : m_Parent.TransformPoint(lp); }
            set { lp = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? lr : m_Parent.rotation * lr; }
            set { lr = Quaternion.Normalize(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value); }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? ls : Vector3.Scale(m_Parent.lossyScale, ls); } }
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = lp + lr * Vector3.Scale(ls, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        public void Rotate(Vector3 eulers) { lr = Quaternion.Normalize(lr * Quaternion.Euler(eulers)); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var t = parent; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("SetParent: cannot parent " + name + " under its own child"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (m_Parent != null) m_Parent.children.Remove(this); else Engine.roots.Remove(m_GameObject);
            m_Parent = parent;
            if (parent != null) parent.children.Add(this); else if (!m_GameObject.isTemplate) Engine.roots.Add(m_GameObject);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = parent == null ? ws : Div(ws, parent.lossyScale);
            }
            Engine.SyncTree(m_GameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // Component-wise a / b; a zero scale axis gives 0.
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z); }

        List<Transform> Siblings() { return m_Parent != null ? m_Parent.children : null; }
        public int GetSiblingIndex()
        {
            var s = Siblings();
            return s != null ? s.IndexOf(this) : Engine.roots.IndexOf(m_GameObject);
        }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings();
            if (s != null) { s.Remove(this); s.Insert(Math.Max(0, Math.Min(index, s.Count)), this); }
            else if (Engine.roots.Remove(m_GameObject)) Engine.roots.Insert(Math.Max(0, Math.Min(index, Engine.roots.Count)), m_GameObject);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Direct children by name, "a/b" paths; on a placeholder a missing child is created blank.
        public Transform Find(string n) { return FindPath(n, true); }
        public Transform FindChild(string n) { return FindPath(n, true); }
        /// <summary>
        /// Creating a blank child on a miss is stub behaviour, since Unity's Find returns null for
        /// any missing name.
        /// </summary>
        internal Transform FindPath(string path, bool createOnPlaceholder)
        {
            var t = this;
            foreach (var seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.m_GameObject.name == seg) { next = c; break; }
                if (next == null)
                {
                    if (!createOnPlaceholder || !t.m_GameObject.IsPlaceholder) return null;
                    next = Engine.BlankChild(t.m_GameObject, seg).transform;
                }
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100f, 100f);
        internal RectTransform() { }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// sizeDelta is treated as the rect's full size whatever the anchors. In Unity it is the
        /// size minus the span between the anchors, so the two agree only when anchorMin equals
        /// anchorMax.
        /// </summary>
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        // Centre pivot: the offsets are the rect's corners relative to the anchor point.
        public Vector2 offsetMin
        {
            get { return new Vector2(lp.x - size.x * 0.5f, lp.y - size.y * 0.5f); }
            set { SetOffsets(value, offsetMax); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(lp.x + size.x * 0.5f, lp.y + size.y * 0.5f); }
            set { SetOffsets(offsetMin, value); }
        }
        void SetOffsets(Vector2 min, Vector2 max)
        {
            size = new Vector2(max.x - min.x, max.y - min.y);
            lp = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, lp.z);
        }
    }
}
