/*
 * Stacks active children downward from the parent's top edge, each one m_Spacing below the
 * previous one and at x 0 on its own anchors. A child counts only if its GameObject is activeSelf
 * and any Canvas on it is enabled, so hidden children take no space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class CustomVerticalLayout : BaseCustomLayout
    {
        public int m_Spacing;

        public override void ApplyLayout()
        {
            RectTransform prev = null;
            for ( int i = 0; i < transform.childCount; i++ )
            {
                var rt = (RectTransform)transform.GetChild( i );

                var isActiveChild = rt.gameObject.activeSelf;
                var canvas = rt.GetComponent<Canvas>();
                if ( canvas != null ) isActiveChild &= canvas.enabled;

                if ( isActiveChild )
                {
                    var pivot = rt.pivot;

                    // A top-centre pivot and top anchors make anchoredPosition.y the distance from
                    // the parent's top to the child's top edge.
                    rt.pivot     = new Vector2( 0.5f, 1f );
                    rt.anchorMin = new Vector2( rt.anchorMin.x, 1f );
                    rt.anchorMax = new Vector2( rt.anchorMax.x, 1f );
                    if ( prev == null )
                    {
                        rt.anchoredPosition = new Vector2(
                            0f,
                            0f
                        );
                    }
                    else
                    {
                        // The previous child's sizeDelta serves as its height: a previous child at
                        // y -40 with height 30 and spacing 5 puts this one at -75.
                        rt.anchoredPosition = new Vector2(
                            0f,
                            prev.anchoredPosition.y - ( prev.sizeDelta.y + m_Spacing )
                        );
                    }

                    prev = rt;
                }
            }
        }
    }
}
