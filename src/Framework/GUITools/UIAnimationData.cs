/*
 * Holds a named animation sequence for the inspector: its ordered step descriptions and the event
 * names that start it. When the controller triggers one of those events, the whole step list is
 * passed to the singleton controller as one batch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
	[Serializable]
	public class UIAnimationData
	{
		public string m_AnimationName;
		public string m_AnimationFolder;
		public List< string > m_LinkedEvents = new List< string >();
		public List< UIAnimationDescription > m_AnimationDescriptions = new List< UIAnimationDescription >();

		public void OnListenedEventReceived()
		{
			UIAnimationController.Instance.StartAnimation( m_AnimationDescriptions );
		}

		/// <summary>
		/// Only translation types other than MoveFrom get a UIPositionStorer here, on the target
		/// and on any background. The out-of-screen move needs the storer to exist and uses its
		/// position as the resting place.
		/// </summary>
		public void AddPositionStorers()
		{
			for( int i = 0; i < m_AnimationDescriptions.Count; ++i )
			{
				if( !m_AnimationDescriptions[ i ].m_IsOtherAnimation )
				{
					switch( m_AnimationDescriptions[ i ].m_AnimationType )
					{
						case UIAnimation.AnimationType.FromRight:
						case UIAnimation.AnimationType.FromLeft:
						case UIAnimation.AnimationType.FromTop:
						case UIAnimation.AnimationType.FromBottom:
						case UIAnimation.AnimationType.ToRight:
						case UIAnimation.AnimationType.ToLeft:
						case UIAnimation.AnimationType.ToTop:
						case UIAnimation.AnimationType.ToBottom:
						case UIAnimation.AnimationType.MoveTo:
							AddPositionStorer( m_AnimationDescriptions[ i ].m_TargetTransform.gameObject );
							if( m_AnimationDescriptions[ i ].m_BackgroundTransform != null )
							{
								AddPositionStorer( m_AnimationDescriptions[ i ].m_BackgroundTransform.gameObject );
							}
							break;
					}
				}
			}
		}

		private void AddPositionStorer( GameObject o )
		{
			// An existing storer is kept, so the position first recorded during the controller's
			// Awake stays the resting position.
			if( o.GetComponent< UIPositionStorer >() == null )
			{
				UIPositionStorer positionStorer = o.AddComponent< UIPositionStorer >();
				positionStorer.StoredPosition = o.transform.position;
			}
		}
	}
}
