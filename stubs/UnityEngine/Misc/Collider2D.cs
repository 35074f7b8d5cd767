// Stand-in for the Unity engine (not Unity's code): Collider2D is a marker component; no contacts
// are computed, so trigger messages such as OnTriggerStay2D come from the host or a test.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
    }
}
