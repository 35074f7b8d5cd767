/*
 * Slides a UI element along one axis between an off-screen position and its stored resting
 * position. Each of the eight From and To types registers a direction and a reverse flag. From
 * types move in from off-screen, and To types play the same path backward, leaving toward the side
 * they would enter from. CoreStart computes both end points. CoreUpdate then moves the target, and
 * optionally the background, by the difference to the interpolated point.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	public class UIOutOfScreenTranslationAnimation : UIAnimation
	{
		private Vector2 m_Direction;
		private Vector2 m_InitialPosition;
		private Vector2 m_TargetPosition;

		private bool m_Reverse;

		public UIOutOfScreenTranslationAnimation( UIAnimationController controller, UIAnimationDescription animationDescription, Vector2 direction, bool reverse )
			:
			base( controller, animationDescription )
		{
			m_Direction = direction;
			m_Reverse = reverse;
		}

		public static void RegisterTransitionTypes()
		{
			RegisterTransitionType( AnimationType.FromRight, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( -1, 0 ), false } ) );
			RegisterTransitionType( AnimationType.FromLeft, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 1, 0 ), false } ) );
			RegisterTransitionType( AnimationType.FromTop, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 0, -1 ), false } ) );
			RegisterTransitionType( AnimationType.FromBottom, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 0, 1 ), false } ) );

			RegisterTransitionType( AnimationType.ToRight, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( -1, 0 ), true } ) );
			RegisterTransitionType( AnimationType.ToLeft, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 1, 0 ), true } ) );
			RegisterTransitionType( AnimationType.ToTop, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 0, -1 ), true } ) );
			RegisterTransitionType( AnimationType.ToBottom, new TransitionCallStruct( typeof( UIOutOfScreenTranslationAnimation ), new object[] { new Vector2( 0, 1 ), true } ) );
		}

		protected override void CoreStart( float progress )
		{
			RectTransform t = TargetTransform;
			Canvas canvas = t.GetComponentInParent< Canvas >();
			RectTransform canvasTransform = canvas.transform as RectTransform;
			float w = canvasTransform.rect.size.x;
			float h = canvasTransform.rect.size.y;
			// The storer must already exist. AddPositionStorers adds it for these types when the
			// data has linked events.
			UIPositionStorer positionStorer = TargetTransform.gameObject.GetComponent< UIPositionStorer >();
			m_TargetPosition = positionStorer.StoredPosition;
			m_InitialPosition = t.position;

			if( Mathf.Abs( m_Direction.x ) > .0f )
			{
				// For FromRight on a canvas 1920 wide, with an element 400 wide and pivot.x 0.5,
				// pixelOffset = 960 + 200 = 1160, just past the right edge. With orthographic size
				// 5 and aspect 16/9 the camera spans about 17.78 world units, so worldOffset ≈
				// 17.78 × 1160 / 1920 ≈ 10.74.
				float pixelOffset = -m_Direction.x * ( w * .5f + t.rect.size.x * ( m_Direction.x < .0f ? t.pivot.x : 1.0f - t.pivot.x ) );
				float worldOffset = canvas.worldCamera.orthographicSize * canvas.worldCamera.aspect * 2 * pixelOffset / w;
				// Assigned as an absolute world x, not added to the camera position; the other
				// axis keeps the target's current value.
				m_InitialPosition.x = worldOffset;
			}

			if( Mathf.Abs( m_Direction.y ) > 0f )
			{
				float pixelOffset = -m_Direction.y * ( h * .5f + t.rect.size.y * ( m_Direction.y < .0f ? t.pivot.y : 1.0f - t.pivot.y ) );
				// Orthographic size times two is the camera's world height, so the y axis has no
				// aspect factor.
				float worldOffset = canvas.worldCamera.orthographicSize * 2 * pixelOffset / h;
				m_InitialPosition.y = worldOffset;
			}

			CoreUpdate( progress );

			// Only From types activate the target here. StartAnimation activates it anyway once
			// the clock reaches zero.
			if( !m_Reverse )
			{
				TargetTransform.gameObject.SetActive( true );
			}
		}

		protected override void CoreUpdate( float progress )
		{
			// Checked on the raw curve value before reversal, so at progress 0 the background
			// stays where it is.
			bool moveBackground = m_AnimationDescription.m_BackgroundTransformFollows && progress > 0.0f;

			if( m_Reverse )
			{
				progress = 1 - progress;
			}

			// Only the difference is added, so x and y reach the interpolated point while z keeps
			// its value. The background gets the same difference and keeps its offset to the
			// target.
			Vector3 p = m_InitialPosition + ( m_TargetPosition - m_InitialPosition ) * progress - ( Vector2 )TargetTransform.position;
			TargetTransform.position += p;
			if( moveBackground )
			{
				BackgroundTransform.position += p;
			}
		}

		protected override void CoreEnd( float progress )
		{
			CoreUpdate( progress );
		}
	}
}
