/*
 * Returns this object to the nearest ObjectPool on itself or a parent when its particle system
 * stops.
 */
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    public class PooledParticle : MonoBehaviour
    {

        public void OnParticleSystemStopped()
        {
            GetComponentInParent<ObjectPool>().PoolReturn(gameObject);
        }
    }
}
