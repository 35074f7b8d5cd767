/*
 * Pools floating texts built from a template and shows strings through them. Awake fills a queue
 * of free texts, and Pop takes one and marks it busy. Each text's end callback returns it to the
 * pool and pops the next waiting string. With stacking off, only one text shows at a time and
 * later strings wait in order of arrival.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class ScreenSpaceFloatingTextSpawner : MonoBehaviour
    {
        //_____________________________________________________
        [SerializeField]
        private GameObject                      m_Template;

        [SerializeField]
        private int                             m_PoolCount;
        
        [SerializeField]
        private bool                            m_AllowStack;

        private Queue<ScreenSpaceFloatingText>  m_Texts;
        private HashSet<ScreenSpaceFloatingText>m_BusyTexts;
        private Queue<string>                   m_TextWaitingRoom;

        //_____________________________________________________
        void Awake()
        {
            m_Texts = new Queue<ScreenSpaceFloatingText>();
            
            //We use the template as the first.
            m_Texts.Enqueue(m_Template.GetComponent<ScreenSpaceFloatingText>());

            // Starts at 1 because the template already fills the first slot.
            for (int i = 1; i < m_PoolCount; i++)
            {
                GameObject textGO = Instantiate(m_Template, transform);
                m_Texts.Enqueue(textGO.GetComponent<ScreenSpaceFloatingText>());
            }

            m_TextWaitingRoom   = new Queue<string>();
            m_BusyTexts         = new HashSet<ScreenSpaceFloatingText>();
        }

        //_____________________________________________________
        public void Pop(string text)
        {
            // With stacking off, any busy text makes the new string wait.
            if ( !m_AllowStack && m_BusyTexts.Count != 0 )
            {
                m_TextWaitingRoom.Enqueue(text);
            }
            else
            {
                ScreenSpaceFloatingText t = m_Texts.Dequeue();
                m_BusyTexts.Add(t);
                // The spawner's transform is passed as the parent, so every text starts at the
                // spawner's height.
                t.Pop(transform, text, FreeText);
            }
        }

        //_____________________________________________________
        private void FreeText(ScreenSpaceFloatingText t)
        {
            m_BusyTexts.Remove(t);
            m_Texts.Enqueue(t);
            
            if ( m_TextWaitingRoom.Count > 0 )
            {
                // FreeText runs inside the finished text's Update, and the queued string goes out
                // at once, possibly on that same text.
                Pop(m_TextWaitingRoom.Dequeue());
            }
        }
    }
}
