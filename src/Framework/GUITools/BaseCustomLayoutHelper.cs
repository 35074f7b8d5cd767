/*
 * Empty marker component; CustomLayoutSystem descends only into children that carry it.
 */
using UnityEngine;


namespace DorreMex.Framework.GUITools
{
    public class BaseCustomLayoutHelper : MonoBehaviour
    {
    }
}
