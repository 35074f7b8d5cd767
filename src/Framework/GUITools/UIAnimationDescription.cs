/*
 * Serializable settings for one animation step: timing, curve, type, the transforms it moves,
 * extra constructor arguments, and Unity events run at its start and end. A step can instead refer
 * to another UIAnimationData by name. The controller resolves that name in its Awake and expands
 * the reference when the step is played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DorreMex.Framework.GUITools
{
	[Serializable]
	public class UIAnimationDescription
	{
		/// <summary>
		/// When true the step is triggered as the previous step starts, and otherwise when it ends.
		/// </summary>
		public bool m_StartWithPrevious;
		public float m_Delay;
		public float m_Duration = 0.5f;
		public bool m_IsOtherAnimation;
		public string m_OtherAnimationName;
		[NonSerialized]
		private UIAnimationData m_OtherAnimation;
		public AnimationCurve m_AnimationCurve = AnimationCurve.Linear( 0, 0, 1, 1 );
		public UIAnimation.AnimationType m_AnimationType;
		public RectTransform m_TargetTransform;
		public RectTransform m_BackgroundTransform;
		public bool m_DisableTargetTransform;
		public bool m_DisableBackgroundTransform;
		public List< UnityEngine.Object > m_AdditionalObjectArguments = new List< UnityEngine.Object >();
		public List< int > m_AdditionalIntArguments = new List< int >();
		public bool m_BackgroundTransformFollows;
		public UnityEvent m_StartAnimationAction;
		public UnityEvent m_EndAnimationAction;

		public void UpdateOtherAnimationReferences( UIAnimationController controller )
		{
			if( m_IsOtherAnimation )
			{
				m_OtherAnimation = controller.FindAnimationByName( m_OtherAnimationName );
				if( m_OtherAnimation == null )
				{
					// An unknown name throws, which stops the controller's Awake registration at
					// this step.
					throw new Exception( "Unknown animation reference with name " + m_OtherAnimationName );
				}
			}
		}

		public UIAnimationData GetOtherAnimation()
		{
			return m_OtherAnimation;
		}

		/// <summary>
		/// The argument lists are copied into new lists that hold the same objects. The curve is
		/// not copied, so the clone gets the default linear curve. The resolved reference is not
		/// set. The two UnityEvents are the same objects as the original's.
		/// </summary>
		public UIAnimationDescription Clone()
		{
			List< UnityEngine.Object > objects = new List< UnityEngine.Object >();
			if( m_AdditionalObjectArguments != null )
			{
				foreach( var p in m_AdditionalObjectArguments )
				{
					objects.Add( p );
				}
			}
			List< int > ints = new List< int >();
			if( m_AdditionalIntArguments != null )
			{
				foreach( var p in m_AdditionalIntArguments )
				{
					ints.Add( p );
				}
			}
			UIAnimationDescription animationDescription = new UIAnimationDescription()
				{
					m_StartWithPrevious = m_StartWithPrevious,
					m_Delay = m_Delay,
					m_IsOtherAnimation = m_IsOtherAnimation,
					m_OtherAnimationName = m_OtherAnimationName,
					m_Duration = m_Duration,
					m_AnimationType = m_AnimationType,
					m_TargetTransform = m_TargetTransform,
					m_BackgroundTransform = m_BackgroundTransform,
					m_DisableTargetTransform = m_DisableTargetTransform,
					m_DisableBackgroundTransform = m_DisableBackgroundTransform,
					m_BackgroundTransformFollows = m_BackgroundTransformFollows,
					m_StartAnimationAction = m_StartAnimationAction,
					m_EndAnimationAction = m_EndAnimationAction,
					m_AdditionalObjectArguments = objects,
					m_AdditionalIntArguments = ints
				};
			return animationDescription;
		}
	}
}
