// Stand-in for the Unity engine (not Unity's code): Rigidbody2D sums the forces added to it in
// totalForce; no physics step runs, so the sum is kept until a caller resets it.
namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
        public Vector2 totalForce { get; set; }

        public void AddForce(Vector2 force)
        {
            totalForce += force;
        }
    }
}
