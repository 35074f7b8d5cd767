/*
 * A Graphic that builds an empty mesh and ignores dirty calls, so it draws nothing but can still
 * act as a UI raycast target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class NonDrawingGraphic : Graphic
    {
        public override void SetMaterialDirty()
        { }
        public override void SetVerticesDirty()
        { }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
