/*
 * Holds a width, height and ratio for the Inspector, while its Start and Update do nothing with
 * them.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public class ForceSize : MonoBehaviour
    {
        public int Width;
        public int Height;
        public float Ratio = 1.0f;

        void Start ()
        {
            
        }
        
        void Update ()
        {
            
        }
    }
}
