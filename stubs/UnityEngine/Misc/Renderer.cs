// Stand-in for the Unity engine (not Unity's code): Renderer keeps the sorting settings it is
// given; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
