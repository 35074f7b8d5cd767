/*
 * Lays out a UI subtree bottom-up. It first recurses into every direct child that carries
 * BaseCustomLayoutHelper, then applies this object's layout, then its AutoSize. Children are
 * therefore sized before the parent positions them, and the parent is resized only after its
 * children are placed.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public static class CustomLayoutSystem
    {
        public static void BuildLayout( BaseCustomLayoutHelper helper )
        {
            var trans = helper.transform;
            for ( int i = 0; i < trans.childCount; i++ )
            {
                var childHelper = trans.GetChild( i ).GetComponent<BaseCustomLayoutHelper>();
                if ( childHelper != null )
                {
                    BuildLayout( childHelper );
                }
            }

            var customLayout = helper.GetComponent<BaseCustomLayout>();
            if ( customLayout != null )
            {
                customLayout.ApplyLayout();
            }

            var autoSize = helper.GetComponent<AutoSize>();
            if ( autoSize != null )
            {
                autoSize.Resize();
            }
        }
    }
}
