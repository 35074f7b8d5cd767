/*
 * A Button that fires its configured event string, including any ';'-separated parts, through the
 * controller singleton when clicked.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
	public class UIAnimationTriggerButton : Button
	{
		public string m_EventToFire;

		protected override void Awake()
		{
			base.Awake();
			onClick.AddListener( FireEvent );
		}

		public void FireEvent()
		{
			UIAnimationController.Instance.FireEvent( m_EventToFire );
		}
	}
}
