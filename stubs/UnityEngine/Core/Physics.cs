// Stand-in for UnityEngine.Camera, Physics, Ray, RaycastHit, Collider types and Rigidbody (engine): projection to a 1024x768 screen, rays against box colliders.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        static Camera s_Main;
        const float Near = 0.3f;

        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        // First enabled camera tagged MainCamera; a blank orthographic one is made if the scene has none.
        public static Camera main
        {
            get
            {
                if (IsMain(s_Main)) return s_Main;
                s_Main = null;
                foreach (var go in Engine.Live())
                    foreach (var c in go.components)
                        if (c is Camera cam && IsMain(cam)) return s_Main = cam;
                // Unity's Camera.main returns null when no enabled camera is tagged MainCamera.
                // This stub instead builds a placeholder orthographic camera at (0, 0, -10).
                var g = new GameObject("Main Camera") { tag = "MainCamera", IsPlaceholder = true };
                g.transform.position = new Vector3(0f, 0f, -10f);
                s_Main = g.AddComponent<Camera>();
                s_Main.orthographic = true;
                return s_Main;
            }
        }
        static bool IsMain(Camera c) { return c != null && c.m_Enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera"; }
        internal static void ClearMain() { s_Main = null; }

        // Nothing is drawn: the target is only cleared to the background colour when the camera clears colour.
        public void Render()
        {
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.Fill(backgroundColor);
        }

        /// <summary>
        /// Screen mapping here always spans the whole fixed screen, and rect and targetTexture are
        /// ignored, whereas Unity maps through the camera's pixel rect.
        /// </summary>
        float Aspect { get { return (float)Screen.width / Screen.height; } }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = position.x / Screen.width * 2f - 1f, v = position.y / Screen.height * 2f - 1f, z = position.z;
            var local = orthographic
                ? new Vector3(u * orthographicSize * Aspect, v * orthographicSize, z)
                : new Vector3(u * TanHalf * Aspect * z, v * TanHalf * z, z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float u, v;
            if (orthographic) { u = l.x / (orthographicSize * Aspect); v = l.y / orthographicSize; }
            else
            {
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                u = l.x / (z * TanHalf * Aspect); v = l.y / (z * TanHalf);
            }
            return new Vector3((u + 1f) * 0.5f * Screen.width, (v + 1f) * 0.5f * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, Near));
            var dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; internal set; }
        /// <summary>
        /// This is always the collider's own transform, while Unity returns the attached
        /// Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Physics
    {
        // Nearest hit among enabled colliders on active objects.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (var go in Engine.Live())
                foreach (var c in go.components)
                    if (c is Collider col && col.enabled && !col.destroyed && col.Raycast(ray, out var h, float.PositiveInfinity) && (!any || h.distance < hitInfo.distance))
                    {
                        hitInfo = h;
                        any = true;
                    }
            return any;
        }
    }

    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // The collider as a box in its transform's local space.
        internal virtual void Box(out Vector3 center, out Vector3 size) { center = new Vector3(0f, 0f, 0f); size = new Vector3(1f, 1f, 1f); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var tr = transform;
            Box(out var center, out var size);
            var o0 = tr.InverseTransformPoint(ray.origin);
            var d0 = tr.InverseTransformPoint(ray.origin + ray.direction) - o0;
            float[] o = { o0.x, o0.y, o0.z }, d = { d0.x, d0.y, d0.z }, c = { center.x, center.y, center.z }, s = { size.x, size.y, size.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int a = 0; a < 3; a++)
            {
                float lo = c[a] - Math.Abs(s[a]) / 2f, hi = c[a] + Math.Abs(s[a]) / 2f;
                if (Math.Abs(d[a]) < 1e-9f) { if (o[a] < lo || o[a] > hi) return false; continue; }
                float t1 = (lo - o[a]) / d[a], t2 = (hi - o[a]) / d[a];
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = a; }
                if (t2 < tmax) tmax = t2;
            }
            if (axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDistance) return false;
            float[] p = { o[0] + d[0] * tmin, o[1] + d[1] * tmin, o[2] + d[2] * tmin };
            var n = new float[3];
            n[axis] = d[axis] > 0f ? -1f : 1f;
            int ua = axis == 0 ? 2 : 0, va = axis == 1 ? 2 : 1;
            // Unity fills textureCoord only for MeshCollider hits and gives zero for others. Here
            // every hit gets its clamped position across the box face it struck.
            Func<int, float> uv = i => Math.Max(0f, Math.Min(1f, s[i] == 0f ? 0f : (p[i] - (c[i] - Math.Abs(s[i]) / 2f)) / Math.Abs(s[i])));
            hitInfo = new RaycastHit
            {
                m_Collider = this,
                point = ray.GetPoint(tmin),
                distance = tmin,
                normal = (tr.rotation * new Vector3(n[0], n[1], n[2])).normalized,
                textureCoord = new Vector2(uv(ua), uv(va))
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override void Box(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }
}
