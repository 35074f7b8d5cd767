/*
 * Root of a polygon hierarchy: the inherited child list holds the top-level nodes, while
 * m_AllPolys tracks every node for Total.
 */
namespace SVGImporter.ClipperLib {
    using System.Collections.Generic;

    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();
  
        ~PolyTree()
        {
            Clear();
        }

        public void Clear()
        {
            // Entries are nulled before the list is cleared. The finalizer also calls Clear.
            for (int i = 0; i < m_AllPolys.Count; i++)
                m_AllPolys[i] = null;
            m_AllPolys.Clear();
            m_Childs.Clear();
        }

        public PolyNode GetFirst()
        {
            if (m_Childs.Count > 0)
                return m_Childs[0];
            else
                return null;
        }
        public int Total
        {
            get
            {
                return m_AllPolys.Count;
            }
        }
    }
}
