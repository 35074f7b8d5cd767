/*
 * Drives the panorama library screen: it shows the picture list, its search filter, the add
 * buttons, the selection header and the delete flows. OnEnable registers the screen as a
 * UTAController status listener and shows an interstitial ad, and OnDisable reverses the
 * registration. Each delete path asks for confirmation in a native popup first. The confirmed
 * delete goes through _RemovePanorama, which removes the element from the list and the picture
 * from the database, and can then play a confirmation animation. The options menu keeps the
 * element it was opened for in m_ActivePanoramaForOptions, and rename and delete from that menu
 * act on it.
 */
using UnityEngine;
using UnityEngine.UI;
using DorreMex.Framework.Ads;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.UITimelineAnimation;
using System.Collections.Generic;

namespace DorreMex.Photosphere
{
    public class PanoramaScreen : MonoBehaviour, UTAController.IStatusChanger
    {
        // Animations names
        private const string c_ShowPanoramaOptionsAnimation = "ShowPanoramaOptions";
        private const string c_HidePanoramaOptionsAnimation = "HidePanoramaOptions";
        private const string c_DisplayDeleteConfirmationAnimation = "DisplayDeleteConfirmation";

        // Scene references
        [Header("Scene references")]
        [SerializeField]
        private GameObject m_SelectionHeader;

        [SerializeField]
        private GameObject m_AddButtonNoPanorama;

        [SerializeField]
        private GameObject m_AddButtonAtLeastOnePanorama;

        [SerializeField]
        private Text m_ElementCountText;

        [SerializeField]
        private PanoramaScrollList m_PanoramaList;

        [SerializeField]
        private Text m_DeleteConfirmationText;

        [SerializeField]
        private InputField m_SearchField;

        [SerializeField]
        private GameObject m_SearchClearButton;
        
        // Variables
        private PanoramaScrollListElement m_ActivePanoramaForOptions;

        #region UNITY_CALLBACKS

        /// <summary>
        /// The filter is cleared only while ApplicationController2 exists. The listener is removed
        /// in every case, which keeps registration paired with OnEnable.
        /// </summary>
        private void OnDisable()
        {
            if(ApplicationController2.IsCreated())
            { 
                ClearFilter();
            }
            UTAController.Instance.RemoveStatusChangerListener(this);
        }

        /// <summary>
        /// Every time the screen is enabled, it requests a static interstitial with the "default"
        /// placement.
        /// </summary>
        private void OnEnable()
        {
            UTAController.Instance.AddStatusChangerListener(this);
            AdManager.Instance.ShowAd(AdManager.AdType.StaticInterstitial, "default");
        }

        #endregion

        #region PanoramaFiltering
        /// <summary>
        /// The clear button is shown only for a non-empty filter. For example, "" hides it and "ab"
        /// shows it.
        /// </summary>
        public void SetFilter(string filter)
        {
            m_PanoramaList.FilterByName(filter);
            m_SearchClearButton.SetActive(filter.Length > 0);
        }

        public void ClearFilter()
        {
            m_SearchField.text = string.Empty;
            m_PanoramaList.ClearFilter();
            m_SearchClearButton.SetActive(false);
        }
        #endregion

        #region UTA

        /// <summary>
        /// Turning off the GraphicRaycaster makes the screen's UI ignore pointer input while the
        /// status is false.
        /// </summary>
        public void OnUTAStatusChanged(bool status)
        {
            GetComponent<GraphicRaycaster>().enabled = status;
        }
        #endregion

        #region PanoramaListManagement

        public void AddNewPanorama(SpherePicture linkedPicture)
        {
            m_PanoramaList.AddNewPanorama(linkedPicture);
        }

        /// <summary>
        /// The popup text uses the plural only above one, so 1 gives "1 element" and 2 gives "2
        /// elements". The deletion runs only on "Yes", and "No" does nothing.
        /// </summary>
        public void RemoveActivePanoramas()
        {
            int displayCount = m_PanoramaList.ActiveElements.Count;
            PrimitiveNative.Instance.Popups.ShowPopup("Delete panorama?", "This will remove " + displayCount + " element" + (displayCount>1?"s":string.Empty) + " from your library. Are you sure you want to proceed?", "Yes", _RemoveActivePanoramas, "No", () => { });
        }

