/*
 * Drives an Animator on this object through four parameters to play a flash or a mirror flash.
 * Each play call first moves the object to the end of its parent's children, which in a UI canvas
 * draws it over its siblings. It then sets the speed, fires the trigger and sets the Reset flag.
 * WaitMirrorFlash clears that flag instead, and ResetFlash sets it later.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class FlashEffect : MonoBehaviour
    {
        //_____________________________________________________
        private static readonly int     c_FlashTriggerHashID = Animator.StringToHash ( "Flash" );
        private static readonly int     c_MirrorFlashTriggerHashID = Animator.StringToHash ( "MirrorFlash" );
        private static readonly int     c_FlashSpeedHashID = Animator.StringToHash ( "Speed" );
        private static readonly int     c_ResetHashID = Animator.StringToHash ( "Reset" );

        //_____________________________________________________
        private Animator                m_Animator;

        //_____________________________________________________
        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
        }

        //_____________________________________________________
        public void Flash(float speedFactor = 1.0f)
        {
            transform.SetAsLastSibling();
            // Passed to the Animator's Speed parameter; 1 is the default.
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_FlashTriggerHashID);
            m_Animator.SetBool(c_ResetHashID, true);
        }

        //_____________________________________________________
        public void QuickMirrorFlash(float speedFactor = 1.0f)
        {
            transform.SetAsLastSibling();
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_MirrorFlashTriggerHashID);
            m_Animator.SetBool(c_ResetHashID, true);
        }

        //_____________________________________________________
        public void WaitMirrorFlash(float speedFactor = 1.0f)
        {
            transform.SetAsLastSibling();
            m_Animator.SetFloat(c_FlashSpeedHashID, speedFactor);
            m_Animator.SetTrigger(c_MirrorFlashTriggerHashID);
            // Reset stays false until ResetFlash is called, whereas Flash and QuickMirrorFlash set
            // it true at once.
            m_Animator.SetBool(c_ResetHashID, false);
        }

        //_____________________________________________________
        public void ResetFlash()
        {
            m_Animator.SetBool(c_ResetHashID, true);
        }
    }
}
