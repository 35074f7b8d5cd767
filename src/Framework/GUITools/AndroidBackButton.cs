/*
 * Turns the Escape key, which Unity reports for the Android back button, into a click on
 * m_ButtonToClick. It clicks only when that button is interactable and the nearest CanvasGroup
 * above it, if there is one, is interactable too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class AndroidBackButton : MonoBehaviour
    {
        //_____________________________________________________
        public Button m_ButtonToClick;

        //_____________________________________________________
        public void Update()
        {
            if ( Input.GetKeyDown ( KeyCode.Escape ) )
            {
                // GetComponentInParent also looks at this object itself, and only the first group
                // it finds is checked, not groups further up.
                CanvasGroup group = GetComponentInParent<CanvasGroup>();
                if (m_ButtonToClick.interactable)
                {
                    if ( group == null || group.interactable )
                    {
                        Action();
                    }
                }
            }
        }

        //_____________________________________________________
        public void Action ( )
        {
            // Invokes the click listeners directly, so the button plays no press transition.
            m_ButtonToClick.onClick.Invoke();
        }
    }
}
