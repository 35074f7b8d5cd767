/*
 * Moves a UI element between its stored resting position and the position of a second
 * RectTransform given as an object argument. MoveTo goes toward that transform, and MoveFrom comes
 * from it back to the resting place.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	public class UITranslateToAnimation : UIAnimation
	{
		/// <summary>
		/// The destination, passed as the last constructor argument. It is separate from the base
		/// TargetTransform, which is the element that moves.
		/// </summary>
		private RectTransform m_TargetTransform;
		private Vector2 m_InitialPosition;
		private Vector2 m_TargetPosition;
		private bool m_Reverse;

		public UITranslateToAnimation( UIAnimationController controller, UIAnimationDescription animationDescription, bool reverse, RectTransform transform )
			:
			base( controller, animationDescription )
		{
			m_TargetTransform = transform;
			m_Reverse = reverse;
		}

		public static void RegisterTransitionTypes()
		{
			RegisterTransitionType( AnimationType.MoveTo, new TransitionCallStruct( typeof( UITranslateToAnimation ), new object[] { false } ) );
			RegisterTransitionType( AnimationType.MoveFrom, new TransitionCallStruct( typeof( UITranslateToAnimation ), new object[] { true } ) );
		}

		protected override void CoreStart( float progress )
		{
			RectTransform t = TargetTransform;
			UIPositionStorer positionStorer = TargetTransform.gameObject.GetComponent< UIPositionStorer >();
			// Creates the storer on first use and records the current position as the resting
			// place.
			if( positionStorer == null )
			{
				positionStorer = TargetTransform.gameObject.AddComponent< UIPositionStorer >();
				positionStorer.StoredPosition = t.position;
			}

			// Both end points are read on every CoreStart call. With a delay they are read once
			// while waiting and again at the real start.
			m_TargetPosition = m_TargetTransform.position;
			m_InitialPosition = positionStorer.StoredPosition;
			TargetTransform.gameObject.SetActive( true );
			CoreUpdate( progress );
		}

		protected override void CoreUpdate( float progress )
		{
			if( m_Reverse )
			{
				progress = 1 - progress;
			}

			Vector3 p = m_InitialPosition + ( m_TargetPosition - m_InitialPosition ) * progress - ( Vector2 )TargetTransform.position;
			TargetTransform.position += p;
		}

		protected override void CoreEnd( float progress )
		{
			CoreUpdate( progress );
		}
	}
}
