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
        /// Every overlapping collider must have a Rigidbody2D, or GetComponent returns null and
        /// AddForce throws.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            // Pushes along Vector2.right rotated by m_Angle, scaled by m_Strength, on each physics
            // step while overlapping.
            other.GetComponent<Rigidbody2D>()
                .AddForce(SpatialMath.Rotate(Vector2.right, m_Angle) * m_Strength);
        }
    }
}
