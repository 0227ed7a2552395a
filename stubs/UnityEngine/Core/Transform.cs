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
        public Quaternion localRotation { get { return lr; } set { lr = QMath.Norm(value); } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return QMath.ToEuler(lr); } set { lr = QMath.Euler(value.x, value.y, value.z); } }

        public Vector3 position
        {
            get { return m_Parent == null ? lp : m_Parent.TransformPoint(lp); }
            set { lp = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? lr : QMath.Mul(m_Parent.rotation, lr); }
            set { lr = QMath.Norm(m_Parent == null ? value : QMath.Mul(QMath.Inv(m_Parent.rotation), value)); }
        }
        public Vector3 eulerAngles { get { return QMath.ToEuler(rotation); } set { rotation = QMath.Euler(value.x, value.y, value.z); } }
        public Vector3 lossyScale { get { return m_Parent == null ? ls : QMath.Scale(m_Parent.lossyScale, ls); } }
        public Vector3 forward
        {
            get { return QMath.Rot(rotation, new Vector3(0f, 0f, 1f)); }
            set { rotation = QMath.LookRotation(value, new Vector3(0f, 1f, 0f)); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = QMath.Add(lp, QMath.Rot(lr, QMath.Scale(ls, position)));
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return QMath.Div(QMath.Rot(QMath.Inv(lr), QMath.Sub(p, lp)), ls);
        }

        public void Rotate(Vector3 eulers) { lr = QMath.Norm(QMath.Mul(lr, QMath.Euler(eulers.x, eulers.y, eulers.z))); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void LookAt(Vector3 worldPosition)
        {
            var d = QMath.Sub(worldPosition, position);
            if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = QMath.LookRotation(d, new Vector3(0f, 1f, 0f));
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
                ls = parent == null ? ws : QMath.Div(ws, parent.lossyScale);
            }
            Engine.SyncTree(m_GameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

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
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        // Direct children by name, "a/b" paths; on a placeholder a missing child is created blank.
        public Transform Find(string n) { return FindPath(n, true); }
        public Transform FindChild(string n) { return FindPath(n, true); }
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
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }
        public Rect rect { get { return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y); } }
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

    // Rotation math on the Quaternion's x/y/z/w (engine conventions: Euler applies z, then x, then y).
    internal static class QMath
    {
        internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        internal static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        internal static Vector3 Mulf(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float D(float a, float b) { return b == 0f ? 0f : a / b; }
        internal static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
        internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        internal static Vector3 Normalize(Vector3 a) { float m = (float)Math.Sqrt(Dot(a, a)); return m < 1e-9f ? new Vector3(0f, 0f, 0f) : Mulf(a, 1f / m); }

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        internal static Quaternion Norm(Quaternion q)
        {
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m < 1e-9f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
        internal static Quaternion Inv(Quaternion q) { q = Norm(q); return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        internal static Vector3 Rot(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Mulf(Cross(u, v), 2f);
            return Add(Add(v, Mulf(t, q.w)), Cross(u, t));
        }
        static Quaternion Axis(float deg, int axis)
        {
            double h = deg * Math.PI / 360.0;
            float s = (float)Math.Sin(h), c = (float)Math.Cos(h);
            return axis == 0 ? new Quaternion(s, 0f, 0f, c) : axis == 1 ? new Quaternion(0f, s, 0f, c) : new Quaternion(0f, 0f, s, c);
        }
        internal static Quaternion Euler(float x, float y, float z) { return Mul(Mul(Axis(y, 1), Axis(x, 0)), Axis(z, 2)); }
        static float Deg(double rad) { float d = (float)(rad * 180.0 / Math.PI) % 360f; if (d < 0f) d += 360f; return d; }
        internal static Vector3 ToEuler(Quaternion q)
        {
            q = Norm(q);
            double sx = Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z)));
            double x = Math.Asin(sx), y, z;
            if (Math.Abs(sx) < 0.99999)
            {
                y = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            else
            {
                y = Math.Atan2(-2.0 * (q.x * q.z - q.w * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0.0;
            }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }
        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = Normalize(forward);
            if (Dot(f, f) == 0f) return new Quaternion(0f, 0f, 0f, 1f);
            var r = Normalize(Cross(up, f));
            if (Dot(r, r) == 0f) r = Normalize(Cross(new Vector3(1f, 0f, 0f), f));
            var u = Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float tr = m00 + m11 + m22, s;
            if (tr > 0f) { s = (float)Math.Sqrt(tr + 1f) * 2f; return Norm(new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4f)); }
            if (m00 > m11 && m00 > m22) { s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; return Norm(new Quaternion(s / 4f, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s)); }
            if (m11 > m22) { s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; return Norm(new Quaternion((m01 + m10) / s, s / 4f, (m12 + m21) / s, (m02 - m20) / s)); }
            s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return Norm(new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4f, (m10 - m01) / s));
        }
    }
}
