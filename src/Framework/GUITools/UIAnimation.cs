/*
 * Base class for UI animations driven by a per-frame clock that the controller advances. A shared
 * static registry maps each AnimationType to a concrete subclass and the extra constructor
 * arguments for it. An instance is created untriggered. TriggerAnimation sets its clock to minus
 * the delay, the step starts when the clock reaches zero, and it ends once the clock reaches the
 * duration. Subclasses supply only CoreStart, CoreUpdate and CoreEnd, each of which receives the
 * curve value for the current time. The start and end action lists are how the controller chains
 * steps together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	public abstract class UIAnimation
	{
		public enum AnimationType : int
		{
			FromRight,
			FromLeft,
			FromTop,
			FromBottom,
			ToRight,
			ToLeft,
			ToTop,
			ToBottom,
			MoveTo,
			ScaleUp,
			ScaleDown,
			Show,
			Hide,
			Fill,
			MoveFrom
		}

		/// <summary>
		/// Pairs a UIAnimation subclass with the constructor arguments that go after the controller
		/// and description, such as a direction and a reverse flag.
		/// </summary>
		public struct TransitionCallStruct
		{
			public TransitionCallStruct( Type baseClass, params object[] additionalArgs )
			{
				BaseClass = baseClass;
				AdditionalArgs = additionalArgs;
			}

			public Type BaseClass;
			public object[] AdditionalArgs;
		};
		/// <summary>
		/// This registry is static and shared. A type registered again, by the next controller's
		/// Awake after a scene reload, replaces its entry.
		/// </summary>
		private static Dictionary< AnimationType, TransitionCallStruct > s_TransitionLibrary = new Dictionary< AnimationType, TransitionCallStruct >();

		private UIAnimationController m_MainController;
		private List< Action > m_StartAction;
		private List< Action > m_EndAction;
		private bool m_Triggered;
		private bool m_Started;
		protected UIAnimationDescription m_AnimationDescription;
		private float m_Clock;

		protected abstract void CoreStart( float progress );
		protected abstract void CoreUpdate( float progress );
		protected abstract void CoreEnd( float progress );

		public UIAnimation( UIAnimationController controller, UIAnimationDescription transitionDescription )
		{
			m_MainController = controller;
			m_AnimationDescription = transitionDescription;
			m_StartAction = new List< Action >();
			m_EndAction = new List< Action >();
		}

		public static void RegisterTransitionType( AnimationType enumType, TransitionCallStruct transitionDescription )
		{
			s_TransitionLibrary[ enumType ] = transitionDescription;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a type that no class has registered.
		/// </summary>
		public static TransitionCallStruct GetTransitionClass( AnimationType enumType )
		{
			return s_TransitionLibrary[ enumType ];
		}
		
		protected RectTransform TargetTransform
		{
			get { return m_AnimationDescription.m_TargetTransform; }
		}

		protected RectTransform BackgroundTransform
		{
			get { return m_AnimationDescription.m_BackgroundTransform; }
		}

		public void AddStartAction( Action action )
		{
			m_StartAction.Add( action );
		}

		public void AddEndAction( Action action )
		{
			m_EndAction.Add( action );
		}

		public void TriggerAnimation()
		{
			// A delay of 0.3 gives a clock of -0.3, and UpdateAnimation adds the frame time until
			// the clock reaches zero.
			m_Clock = -m_AnimationDescription.m_Delay;
			m_Triggered = true;
			// With no delay the step starts now. With a delay and a positive duration only
			// CoreStart runs, so the target takes its first pose while waiting, and StartAnimation
			// runs CoreStart again later.
			if( m_Clock == 0 )
			{
				StartAnimation( true );
			}
			else if( m_AnimationDescription.m_Duration > 0.0f )
			{
				CoreStart( m_AnimationDescription.m_AnimationCurve.Evaluate( 0 ) );
			}
		}

		/// <summary>
		/// Activates the target and any background, then runs the description's start event, the
		/// pose for progress zero, and the start actions, which trigger the steps chained to start
		/// with this one.
		/// </summary>
		private void StartAnimation( bool applyCoreStart )
		{
			m_Started = true;
			TargetTransform.gameObject.SetActive( true );
			if( m_AnimationDescription.m_BackgroundTransform != null )
			{
				m_AnimationDescription.m_BackgroundTransform.gameObject.SetActive( true );
			}
			m_AnimationDescription.m_StartAnimationAction.Invoke();
			if( applyCoreStart )
			{
				CoreStart( m_AnimationDescription.m_AnimationCurve.Evaluate( 0 ) );
			}

			if( m_StartAction.Count > 0 )
			{
				for( int i = 0; i < m_StartAction.Count; ++i )
				{
					m_StartAction[ i ]();
				}
			}
		}

		public void UpdateAnimation()
		{
			if( m_Triggered )
			{
				if( m_Clock >= 0 )
				{
					if( !m_Started )
					{
						StartAnimation( true );
					}

					// A zero duration ends the step on its first started frame and avoids the
					// division below.
					if( m_AnimationDescription.m_Duration == 0 )
					{
						EndAnimation();
						return;
					}
					// On the last frame the clock can exceed the duration, so the normalized time
					// can be above 1 before EndAnimation applies the curve at exactly 1.
					float normalizedTime = m_Clock / m_AnimationDescription.m_Duration;
					CoreUpdate( m_AnimationDescription.m_AnimationCurve.Evaluate( normalizedTime ) );
				}

				if( m_Clock >= m_AnimationDescription.m_Duration )
				{
					EndAnimation();
				}

				m_Clock += Time.deltaTime;
			}
		}

		private void EndAnimation()
		{
			// Removal from the controller comes first. Chained steps that have not been triggered
			// are still in its list, so the list only empties when the whole chain is done.
			m_MainController.AnimationEnded( this );
			CoreEnd( m_AnimationDescription.m_AnimationCurve.Evaluate( 1 ) );
			m_AnimationDescription.m_EndAnimationAction.Invoke();

			if( m_AnimationDescription.m_DisableTargetTransform )
			{
				TargetTransform.gameObject.SetActive( false );
			}
			if( m_AnimationDescription.m_BackgroundTransform != null )
			{
				if( m_AnimationDescription.m_DisableBackgroundTransform )
				{
					BackgroundTransform.gameObject.SetActive( false );
				}
			}

			// End actions run last and trigger the steps that follow this one.
			if( m_EndAction.Count > 0 )
			{
				for( int i = 0; i < m_EndAction.Count; ++i )
				{
					m_EndAction[ i ]();
				}
			}
		}
	}
}