        public void RemovePanoramaFromOptions()
        {
            HideOptionsMenuForPanorama();

            // The lambda reads m_ActivePanoramaForOptions when "Yes" is pressed, not when the
            // popup opens. It passes 1 so that a single confirmation is shown.
            PrimitiveNative.Instance.Popups.ShowPopup("Delete panorama?", "This will remove this panorama from your library. Are you sure you want to proceed?", "Yes", () => _RemovePanorama(m_ActivePanoramaForOptions, 1), "No", () => { });
        }

        public void RemovePanoramaFromViewer(SpherePicture picture)
        {
            m_PanoramaList.RemovePanorama(picture);
        }

        /// <summary>
        /// This call must come before RenamePanoramaFromMenu or RemovePanoramaFromOptions, because
        /// both of them act on the element stored here.
        /// </summary>
        public void DisplayOptionsMenuForPanorama(PanoramaScrollListElement e)
        {
            m_ActivePanoramaForOptions = e;
            UTAController.Instance.PlayAnimation(c_ShowPanoramaOptionsAnimation);
        }

        public void RenamePanoramaFromMenu()
        {
            // This acts on the element stored by the last DisplayOptionsMenuForPanorama call.
            m_ActivePanoramaForOptions.Rename();
        }


        public void HideOptionsMenuForPanorama()
        {
            UTAController.Instance.PlayAnimation(c_HidePanoramaOptionsAnimation);
        }

        private void _RemoveActivePanoramas()
        {
            List<PanoramaScrollListElement> elementToDelete = m_PanoramaList.ActiveElements;

            int count = elementToDelete.Count;
            // The loop walks from the last element to the first. Only index 0 passes the total, so
            // the confirmation appears once with the full number. With 3 selected, the calls pass
            // 0, 0 and then 3.
            for(int i = count - 1; i >= 0; i--)
            {
                _RemovePanorama(elementToDelete[i], (i == 0 ? count : 0));
            }
        }

        /// <summary>
        /// The element leaves the list before its picture is deleted from the database. With a
        /// count of 3 the message reads "3 elements have been deleted from your library", and with
        /// 1 it reads "1 element has been deleted".
        /// </summary>
        private void _RemovePanorama(PanoramaScrollListElement e, int displayConfirmationCount)
        {
            m_PanoramaList.RemovePanorama(e);

            // Delete from database
            ApplicationController2.Instance.DeletePicture(e.LinkedPicture);

            if (displayConfirmationCount > 0)
            {
                m_DeleteConfirmationText.text = displayConfirmationCount + " element" + (displayConfirmationCount > 1 ? "s" : string.Empty) + " " + (displayConfirmationCount > 1 ? "have" : "has") + " been deleted from your library";
                UTAController.Instance.PlayAnimation(c_DisplayDeleteConfirmationAnimation);
            }
        }

        public void CreatePreviewsFromDatabase(PictureDatabase database)
        {
            // Each stored picture goes through AddNewPanorama, the same path used for a newly
            // added one.
            foreach(SpherePicture p in database.GetPictures())
            {
                AddNewPanorama(p);
            }
        }

        #endregion

        #region ActionModeManagement
        public void SwitchToNoPanoramaMode()
        {
            m_AddButtonNoPanorama.SetActive(true);
            m_AddButtonAtLeastOnePanorama.SetActive(false);
        }

        public void SwitchToAtLeastOnePanoramaMode()
        {
            m_AddButtonNoPanorama.SetActive(false);
            m_AddButtonAtLeastOnePanorama.SetActive(true);
        }


        /// <summary>
        /// Exactly one add button ends up active, chosen from the current element count. A count of
        /// 0 shows the no-panorama button.
        /// </summary>
        public void ResetAddButton()
        {
            m_AddButtonNoPanorama.SetActive(m_PanoramaList.ElementCount == 0);
            m_AddButtonAtLeastOnePanorama.SetActive(m_PanoramaList.ElementCount > 0);
        }

        public void SwitchToPassiveMode()
        {
            ResetAddButton();
            m_SelectionHeader.SetActive(false);
        }

        /// <summary>
        /// Both add buttons are hidden while the selection header is shown. SwitchToPassiveMode
        /// restores the buttons through ResetAddButton.
        /// </summary>
        public void SwitchToActiveMode()
        {
            m_AddButtonNoPanorama.SetActive(false);
            m_AddButtonAtLeastOnePanorama.SetActive(false);
            m_SelectionHeader.SetActive(true);
        }

        #endregion

        public void NotifyElementCountChange(int value)
        {
            // Only values above 1 get the plural, so 3 gives "3 elements" and 1 gives "1 element".
            m_ElementCountText.text = value + " element" + (value > 1 ? "s" : string.Empty);
        }
    }
}
