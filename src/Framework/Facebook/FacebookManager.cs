/*
 * A component with no members, so adding it to an object has no effect.
 */
using UnityEngine;

namespace DorreMex.Framework.Facebook
{
    public class FacebookManager : MonoBehaviour
    {
    }
}
