using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Keeps an element's home world position, where the slide, translate and hide/show
    /// animations bring it back. The home is also kept as an anchored position, so that
    /// UpdateToRatio can recompute the world position after the screen's ratio changed.
    /// </summary>
    public class UIPositionStorer : MonoBehaviour
    {
        private Vector3 m_StoredPosition;
        private Vector2 m_StoredAnchoredPosition;

        public Vector3 StoredPosition
        {
            get
            {
                return m_StoredPosition;
            }

            set
            {
                m_StoredPosition = value;
                RectTransform rectTransform = transform as RectTransform;
                if (rectTransform != null)
                {
                    // Where the anchored position would be with the element at the home position.
                    m_StoredAnchoredPosition = rectTransform.anchoredPosition + (Vector2)(LocalPoint(value) - rectTransform.localPosition);
                }
            }
        }

        /// <summary>
        /// Called after a portrait/landscape flip: the anchors follow the new parent size, so the
        /// same anchored home lands at another world position.
        /// </summary>
        public void UpdateToRatio()
        {
            RectTransform rectTransform = transform as RectTransform;
            if (rectTransform == null)
            {
                return;
            }

            Vector3 local = rectTransform.localPosition + (Vector3)(m_StoredAnchoredPosition - rectTransform.anchoredPosition);
            local.z = LocalPoint(m_StoredPosition).z;
            m_StoredPosition = transform.parent != null ? transform.parent.TransformPoint(local) : local;
        }

        private Vector3 LocalPoint(Vector3 worldPosition)
        {
            return transform.parent != null ? transform.parent.InverseTransformPoint(worldPosition) : worldPosition;
        }
    }
}
