/*
 * Component holding inspector settings for NAT punch and port; its Awake does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FlyingWormConsole3
{
    public class ConsoleProRemoteServer :MonoBehaviour
    {
        public bool useNATPunch;

        public int port = 51000;

        public void Awake()
        {
         
        }
    }
}
