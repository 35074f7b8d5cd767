/*
 * Holds one float, 1 by default, that any caller can set but only code in this assembly can read.
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    //__________________________________________________________
    public class UTAFloatGetter : MonoBehaviour
    {
        //_____________________________________________________
        [SerializeField]
        float m_FloatParameter = 1.0f;

        //_____________________________________________________
        public void SetFloat ( float f )
        {
            // Not checked: any value, negative ones included, is stored as it is.
            m_FloatParameter = f;
        }
        
        //_____________________________________________________
        internal float GetFloat ( ) { return m_FloatParameter; }
    }
}
