// Stand-in for the Unity engine (not rebuilt): Transform (2D: rotation about z) and RectTransform
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal float m_angle;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        internal List<Transform> Siblings => m_parent != null ? m_parent.children : Runtime.rootTransforms;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            Vector3 wp = position, ws = lossyScale;
            float wa = WorldAngle;
            bool before = go.activeInHierarchy;
            Reparent(p);
            if (worldPositionStays) { position = wp; WorldAngle = wa; KeepLossy(ws); }
            Runtime.ActivityChanged(go, before);
        }

        // Moves this transform in the parent lists only: no activation, no value changes.
        internal void Reparent(Transform p)
        {
            Siblings.Remove(this);
            m_parent = p;
            Siblings.Add(this);
        }

        internal void KeepLossy(Vector3 ws)
        {
            var ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
            m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }

        internal void CopyLocal(Transform s)
        {
            m_localPosition = s.m_localPosition; m_angle = s.m_angle; m_localScale = s.m_localScale;
            if (this is RectTransform r && s is RectTransform q) { r.sizeDelta = q.sizeDelta; r.anchorMin = q.anchorMin; r.anchorMax = q.anchorMax; r.pivot = q.pivot; }
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Rot(Vector3 v, float deg)
        {
            if (deg == 0f) return v;
            float r = deg * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + Rot(Vector3.Scale(m_localScale, p), m_angle);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Rot((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition, -m_angle);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        internal float WorldAngle
        {
            get => Mathf.Repeat(m_angle + (m_parent == null ? 0f : m_parent.WorldAngle), 360f);
            set => m_angle = Mathf.Repeat(value - (m_parent == null ? 0f : m_parent.WorldAngle), 360f);
        }
        /// <summary>
        /// Only z is kept when set, while Unity applies all three angles.
        /// </summary>
        public Vector3 eulerAngles { get => new Vector3(0f, 0f, WorldAngle); set => WorldAngle = value.z; }

        /// <summary>
        /// Only the z angle is applied and x and y are ignored, unlike Unity, which rotates in
        /// three dimensions.
        /// </summary>
        public void Rotate(Vector3 eulers) => m_angle = Mathf.Repeat(m_angle + eulers.z, 360f);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        internal RectTransform() { }
        // Anchors are taken as centred on the parent, so the anchored position is the local position.
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The size is sizeDelta alone, while in Unity it also grows by the parent's size times the
        /// anchor span.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
