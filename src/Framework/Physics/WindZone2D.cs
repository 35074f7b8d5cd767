using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Physics
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class WindZone2D : MonoBehaviour
    {
        [SerializeField] private float m_Angle;
        [SerializeField] private float m_Strength;

        /// <summary>
        /// Pushes the body that the overlapping collider is attached to, on its own object or a
        /// parent; a collider with no body is static and is left alone.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            // Pushes along Vector2.right rotated by m_Angle, scaled by m_Strength, on each physics
            // step while overlapping.
            Rigidbody2D body = other.GetComponentInParent<Rigidbody2D>();
            if (body != null)
                body.AddForce(SpatialMath.Rotate(Vector2.right, m_Angle) * m_Strength);
        }
    }
}
