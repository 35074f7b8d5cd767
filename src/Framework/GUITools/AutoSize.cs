/*
 * Resizes a RectTransform to the bounding box of its visible children, measured from each child's
 * rect offset by its anchoredPosition. A child counts only if its GameObject is activeSelf and any
 * Canvas on it is enabled. CustomLayoutSystem calls Resize after the same object's layout has been
 * applied, so the children are already placed. Each axis is resized only when its flag is set, and
 * the other axis keeps its current sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(BaseCustomLayoutHelper))]
    public class AutoSize : MonoBehaviour
    {
        public bool m_ResizeHorizontal = true;
        public bool m_ResizeVertical = true;

        public void Resize()
        {
            RectTransform rectTransform = (RectTransform)transform;
            Vector2 size = rectTransform.sizeDelta;

            var hasActiveChildren = false;
            // Infinite starting bounds let the first counted child set both min and max.
            float xMin = float.PositiveInfinity;
            float yMin = float.PositiveInfinity;
            float xMax = float.NegativeInfinity;
            float yMax = float.NegativeInfinity;
            for ( int i = 0; i < transform.childCount; ++i )
            {
                RectTransform rt = (RectTransform)transform.GetChild( i );

                var isActiveChild = rt.gameObject.activeSelf;
                var canvas = rt.GetComponent<Canvas>();
                if ( canvas != null ) isActiveChild &= canvas.enabled;

                if ( isActiveChild )
                {
                    var rect = rt.rect;
                    // rect is relative to the child's pivot, and adding anchoredPosition moves it
                    // into the anchor frame: a 100-wide child with a centre pivot at
                    // anchoredPosition x 50 spans 0 to 100.
                    rect.position += rt.anchoredPosition;
                    if ( m_ResizeHorizontal )
                    {
                        xMin = Mathf.Min( xMin, rect.xMin );
                        xMax = Mathf.Max( xMax, rect.xMax );
                    }

                    if ( m_ResizeVertical )
                    {
                        yMin = Mathf.Min( yMin, rect.yMin );
                        yMax = Mathf.Max( yMax, rect.yMax );
                    }

                    hasActiveChildren = true;
                }
            }

            if ( hasActiveChildren )
            {
                // Only the extent is used, not the offset, so children spanning -20 to 80 give a
                // width of 100.
                if ( m_ResizeHorizontal ) size.x = xMax - xMin;
                if ( m_ResizeVertical ) size.y = yMax - yMin;
            }
            else
            {
                // With no visible children the flagged axes collapse to zero instead of keeping
                // the old size.
                if ( m_ResizeHorizontal ) size.x = 0;
                if ( m_ResizeVertical ) size.y = 0;
            }

            // sizeDelta equals the real size only when the anchors coincide; with stretched
            // anchors it is added to the anchor span.
            rectTransform.sizeDelta = size;
        }

    }
}
