// Stand-in for the SVGImporter package's types (not its code): an SVG asset and the UI graphic
// that shows one. Nothing is drawn; the graphic keeps the asset it shows.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject { }

    public class SVGImage : MaskableGraphic
    {
        [SerializeField] private SVGAsset m_VectorGraphics;
        public SVGAsset vectorGraphics { get { return m_VectorGraphics; } set { m_VectorGraphics = value; } }
    }
}
