// Stand-in for the Unity engine (not Unity's code): a material with its main texture, and the
// mesh renderer that holds one (the viewer's sphere). Nothing is drawn.
namespace UnityEngine
{
    public partial class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public partial class Renderer
    {
        [SerializeField] private Material m_Material;
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
    }

    public partial class MeshRenderer : Renderer { }
}
