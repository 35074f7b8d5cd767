// Stand-in for the SVGImporter package's type (not its code): SVGImporter.ClipperLib.PolyNode,
// with only the member the project's PolyTree uses.
using System.Collections.Generic;

namespace SVGImporter.ClipperLib
{
    /// <summary>
    /// A node of a clipping result tree; m_Childs holds its direct children.
    /// </summary>
    public class PolyNode
    {
        protected List<PolyNode> m_Childs = new List<PolyNode>();
    }
}
