using System;
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// It's the basic Object pool
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        /// <summary>
        /// How PoolTake grows an empty pool: Add creates one object, Double creates m_InitialCount
        /// more.
        /// </summary>
        public enum ExtensionMethod
        {
            Add,
            Double
        }
        public GameObject m_PooledObject;
        public int m_InitialCount;

        public ExtensionMethod m_ExtensionMethod;
        /// <summary>
        /// Holds only inactive objects ready to hand out; taken ones move to m_TakenObjects until
        /// returned.
        /// </summary>
        Queue<GameObject> m_Pool;
        List<GameObject> m_TakenObjects;

        public void Awake()
        {
            // Initialized here because PoolTake, PoolReturn and Clear all assume both collections
            // exist after Awake.
            m_Pool = new Queue<GameObject>(m_InitialCount);
            m_TakenObjects = new List<GameObject>();
            CreateObjects();
        }

        public void CreateObjects()
        {
            for (int i = 0; i < m_InitialCount; i++)
            {
                AddToPool();
            }
        }

        
        /// <summary>
        /// Utility method that removes an object from the pool, and activates it
        /// </summary>
        /// <returns>An object from the pool</returns>
        public GameObject PoolTake()
        {
            if (m_Pool.Count == 0)
            {
                Debug.LogWarning("Instanciating at runtime, you might want to increase initial count");
                switch (m_ExtensionMethod)
                {
                    case ExtensionMethod.Add:
                        AddToPool();
                        break;
                    case ExtensionMethod.Double:
                    default:
                        // With m_InitialCount at 0 this loop adds nothing and the Dequeue below
                        // throws on the empty queue.
                        for (int i = 0; i < m_InitialCount; i++)
                        {
                            AddToPool();
                        }

                        break;
                }

                //No objects in pool, expand pool size, notify user...
            }

            // The object is enabled as it leaves the pool, then tracked as taken.
            GameObject returnedObject = m_Pool.Dequeue();
            returnedObject.SetActive(true);
            m_TakenObjects.Add(returnedObject);

            return returnedObject;
        }

        /// <summary>
        /// Utility method to return an object to the pool, parametered
        /// </summary>
        /// <param name="o">Object to return to pool</param>
        public void PoolReturn(GameObject o)
        {

            // Remove is a no-op for an object not in the taken list, but it is still deactivated
            // and enqueued, so returning it twice puts it in the queue twice.
            m_TakenObjects.Remove(o);

            o.SetActive(false);
            m_Pool.Enqueue(o);
        }

        public void Clear()
        {
            // Iterates backwards because PoolReturn removes the current entry from m_TakenObjects.
            for (int i = m_TakenObjects.Count - 1; i >= 0; --i)
            {
                PoolReturn(m_TakenObjects[i]);
            }
        }

        public void HardClear()
        {
            // Returns taken objects first so the destroy loop below reaches every instance this
            // pool created.
            Clear();
            while (m_Pool.Count > 0)
            {
                GameObject o = m_Pool.Dequeue();
                Destroy(o);
            }
        }

        void AddToPool()
        {
            // Parented under the pool so PooledParticle can find this pool with
            // GetComponentInParent.
            GameObject o = Instantiate(m_PooledObject, transform);
            o.SetActive(false);
            m_Pool.Enqueue(o);
        }
    }
}
