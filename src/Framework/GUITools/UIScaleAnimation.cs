/*
 * Scales a UI element between zero and unit size on every axis. ScaleUp grows it, and ScaleDown
 * shrinks it through reversed progress.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	public class UIScaleAnimation : UIAnimation
	{
		private bool m_Reverse;
		private Vector3 m_ScaleSign;

		public UIScaleAnimation( UIAnimationController controller, UIAnimationDescription transitionDescription, bool reverse )
			: base( controller, transitionDescription )
		{
			m_Reverse = reverse;
		}

		public static void RegisterTransitionTypes()
		{
			RegisterTransitionType( AnimationType.ScaleUp, new TransitionCallStruct( typeof( UIScaleAnimation ), new object[] { false } ) );
			RegisterTransitionType( AnimationType.ScaleDown, new TransitionCallStruct( typeof( UIScaleAnimation ), new object[] { true } ) );
		}

		protected override void CoreStart( float progress )
		{
			Vector3 s = TargetTransform.localScale;
			// Keeps any mirroring: a starting scale of (-2, 1, 1) gives signs (-1, 1, 1), so
			// progress 0.5 sets (-0.5, 0.5, 0.5). The previous magnitude is not kept.
			m_ScaleSign = new Vector3( Mathf.Sign( s.x ), Mathf.Sign( s.y ), Mathf.Sign( s.z ) );
			CoreUpdate( progress );
		}

		protected override void CoreUpdate( float progress )
		{
			if( m_Reverse )
			{
				progress = 1 - progress;
			}

			RectTransform t = TargetTransform;
			t.localScale = m_ScaleSign * progress;
		}

		protected override void CoreEnd( float progress )
		{
			CoreUpdate( progress );
		}
	}
}
