// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local and world
// position, rotation and scale, sibling order, and the rect size the UI scripts read. Unity is the
// host and is not on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_tParent;
        internal readonly List<Transform> m_tChildren = new List<Transform>();
        Vector3 m_vLocalPosition;
        Quaternion m_qLocalRotation = Quaternion.identity;
        Vector3 m_vLocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_tParent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_tChildren.Count; } }

        public Transform GetChild(int index) { return m_tChildren[index]; }

        public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }

        public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }

        public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_qLocalRotation.eulerAngles; }
            set { m_qLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_tParent == null ? m_vLocalPosition : m_tParent.TransformPoint(m_vLocalPosition); }
            set { m_vLocalPosition = m_tParent == null ? value : m_tParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_tParent == null ? m_qLocalRotation : m_tParent.rotation * m_qLocalRotation; }
            set { m_qLocalRotation = m_tParent == null ? value : Quaternion.Inverse(m_tParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Scales multiply axis by axis, ignoring the parent's rotation; Unity's lossyScale
            // accounts for rotation, so rotated parents give other values there.
            get { return m_tParent == null ? m_vLocalScale : Vector3.Scale(m_tParent.lossyScale, m_vLocalScale); }
        }

        public Vector3 TransformPoint(Vector3 i_vPoint)
        {
            return position + rotation * Vector3.Scale(lossyScale, i_vPoint);
        }

        public Vector3 InverseTransformPoint(Vector3 i_vPoint)
        {
            Vector3 vLocal = Quaternion.Inverse(rotation) * (i_vPoint - position);
            Vector3 vScale = lossyScale;
            return new Vector3(Divide(vLocal.x, vScale.x), Divide(vLocal.y, vScale.y), Divide(vLocal.z, vScale.z));
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 vPosition = position;
            Quaternion qRotation = rotation;
            Vector3 vScale = lossyScale;
            bool bWasActive = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = vPosition;
                rotation = qRotation;
                Vector3 vParentScale = p == null ? Vector3.one : p.lossyScale;
                m_vLocalScale = new Vector3(Divide(vScale.x, vParentScale.x), Divide(vScale.y, vParentScale.y), Divide(vScale.z, vParentScale.z));
            }
            Engine.OnActiveChanged(gameObject, bWasActive);
        }

        internal void SetParentRaw(Transform p)
        {
            if (m_tParent != null) m_tParent.m_tChildren.Remove(this);
            m_tParent = p;
            if (p != null) p.m_tChildren.Add(this);
        }

        /// <summary>
        /// A root object gives 0 here, unlike Unity, which gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return m_tParent == null ? 0 : m_tParent.m_tChildren.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // Root objects are not reordered here, whereas Unity moves them among the scene's
            // roots.
            if (m_tParent == null) return;
            List<Transform> tSiblings = m_tParent.m_tChildren;
            tSiblings.Remove(this);
            tSiblings.Insert(Mathf.Clamp(index, 0, tSiblings.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    /// <summary>
    /// Anchored at its parent's centre with a centred pivot, so the anchored position is the local
    /// position and the rect is centred on it.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }
}
