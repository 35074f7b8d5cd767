/*
 * Runs all UI animations from one singleton component. It builds UIAnimation instances from
 * descriptions, updates them each frame, and turns off input on its CanvasGroup while any of them
 * are listed. Named events map to UIAnimationData entries registered in Awake. An event string
 * with ';' parts triggers its first part now and queues the rest, and the queue drains only when
 * the animation list is empty. StartAnimation expands references to other animations, creates one
 * instance per step from the shared type registry, and chains the instances with start and end
 * actions. A name list with the current screen first turns back navigation into Hide and Show
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.GUITools
{
	[RequireComponent( typeof( CanvasGroup ) )]
	public class UIAnimationController : SingletonMonoBehaviour< UIAnimationController >
	{
		public List< UIAnimationData > m_AnimationsData;
		private CanvasGroup m_CanvasGroup;
		private List< UIAnimation > m_CurrentAnimations = new List< UIAnimation >();
		private Dictionary< string, List< UIAnimationData > > m_RegisteredEvents = new Dictionary< string, List< UIAnimationData > >();
		private Queue< string > m_EventQueue = new Queue< string >();
		private List< string > m_ScreenStack = new List< string >();
		private CanvasGroup m_ExclusiveObjectGroup;
		private string m_ExclusiveEvent;

		private void Awake()
		{
			m_CanvasGroup = GetComponent< CanvasGroup >();
			// Types must be registered before any StartAnimation call, because each step is looked
			// up in the shared registry.
			UIOutOfScreenTranslationAnimation.RegisterTransitionTypes();
			UIScaleAnimation.RegisterTransitionTypes();
			UIHideShowAnimation.RegisterTransitionTypes();
			UITranslateToAnimation.RegisterTransitionTypes();
			UIFillAnimation.RegisterTransitionTypes();
			RegisterAnimations();
		}

		/// <summary>
		/// References are resolved in list order, and an unknown name throws. AddPositionStorers
		/// runs once per linked event, but repeat calls add nothing. Data with no linked events
		/// gets no stored positions.
		/// </summary>
		private void RegisterAnimations()
		{
			for( int i = 0; i < m_AnimationsData.Count; ++i )
			{
				for( int j = 0; j < m_AnimationsData[ i ].m_AnimationDescriptions.Count; ++j )
				{
					m_AnimationsData[ i ].m_AnimationDescriptions[ j ].UpdateOtherAnimationReferences( this );
				}
				for( int j = 0; j < m_AnimationsData[ i ].m_LinkedEvents.Count; ++j )
				{
					RegisterAnimationToEvent( m_AnimationsData[ i ], m_AnimationsData[ i ].m_LinkedEvents[ j ] );
					m_AnimationsData[ i ].AddPositionStorers();
				}
			}
		}

		private void Update()
		{
			// Iterates backward because an ending animation removes itself from this list during
			// its own update.
			for( int i = m_CurrentAnimations.Count - 1; i >= 0; --i )
			{
				m_CurrentAnimations[ i ].UpdateAnimation();
			}
		}

		/// <summary>
		/// Index 0 is the current screen. Pushing a name already in the list moves it to the front
		/// instead of adding a duplicate.
		/// </summary>
		public void PushBackScreen( string eventName )
		{
			if( m_ScreenStack.Contains( eventName ) )
			{
				m_ScreenStack.Remove( eventName );
			}
			m_ScreenStack.Insert( 0, eventName );
		}

		public void ChangeBackScreen( string eventName )
		{
			// Throws on an empty stack.
			m_ScreenStack[ 0 ] = eventName;
		}

		/// <summary>
		/// Needs at least two entries. With [Options, Main] it fires HideOptions;ShowMain and
		/// leaves [Main].
		/// </summary>
		public void PopBackEvent()
		{
			string begin = m_ScreenStack[ 0 ];
			m_ScreenStack.RemoveAt( 0 );
			string end = m_ScreenStack[ 0 ];

			FireEvent( "Hide" + begin + ";" + "Show" + end );
		}

		/// <summary>
		/// Fires the same event shape as PopBackEvent, but toward any screen and without changing
		/// the stack.
		/// </summary>
		public void PeekBackEvent( string eventName )
		{
			string begin = m_ScreenStack[ 0 ];
			FireEvent( "Hide" + begin + ";" + "Show" + eventName );
		}

		public UIAnimationData FindAnimationByName( string name )
		{
			for( int i = 0; i < m_AnimationsData.Count; ++i )
			{
				if( m_AnimationsData[ i ].m_AnimationName == name )
				{
					return m_AnimationsData[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// Turns off interaction for this controller's group, then gives o its own CanvasGroup that
		/// ignores parent groups, so only o stays clickable. o must carry a Button, whose click
		/// releases it and fires the event set by SetExclusiveEvent.
		/// </summary>
		public void SetObjectAsExclusive( GameObject o )
		{
			if( m_ExclusiveObjectGroup == null )
			{
				m_CanvasGroup.interactable = false;
				m_ExclusiveObjectGroup = o.AddComponent< CanvasGroup >();
				m_ExclusiveObjectGroup.ignoreParentGroups = true;
				m_ExclusiveObjectGroup.interactable = true;

				o.GetComponent< UnityEngine.UI.Button >().onClick.AddListener( FireExclusiveEvent );
			}
			else
			{
				Debug.LogWarning( "An object is already exclusive!" );
			}
		}

		public void ReleaseExclusiveObject()
		{
			if( m_ExclusiveObjectGroup != null )
			{
				// Destroy takes effect at the end of the frame, so the field is cleared here for an
				// animation ending before then. Input stays blocked while animations run.
				m_ExclusiveObjectGroup.GetComponent< UnityEngine.UI.Button >().onClick.RemoveListener( FireExclusiveEvent );
				m_CanvasGroup.interactable = m_CurrentAnimations.Count == 0;
				Destroy( m_ExclusiveObjectGroup );
				m_ExclusiveObjectGroup = null;
			}
			else
			{
				Debug.LogWarning( "No exclusive object!" );
			}
		}

		public void SetExclusiveEvent( string eventName )
		{
			m_ExclusiveEvent = eventName;
		}

		/// <summary>
		/// Releasing first restores input before the stored event runs. The event fires once and is
		/// then cleared.
		/// </summary>
		private void FireExclusiveEvent()
		{
			ReleaseExclusiveObject();
			if( m_ExclusiveEvent != null )
			{
				FireEvent( m_ExclusiveEvent );
				m_ExclusiveEvent = null;
			}
		}

		/// <summary>
		/// Replaces each step that references another UIAnimationData with that data's own steps,
		/// recursively, at the same place. When two references are adjacent, previousAnimationRemap
		/// maps the first flattened step of the second to the first flattened step of the first,
		/// offset by firstRemapIndex for nested calls. Example: [refX, refY] with X = x1,x2 and Y =
		/// y1,y2 gives [x1, x2, y1, y2] and the remap {2: 0}. The reference's m_StartWithPrevious
		/// is written onto the referenced data's own first description, which is shared, not a
		/// copy.
		/// </summary>
		private List< UIAnimationDescription > PrepareAnimationList( List< UIAnimationDescription > animationDescriptions, ref Dictionary< int, int > previousAnimationRemap, int firstRemapIndex )
		{
			List< UIAnimationDescription > finalAnimationList = new List< UIAnimationDescription >();
			finalAnimationList.AddRange( animationDescriptions );

			int previousAnimation = -1;
			for( int i = 0; i < finalAnimationList.Count; ++i )
			{
				UIAnimationDescription animationDescription = finalAnimationList[ i ];
				if( animationDescription.m_IsOtherAnimation && animationDescription.GetOtherAnimation() != null )
				{
					finalAnimationList.RemoveAt( i );
					List< UIAnimationDescription > innerAnimationList = animationDescription.GetOtherAnimation().m_AnimationDescriptions;
					for( int j = 0; j < innerAnimationList.Count; ++j )
					{
						if( innerAnimationList[ j ].m_IsOtherAnimation )
						{
							// A nested reference replaces the whole inner list with its flattened
							// form, and the insert at j continues in that list.
							innerAnimationList = PrepareAnimationList( innerAnimationList, ref previousAnimationRemap, firstRemapIndex + i );
						}
						finalAnimationList.Insert( i + j, innerAnimationList[ j ] );
					}
					//instead the list [ 1, 3 ] we need to use [ 1, { 2, 3 } ]
					finalAnimationList[ i ].m_StartWithPrevious = animationDescription.m_StartWithPrevious;
					if( previousAnimation >= 0 )
					{
						previousAnimationRemap.Add( i + firstRemapIndex, previousAnimation + firstRemapIndex );
					}
					previousAnimation = i;
					// Skips past the inserted steps. If the referenced list is empty this adds -1,
					// so the element that moved into position i is checked next.
					i += innerAnimationList.Count - 1;
				}
				else
				{
					previousAnimation = -1;
				}
			}
			return finalAnimationList;
		}

		public void StartAnimation( UIAnimationDescription animationDescription )
		{
			List< UIAnimationDescription > animationDescriptions = new List< UIAnimationDescription >();
			animationDescriptions.Add( animationDescription );
			StartAnimation( animationDescriptions );
		}

		/// <summary>
		/// New steps are appended after any animations already running, so all indices below are
		/// offset by startIndex. An empty flattened list leaves nothing at startIndex and throws.
		/// </summary>
		public void StartAnimation( List< UIAnimationDescription > animationDescriptions )
		{
			int startIndex = m_CurrentAnimations.Count;
			Dictionary< int, int > previousAnimationRemap = new Dictionary< int, int >();

			List< UIAnimationDescription > finalAnimationList = PrepareAnimationList( animationDescriptions, ref previousAnimationRemap, 0 );

			for( int i = 0; i < finalAnimationList.Count; ++i )
			{
				UIAnimationDescription animationDescription = finalAnimationList[ i ];
				UIAnimation.TransitionCallStruct tcs = UIAnimation.GetTransitionClass( animationDescription.m_AnimationType );
				int objectArgumentCount = animationDescription.m_AdditionalObjectArguments != null ? animationDescription.m_AdditionalObjectArguments.Count : 0;
				int intArgumentCount = animationDescription.m_AdditionalIntArguments != null ? animationDescription.m_AdditionalIntArguments.Count : 0;
				// Arguments are the controller, the description, the registry's extra arguments,
				// then the description's object and int arguments. FromRight gives [this,
				// description, (-1, 0), false]. MoveTo with one object argument gives [this,
				// description, false, thatTransform]. CreateInstance picks the constructor that
				// matches these runtime types and throws if none matches.
				object[] args = new object[ tcs.AdditionalArgs.Length + objectArgumentCount + intArgumentCount + 2 ];
				args[ 0 ] = this;
				args[ 1 ] = animationDescription;
				int argumentToFill = 2;
				for( int j = 0; j < tcs.AdditionalArgs.Length; ++j )
				{
					args[ argumentToFill ] = tcs.AdditionalArgs[ j ];
					argumentToFill++;
				}
				if( animationDescription.m_AdditionalObjectArguments != null )
				{
					for( int j = 0; j < animationDescription.m_AdditionalObjectArguments.Count; ++j )
					{
						args[ argumentToFill ] = animationDescription.m_AdditionalObjectArguments[ j ];
						argumentToFill++;
					}
				}
				if( animationDescription.m_AdditionalIntArguments != null )
				{
					for( int j = 0; j < animationDescription.m_AdditionalIntArguments.Count; ++j )
					{
						args[ argumentToFill ] = animationDescription.m_AdditionalIntArguments[ j ];
						argumentToFill++;
					}
				}
				//This is waaaaay too magical
				UIAnimation animation = ( UIAnimation )System.Activator.CreateInstance( tcs.BaseClass, args );
				m_CurrentAnimations.Add( animation );
			}

			// Each step after the first is triggered when the previous step starts if it has
			// m_StartWithPrevious, and when the previous step ends otherwise. A remap entry makes
			// a group start with the first step of the group before it, not its last, so in the
			// [x1, x2, y1, y2] example y1 starts with x1.
			UIAnimation first = m_CurrentAnimations[ startIndex ];
			UIAnimation currentAnimation = first;
			for( int i = 1; i < finalAnimationList.Count; ++i )
			{
				UIAnimation nextAnimation = m_CurrentAnimations[ i + startIndex ];
				if( finalAnimationList[ i ].m_StartWithPrevious )
				{
					if( previousAnimationRemap.ContainsKey( i ) )
					{
						m_CurrentAnimations[ startIndex + previousAnimationRemap[ i ] ].AddStartAction( nextAnimation.TriggerAnimation );
					}
					else
					{
						currentAnimation.AddStartAction( nextAnimation.TriggerAnimation );
					}
					currentAnimation = nextAnimation;
				}
				else
				{
					currentAnimation.AddEndAction( nextAnimation.TriggerAnimation );
					currentAnimation = nextAnimation;
				}
			}

			// The first step is triggered only after all chaining is in place, because a step with
			// no delay starts at once and runs its start actions.
			m_CanvasGroup.interactable = false;

			first.TriggerAnimation();
		}

		/// <summary>
		/// Steps in a chain that have not been triggered remain in the list, so the count reaches
		/// zero only when every started sequence is done.
		/// </summary>
		public void AnimationEnded( UIAnimation animation )
		{
			m_CurrentAnimations.Remove( animation );
			if( m_CurrentAnimations.Count == 0 )
			{
				OnAnimationQueueEmpty();
			}
		}

		private void OnAnimationQueueEmpty()
		{
			//Reenable when re-back from exclusive!
			m_CanvasGroup.interactable = m_ExclusiveObjectGroup == null;
			while( m_EventQueue.Count > 0 && m_CurrentAnimations.Count == 0 )
			{
				// Queued events are handled until one starts an animation; the rest wait for it to
				// end. One with no registered animations starts nothing, so the next goes on.
				TriggerEvent( m_EventQueue.Dequeue() );
			}
		}

		/// <summary>
		/// Data registered twice under one event is started twice when that event fires.
		/// </summary>
		public void RegisterAnimationToEvent( UIAnimationData data, string eventName )
		{
			if( !m_RegisteredEvents.ContainsKey( eventName ) )
			{
				m_RegisteredEvents[ eventName ] = new List< UIAnimationData >();
			}
			m_RegisteredEvents[ eventName ].Add( data );
		}

		public void UnregisterAnimationToEvent( UIAnimationData data, string eventName )
		{
			// Throws KeyNotFoundException for an event that was never registered, and removes only
			// the first matching entry.
			m_RegisteredEvents[ eventName ].Remove( data );
		}

		public void FireEvent( string eventName )
		{
			// The first part triggers even while other animations are running, and only later
			// parts wait: HideA;ShowB hides A now and queues ShowB.
			string[] events = eventName.Split( ';' );
			for( int i = 0; i < events.Length; ++i )
			{
				string e = events[ i ];
				if( i == 0 )
				{
					TriggerEvent( e );
				}
				else
				{
					m_EventQueue.Enqueue( e );
				}
			}
			// A first part that started nothing lets the queued parts go on at once.
			if( m_CurrentAnimations.Count == 0 )
			{
				OnAnimationQueueEmpty();
			}
		}

		private void TriggerEvent( string eventName )
		{
			// An event with no registered data is ignored.
			if( m_RegisteredEvents.ContainsKey( eventName ) )
			{
				List< UIAnimationData > linkedAnimations = m_RegisteredEvents[ eventName ];
				for( int i = 0; i < linkedAnimations.Count; ++i )
				{
					linkedAnimations[ i ].OnListenedEventReceived();
				}
			}
		}
	}
}
