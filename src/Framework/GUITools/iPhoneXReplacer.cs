/*
 * On screens that iPhoneXActivator.IsiPhoneX reports as tall, applies one configured placement
 * change to this object in Awake. In either case it then destroys the component, so the change
 * runs once.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DorreMex.Framework.GUITools
{
    public class iPhoneXReplacer : MonoBehaviour
    {
        public enum PlacingAction
        {
            /// <summary>
            /// Change local position
            /// </summary>
            Translate,
            MoveTo,
            TextAlignment,
            Resize,
            Rescale
        }

        public PlacingAction m_PlacingAction;

        public Vector3  m_Vector3Parameter;
        public Vector2  m_Vector2Parameter;
        public TextAnchor m_TextAlignmentParameter;

        private void Awake()
        {
            if ( iPhoneXActivator.IsiPhoneX() )
            {
                switch ( m_PlacingAction )
                {
                    case PlacingAction.Translate:
                        // Translate moves along this transform's local axes by default, so
                        // rotation affects the offset. Any UIPositionStorer gets the same offset
                        // added so its stored position stays in step.
                        transform.Translate( m_Vector3Parameter );
                        UIPositionStorer positionStorer = GetComponent<UIPositionStorer>();
                        if( positionStorer != null )
                        {
                            positionStorer.StoredPosition += m_Vector3Parameter;
                        }
                        break;
                    case PlacingAction.MoveTo:
                        // MoveTo sets the local position directly; Rescale also uses
                        // m_Vector3Parameter, while Resize writes m_Vector2Parameter to sizeDelta.
                        transform.localPosition = m_Vector3Parameter;
                        break;
                    case PlacingAction.TextAlignment:
                        // This case needs a Text component on the same object.
                        GetComponent<Text>().alignment = m_TextAlignmentParameter;
                        break;
                    case PlacingAction.Resize:
                        ( (RectTransform)transform ).sizeDelta = m_Vector2Parameter;
                        break;
                    case PlacingAction.Rescale:
                        transform.localScale = m_Vector3Parameter;
                        break;
                }
            }

            // Only this component is destroyed, so the object and its new placement remain.
            Destroy(this);
        }
    }
}
