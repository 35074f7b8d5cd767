/*
 * Places active children in a grid centred horizontally and hanging down from the parent's top
 * edge, with m_RowOrColumnCount cells in each row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class CustomGridLayout : BaseCustomLayout
    {
        public Vector2 m_Spacing;
        public Vector2 m_CellSize;
        public int     m_RowOrColumnCount;

        public override void ApplyLayout()
        {
            // Total row width: 3 cells of 100 with spacing 10 give 3*100 + 2*10 = 320.
            var width = m_RowOrColumnCount * m_CellSize.x + ( m_RowOrColumnCount - 1 ) * m_Spacing.x;

            for ( int i = 0; i < transform.childCount; i++ )
            {
                var tr = (RectTransform)transform.GetChild( i );
                if ( tr.gameObject.activeSelf )
                {
                    tr.pivot     = new Vector2( 0.5f, 0.5f );
                    tr.anchorMin = new Vector2( 0.5f, 1 );
                    tr.anchorMax = new Vector2( 0.5f, 1 );

                    // Column and row come from the child index, which also counts inactive
                    // children, so a hidden child leaves a gap. With the numbers above, index 4
                    // gets x = (-320+100)/2 + 1*110 = 0 and y = -1.5 * (cell height + spacing).
                    tr.anchoredPosition = new Vector2(
                        ( -width + m_CellSize.x ) / 2 + ( i % m_RowOrColumnCount ) * ( m_Spacing.x
                                                                                     + m_CellSize.x ),
                        -( i / m_RowOrColumnCount + 0.5f ) * ( m_CellSize.y + m_Spacing.y )
                    );
                }
            }
        }
    }
}
