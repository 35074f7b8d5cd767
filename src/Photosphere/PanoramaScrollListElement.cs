/*
 * Drives one panorama entry in the list through three interchangeable states that decide what
 * taps, long presses and drags do. The element forwards every pointer and drag callback to the
 * current State object. States call back into the element to select or deselect it through the
 * parent PanoramaScrollList, which in turn moves elements between states with ChangeLocalMode and
 * ResetMode. Each frame, Update runs the state's tick and eases the thumbnail size toward the
 * target offset set by the active state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Photosphere
{
	/// <summary>
    /// State machine of a panorama element displayed by the PanoramaScrollList. Enables behaviour change based on modes as well as automatic scaling.
    /// </summary>
	public class PanoramaScrollListElement : MonoBehaviour
    {
        /// <summary>
        /// A set of behaviour events for the ScrollListElement to reuse.
        /// </summary>
        abstract class State
        {
            /// <summary>
            /// Each state keeps a reference to its element to reach the element's indicators,
            /// sizing and parent list.
            /// </summary>
            public State(PanoramaScrollListElement owner) { m_Owner = owner; }

            public abstract void OnEnter();
            public abstract void Update();
            public abstract void OnExit();

            public virtual void OnPointerClick() { }
            public virtual void OnPointerDown() { }
            public virtual void OnPointerUp() { }

            public virtual void OnInitializePotentialDrag(PointerEventData data) { }

            /// When the drag is first detected this will be called.
            public virtual void OnBeginDrag(PointerEventData data) { }

            /// When a drag is ongoing.
            public virtual void OnDrag(PointerEventData data) { }

            public virtual void OnEndDrag(PointerEventData data) { }

            protected PanoramaScrollListElement m_Owner;
        }

        /// <summary>
        /// Behaviour of the element when the GUI is in passive mode.
        /// </summary>
        class ScrollListElement : State
        {
            public ScrollListElement(PanoramaScrollListElement owner) : base(owner) { }

            public override void OnEnter() { }
            public override void Update()
            {
                // Long press: a countdown started on pointer down selects the element once it
                // reaches zero, then suppresses the click that the release would otherwise
                // trigger. For example, with 0.4 s left and a 0.5 s frame, the clock goes to -0.1
                // and the selection happens in that frame.
                if (m_DownClock > 0.0f)
                {
                    m_DownClock -= Time.deltaTime;
                    if(m_DownClock <= 0.0f)
                    {
                        m_Owner.SetElementAsActive(true);
                        m_Owner.SkipPointerClick();
                    }
                }
            }
            public override void OnExit() { }

            public override void OnInitializePotentialDrag(PointerEventData data) { m_Owner.Owner.OnInitializePotentialDrag(data); }
            public override void OnBeginDrag(PointerEventData data)
            {
                m_Owner.SkipPointerClick();
                m_Owner.Owner.OnBeginDrag(data);
                // Cancels any pending long press, so dragging the list never selects the element.
                m_DownClock = 0.0f;
            }
            public override void OnDrag(PointerEventData data) { m_Owner.Owner.OnDrag(data); }
            public override void OnEndDrag(PointerEventData data) { m_Owner.Owner.OnEndDrag(data); }

            public override void OnPointerClick()
            {
                // A plain tap in scrolling mode opens the linked picture.
                ApplicationController2.Instance.LoadExistingImage(m_Owner.LinkedPicture);
            }

            const float CHANGEMODE_DELAY = 1.0f;
            float m_DownClock;

            public override void OnPointerDown() { m_DownClock = CHANGEMODE_DELAY; }
            /// <summary>
            /// Releasing before the delay runs out cancels the long press.
            /// </summary>
            public override void OnPointerUp() { m_DownClock = 0.0f; }
        }

        /// <summary>
        /// Active state of the element, the element will be resized when this state is active.
        /// </summary>
        class ActiveElement : State
        {
            public ActiveElement(PanoramaScrollListElement owner) : base(owner) { }
            /// <summary>
            /// Added to both the width and the height of the scaling rect, so the selected
            /// thumbnail shrinks by 125 units on each axis.
            /// </summary>
            const float SIZE_OFFSET = -125.0f;

            public override void OnEnter()
            {
                m_Owner.m_SelectedIndicator.SetActive(true);
                m_Owner.SetTargetSizeOffset(SIZE_OFFSET);
            }
            public override void Update() { }
            public override void OnExit()
            {
                m_Owner.m_SelectedIndicator.SetActive(false);
                m_Owner.SetTargetSizeOffset(0.0f);
            }

            //When locked, the content behaves mostly normally.
            public override void OnInitializePotentialDrag(PointerEventData data) { m_Owner.Owner.OnInitializePotentialDrag(data); }
            public override void OnBeginDrag(PointerEventData data) { m_Owner.SkipPointerClick();m_Owner.Owner.OnBeginDrag(data); }
            public override void OnDrag(PointerEventData data) { m_Owner.Owner.OnDrag(data); }
            public override void OnEndDrag(PointerEventData data) { m_Owner.Owner.OnEndDrag(data); }

            /// <summary>
            /// Tapping the selected element deselects it.
            /// </summary>
            public override void OnPointerClick() { m_Owner.SetElementAsActive(false); }
        }

        /// <summary>
        /// The state representing when the element is selected but not the one that is being interacted with. Prevents further interaction.
        /// </summary>
        class InactiveElement : State
        {
            public InactiveElement(PanoramaScrollListElement owner) : base(owner) { }
            public override void OnEnter()
            {
                m_Owner.m_UnselectedIndicator.SetActive(true);
            }
            public override void Update() { }
            public override void OnExit()
            {
                m_Owner.m_UnselectedIndicator.SetActive(false);
            }

            //When locked, the content behaves mostly normally.
            public override void OnInitializePotentialDrag(PointerEventData data) { m_Owner.Owner.OnInitializePotentialDrag(data); }
            public override void OnBeginDrag(PointerEventData data) { m_Owner.SkipPointerClick(); m_Owner.Owner.OnBeginDrag(data); }
            public override void OnDrag(PointerEventData data) { m_Owner.Owner.OnDrag(data); }
            public override void OnEndDrag(PointerEventData data) { m_Owner.Owner.OnEndDrag(data); }

            /// <summary>
            /// Tapping a greyed element adds it to the selection and turns it active.
            /// </summary>
            public override void OnPointerClick() { m_Owner.SetElementAsActive(true); }
        }


        [SerializeField]
        GameObject m_SelectedIndicator;

        [SerializeField]
        GameObject m_UnselectedIndicator;

        [SerializeField]
        RectTransform m_ScalingTransform;

        [SerializeField]
        Image m_Thumbnail;

        [SerializeField]
        InputField m_Title;

        State m_ActiveState;
        /// <summary>
        /// One instance per state, indexed by the ScrollListElementState values cast to int. The
        /// states are reused, not recreated.
        /// </summary>
        State[] m_States;

        Vector2 m_InitialSize;
        float m_TargetSizeOffset;
        /// <summary>
        /// Eased each frame toward m_TargetSizeOffset by Update.
        /// </summary>
        float m_CurrentSizeOffset;

        PanoramaScrollList m_Owner;

        public PanoramaScrollList Owner { get { return m_Owner; } }
        public SpherePicture LinkedPicture { get { return m_LinkedPicture; } }

        /// <summary>
        /// Set by a drag start or a completed long press so that the next click is ignored.
        /// </summary>
        bool m_SkipPointerClick;

        private SpherePicture m_LinkedPicture;

        // Use this for initialization
        void Awake ()
        {
            m_States = new State[3];
            m_States[(int)ScrollListElementState.ScrollListElement] = new ScrollListElement(this);
            m_States[(int)ScrollListElementState.ActiveElement] = new ActiveElement(this);
            m_States[(int)ScrollListElementState.InactiveElement] = new InactiveElement(this);

            // The initial state is assigned directly, so its OnEnter does not run.
            m_ActiveState = m_States[0];
            m_InitialSize = m_ScalingTransform.sizeDelta;

            // The element must sit under a PanoramaScrollList, because it registers itself as soon
            // as it wakes.
            m_Owner = GetComponentInParent<PanoramaScrollList>();
            m_Owner.RegisterElement(this);
        }

        void OnEnable()
        {
            // Instantiate runs OnEnable before LinkToPicture, so the picture may still be unset
            // here. On later re-enables, such as after a filter is cleared, the title is refreshed
            // from the picture.
            if (m_LinkedPicture != null)
            {
                m_Title.text = m_LinkedPicture.GetName();
            }
        }

        void ChangeState(State s)
        {
            // Exit runs before enter, so the old state's indicator and size are undone before the
            // new state sets its own.
            m_ActiveState.OnExit();
            m_ActiveState = s;
            m_ActiveState.OnEnter();
        }

        public void LinkToPicture(SpherePicture p)
        {
            m_LinkedPicture = p;

            Texture2D thumbTexture = p.GetThumbnail();
            // The sprite spans the full texture and has a centered pivot.
            m_Thumbnail.sprite = Sprite.Create(thumbTexture, new Rect(0,0, thumbTexture.width, thumbTexture.height), new Vector2(0.5f, 0.5f));

            m_Title.text = p.GetName();
        }

        #region Clickable Methods
        public void OnPointerDown(BaseEventData d) { m_ActiveState.OnPointerDown(); }
        public void OnPointerUp(BaseEventData d) { m_ActiveState.OnPointerUp(); }
        public void OnPointerClick(BaseEventData d)
        {
            if (!m_SkipPointerClick)
            {
                m_ActiveState.OnPointerClick();
            }

            // Reset after every click, so a skip applies to one click only.
            m_SkipPointerClick = false;
        }
        #endregion
        #region Draggable Methods


        public void OnInitializePotentialDrag(BaseEventData d) {
            // The cast assumes pointer data; any other BaseEventData throws InvalidCastException.
            m_ActiveState.OnInitializePotentialDrag((PointerEventData)d);
        }

        /// When the drag is first detected this will be called.
        public void OnBeginDrag(BaseEventData d) {
            m_ActiveState.OnBeginDrag((PointerEventData)d);
        }

        /// When a drag is ongoing.
        public void OnDrag(BaseEventData d) {
            m_ActiveState.OnDrag((PointerEventData)d);
        }
        public void OnEndDrag(BaseEventData d) {
            m_ActiveState.OnEndDrag((PointerEventData)d);
        }
        #endregion

        void Update()
        {
            m_ActiveState.Update();

            // Worked values: going from 0 to -125, the first frame gives -25, then -45, then -61
            // and so on, each step closing 20% of the gap.
            float targetSizeChange = Mathf.Abs(m_TargetSizeOffset - m_CurrentSizeOffset);
            if (targetSizeChange > 0.0f)
            {
                // Once within half a unit, the value snaps to the target so the gap becomes zero
                // and resizing stops. The Lerp below then leaves the value unchanged.
                if (targetSizeChange < 0.5f)
                {
                    m_CurrentSizeOffset = m_TargetSizeOffset;
                }

                m_CurrentSizeOffset = Mathf.Lerp(m_CurrentSizeOffset, m_TargetSizeOffset, 0.2f);
                // Initial size plus the offset on both axes, so 200x150 with -125 becomes 75x25.
                m_ScalingTransform.sizeDelta = m_InitialSize + m_CurrentSizeOffset * Vector2.one;
            }
        }

        #region internal state callbacks
        public void SkipPointerClick()
        {
            m_SkipPointerClick = true;
        }

        public void SetTargetSizeOffset(float offset)
        {
            m_TargetSizeOffset = offset;
        }

        /// <summary>
        /// Sets the mode active or not for this element. 
        /// Active: Will enable manipulation of the element. 
        /// Inactive: On gui will be "grayed-out". No manipulation possible.
        /// 
        /// Active elements are preserved on mode change, will be changed to active=false state.
        /// </summary>
        public void ChangeLocalMode(bool selected)
        {
            // true selects the active state, false the greyed inactive state.
            if (selected)
            {
                ChangeState(m_States[(int)ScrollListElementState.ActiveElement]);
            }
            else
            {
                ChangeState(m_States[(int)ScrollListElementState.InactiveElement]);
            }
        }

        public void ResetMode()
        {
            ChangeState(m_States[(int)ScrollListElementState.ScrollListElement]);
        }

        void SetElementAsActive(bool active)
        {
            if (active)
            {
                m_Owner.AddActiveElement(this);
            }
            else
            {
                m_Owner.RemoveActiveElement(this);
            }
        }

        public void DisplayOptions()
        {
            m_Owner.DisplayOptionsForElement(this);
        }

        public void Rename()
        {
            // Makes the title editable and focuses it; EndRename locks it again.
            m_Title.interactable = true;
            m_Title.ActivateInputField();
            m_Title.Select();
        }

        public void EndRename()
        {
            m_Title.interactable = false;
        }
        #endregion

        public void RenamePicture(string name)
        {
            // Requires a linked picture. The title field itself is not changed here.
            m_LinkedPicture.SetName(name);
        }

        private void OnDestroy()
        {
            // Deselects before unregistering, so the list's mode update still includes this
            // element.
            SetElementAsActive(false);
            m_Owner.UnregisterElement(this);
        }
    }
}
