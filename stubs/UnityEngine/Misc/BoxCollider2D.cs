// Stand-in for the Unity engine (not Unity's code): BoxCollider2D adds nothing to Collider2D.
namespace UnityEngine
{
    public partial class BoxCollider2D : Collider2D
    {
    }
}
