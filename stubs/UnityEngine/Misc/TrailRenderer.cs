// Stand-in for the Unity engine (not Unity's code): TrailRenderer adds nothing to Renderer; no
// trail is drawn.
namespace UnityEngine
{
    public partial class TrailRenderer : Renderer
    {
    }
}
