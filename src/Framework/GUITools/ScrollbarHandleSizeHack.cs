/*
 * Keeps a Scrollbar handle at a fixed size by writing m_ForcedSize back on wake, on enable and
 * after every value change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class ScrollbarHandleSizeHack : MonoBehaviour
    {
        public float m_ForcedSize;
        private Scrollbar m_Scrollbar;

        public void Awake()
        {
            m_Scrollbar = GetComponent<Scrollbar>();
            m_Scrollbar.onValueChanged.AddListener(OnValueChanged);
            OnValueChanged(0f);
        }

        public void OnEnable()
        {
            OnValueChanged(0f);
        }

        /// <summary>
        /// The new value is ignored; only the handle size is put back.
        /// </summary>
        void OnValueChanged(float f)
        {
            m_Scrollbar.size = m_ForcedSize;
        }
    }
}
