/*
 * In Awake, disables the Canvas on this GameObject and moves whichever object list does not suit
 * the screen under a new inactive child named Trash, so those objects stop showing.
 */
using System.Collections.Generic;
using UnityEngine;


namespace DorreMex.Framework.GUITools
{
    public class iPhoneXActivator : MonoBehaviour
    {
        public List<Transform> m_NoniPhoneXObjects;
        public List<Transform> m_iPhoneXObjects;

        public static bool IsiPhoneX()
        {
            // Any screen more than twice as tall as it is wide counts as tall: 2436 by 1125 gives
            // about 2.17 and 1920 by 1080 about 1.78, while landscape gives a ratio below 1.
            return ( (float)Screen.height / (float)Screen.width ) > 2f;
        }

        public void Awake()
        {
            this.GetComponent<Canvas>().enabled = false;

            GameObject trash = new GameObject("Trash");
            trash.SetActive(false);

            var trashTransform = trash.transform;
            trashTransform.SetParent( transform );


            if ( IsiPhoneX() )
            {
                for ( int i = 0; i < m_NoniPhoneXObjects.Count; i++ )
                {
                    m_NoniPhoneXObjects[ i ].SetParent( trashTransform );
                }
            }
            else
            {
                for ( int i = 0; i < m_iPhoneXObjects.Count; i++ )
                {
                    m_iPhoneXObjects[ i ].SetParent( trashTransform );
                }
            }
        }
    }
}
