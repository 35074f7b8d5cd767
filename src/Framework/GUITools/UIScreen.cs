/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	public class UIScreen : MonoBehaviour
	{
	}
}
