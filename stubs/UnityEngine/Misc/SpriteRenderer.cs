// Stand-in for the Unity engine (not Unity's code): SpriteRenderer holds the sprite it shows.
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
