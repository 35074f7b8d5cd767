using System.Collections;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Pools coins and spawns them towards m_DestinationTransform. Subclasses can override arrival
    /// handling.
    /// </summary>
    public abstract class MiniMoneyzSpawner : MonoBehaviour
    {
        [SerializeField]
        private Transform m_DestinationTransform;

        [SerializeField]
        private ObjectPool m_MiniMoneyzPool;

        [SerializeField]
        private AudioClip m_BurstSound;

        [SerializeField]
        private int m_MinimumValue;

        [SerializeField]
        private int m_MinimumSpawnCount;

        [SerializeField]
        private int m_MaximumValue;

        [SerializeField]
        private int m_MaximumSpawnCount;

        /// <summary>
        /// Called by mini moneyz instance, when it reaches its destination
        /// </summary>
        /// <param name="money"></param>
        public virtual void MoneyzReachedDestination( MiniMoneyz money )
        {
            m_MiniMoneyzPool.PoolReturn( money.gameObject );
        }

        /// <summary>
        /// Spawns coin with a given value at a given worldspace
        /// </summary>
        /// <param name="position">Worldspace position</param>
        /// <param name="direction">-1 left, 1 right, 0 between them</param>
        /// <param name="value">Coin value</param>
        public void SpawnMiniMoneyz( Vector3 position, float direction, int value )
        {
            // Requires a Canvas above this object. With a world camera, the position is offset by
            // the camera's position.
            var cam = GetComponentInParent<Canvas>().worldCamera;
            if ( cam != null ) position += cam.transform.position;

            var instanceGO = m_MiniMoneyzPool.PoolTake();
            instanceGO.transform.position =  position;

            var instance = instanceGO.GetComponent<MiniMoneyz>();
            instance.Initialize( this, position, m_DestinationTransform, value, true, direction );
        }

        /// <summary>
        /// Call this async method of moneyz spawning
        /// </summary>
        /// <param name="delay">Delay in seconds</param>
        /// <param name="position">Position to spawn moneyz</param>
        /// <param name="value">Value of the spawned moneyz</param>
        /// <returns></returns>
        public IEnumerator SpawnMiniMoneyzWithDelay( float delay, Vector3 position, int value )
        {
            yield return new WaitForSeconds( delay );

            SpawnMiniMoneyz( position, 0, value );
        }


        public void SpawnBurst( int amount, Vector3 position )
        {
            var realAmount = 0;

            var remapped = amount.Remap(
                m_MinimumValue,
                m_MaximumValue,
                m_MinimumSpawnCount,
                m_MaximumSpawnCount
            );
            // Average value per coin.
            float spawnValue = (float)amount / (float)remapped;

            if ( m_BurstSound != null )
            {
                SoundManager.Instance.PlayOneShotFX( m_BurstSound );
            }

            // Each coin gets the floor of its running target minus what has been handed out, and
            // the last coin uses the ceiling. For example, 10 over 3 coins gives 3, 3, 4, which
            // sums to 10. When remapped is 0 or less, no coin spawns.
            for ( int i = 0; i < remapped; i++ )
            {
                var expectedTotal = spawnValue * ( i + 1 );
                int value;
                if ( i < remapped - 1 )
                {
                    value = Mathf.FloorToInt( expectedTotal ) - realAmount;
                }
                else
                {
                    value = Mathf.CeilToInt( expectedTotal ) - realAmount;
                }

                realAmount += value;

                SpawnMiniMoneyz( position, 0, value );
            }
        }
    }
}
