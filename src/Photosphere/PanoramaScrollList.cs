/*
 * Builds and tracks the list of panorama elements and coordinates the selection mode they share.
 * Elements register themselves on Awake and unregister on destroy, and the owning PanoramaScreen
 * is told when the list goes from empty to non-empty and back. Elements request selection through
 * AddActiveElement and RemoveActiveElement. The first selection moves every element into the
 * active or inactive state, the last deselection resets all of them to scrolling, and the owner is
 * notified of each count change. Layout is rebuilt after adding, removing and filtering, and drags
 * on elements are forwarded to the ScrollRect.
 */
using System.Collections;
using System.Collections.Generic;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DorreMex.Photosphere
{
	/// <summary>
    /// Handles display and interaction logic a list of panoramas. 
    /// Can switch between 
    /// - Active -> one element out of scrolling mode (ready for manipulation), others in locked mode. Element is also resized.
    /// - Passive -> all elements scrolling mode.
    /// In both the GUI itself represents the current mode with elements.
    /// </summary>
	public class PanoramaScrollList : MonoBehaviour
    {
        [Header("Scene references")]
        [SerializeField]
        Transform m_Content;

        [Header("Asset references")]
        [SerializeField]
        GameObject m_PanoramaPrefab;

        ScrollRect m_ScrollRect;
        PanoramaScreen m_Owner;
        /// <summary>
        /// Every registered element, including ones hidden by a filter.
        /// </summary>
        List<PanoramaScrollListElement> m_Elements = new List<PanoramaScrollListElement>();
        /// <summary>
        /// Elements currently selected, in the order they were added.
        /// </summary>
        List<PanoramaScrollListElement> m_ActiveElements = new List<PanoramaScrollListElement>();

        public int ElementCount { get { return m_Elements.Count; } }
        public List<PanoramaScrollListElement> ActiveElements { get { return m_ActiveElements; } }

        void Awake()
        {
            m_ScrollRect = GetComponent<ScrollRect>();
            m_Owner = GetComponentInParent<PanoramaScreen>();
        }

        public void AddNewPanorama(SpherePicture linkedPicture)
        {
            // The new element's Awake runs during Instantiate and registers it with this list
            // before the picture is linked.
            GameObject newPanorama = Instantiate(m_PanoramaPrefab, m_Content);
            PanoramaScrollListElement newPanoramaElement = newPanorama.GetComponent<PanoramaScrollListElement>();
            newPanoramaElement.LinkToPicture(linkedPicture);

            m_Content.GetComponent<CustomVerticalLayout>().ApplyLayout();
            m_Content.GetComponent<AutoSize>().Resize();
        }

        public void RemovePanorama(PanoramaScrollListElement e)
        {
            Destroy(e.gameObject);
            // Destroy takes effect at the end of the frame, so the layout is rebuilt later by the
            // coroutine. Starting it on ApplicationController2 ties the coroutine to that object
            // instead of this list.
            ApplicationController2.Instance.StartCoroutine(ApplyLayoutNextFrame());
        }

        public void RemovePanorama(SpherePicture p)
        {
            foreach (PanoramaScrollListElement e in m_Elements)
            {
                if (e.LinkedPicture == p)
                {
                    RemovePanorama(e);
                    // Only the first element linked to the picture is removed.
                    break;
                }
            }
        }

        IEnumerator ApplyLayoutNextFrame()
        {
            // Waits for two end-of-frame points so that destroyed or toggled elements are gone
            // before the layout and size are recomputed.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            m_Content.GetComponent<CustomVerticalLayout>().ApplyLayout();
            m_Content.GetComponent<AutoSize>().Resize();
        }

        void SwitchToNoPanoramaMode()
        {
            m_Owner.SwitchToNoPanoramaMode();
        }

        void SwitchToAtLeastOnePanoramaMode()
        {
            m_Owner.SwitchToAtLeastOnePanoramaMode();
        }

        public void RegisterElement(PanoramaScrollListElement e)
        {
            m_Elements.Add(e);

            // Fires only on the change from zero elements to one.
            if (m_Elements.Count == 1)
                SwitchToAtLeastOnePanoramaMode();
        }

        public void UnregisterElement(PanoramaScrollListElement e)
        {
            m_Elements.Remove(e);

            if (m_Elements.Count == 0)
                SwitchToNoPanoramaMode();
        }

        public void AddActiveElement(PanoramaScrollListElement e)
        {
            m_ActiveElements.Add(e);

            // The first selection puts the whole list into active mode. Later selections only
            // switch the new element to the active state and leave the others as they are.
            if (m_ActiveElements.Count == 1)
            {
                SwitchToActiveMode(e);
            }
            else
            {
                e.ChangeLocalMode(true);
            }

            UpdateActiveElementCount();
        }

        public void RemoveActiveElement(PanoramaScrollListElement e)
        {
            m_ActiveElements.Remove(e);

            // After the last deselection every element returns to scrolling; otherwise the removed
            // element becomes inactive. This also runs when e was not in the list, so with no
            // selections left it still resets all elements.
            if (m_ActiveElements.Count == 0)
                SwitchToPassiveMode();
            else
                e.ChangeLocalMode(false);

            UpdateActiveElementCount();
        }

        public void ClearActiveElements()
        {
            // Iterates backwards because each call removes the item from m_ActiveElements.
            for(int i = m_ActiveElements.Count-1; i>=0; --i)
            {
                RemoveActiveElement(m_ActiveElements[i]);
            }
        }

        public void DisplayOptionsForElement(PanoramaScrollListElement e)
        {
            m_Owner.DisplayOptionsMenuForPanorama(e);
        }

        void UpdateActiveElementCount()
        {
            m_Owner.NotifyElementCountChange(m_ActiveElements.Count);
        }

        void SwitchToPassiveMode()
        {
            foreach(PanoramaScrollListElement e in m_Elements)
            {
                e.ResetMode();
            }

            m_Owner.SwitchToPassiveMode();
        }

        void SwitchToActiveMode(PanoramaScrollListElement activeElement)
        {
            foreach(PanoramaScrollListElement e in m_Elements)
            {
                e.ChangeLocalMode(e == activeElement);
            }

            m_Owner.SwitchToActiveMode();
        }

        #region DragHandling
        /// <summary>
        /// Elements receive pointer events themselves, so these methods forward drags to the
        /// ScrollRect to keep the list scrolling.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_ScrollRect.OnInitializePotentialDrag(eventData);
        }

        /// When the drag is first detected this will be called.
        public void OnBeginDrag(PointerEventData eventData)
        {
            m_ScrollRect.OnBeginDrag(eventData);
        }

        /// When a drag is ongoing.
        public void OnDrag(PointerEventData eventData)
        {
            m_ScrollRect.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_ScrollRect.OnEndDrag(eventData);
        }

        #endregion

        public void FilterByName(string name)
        {
            foreach(PanoramaScrollListElement e in m_Elements)
            {
                // Case-sensitive substring match, so an empty name keeps every element visible.
                // Hidden elements stay registered.
                e.gameObject.SetActive(e.LinkedPicture.GetName().Contains(name));
            }

            ApplicationController2.Instance.StartCoroutine(ApplyLayoutNextFrame());
        }

        public void ClearFilter()
        {
            foreach (PanoramaScrollListElement e in m_Elements)
            {
                e.gameObject.SetActive(true);
            }

            ApplicationController2.Instance.StartCoroutine(ApplyLayoutNextFrame());
        }
    }
}
