/*
 * Controls the panorama viewer's overlay: the control panel and the status bar that follows it,
 * the viewer options animations, renaming of the panorama, and the swap of back buttons for VR.
 * Control widgets are reset to their first method each time the overlay is enabled, and the status
 * bar is shown again when the overlay is disabled. Each frame it watches the screen's aspect to
 * re-layout rotation-dependent UI, and it reopens the hidden control panel when Escape is pressed.
 */
using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.UITimelineAnimation;
using SVGImporter;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// Manages the user interface for the panorama viewer.
    /// </summary>
    public class ViewerUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_ControlPanel;

        [SerializeField]
        private List<ControlWidget> m_ControlWidgets;

        [SerializeField]
        private InputField m_PanoNameInputField;

        [SerializeField]
        private GameObject m_RotationHandledUIStorer;

        [SerializeField]
        AndroidBackButton m_ClassicBackButton;

        [SerializeField]
        AndroidBackButton m_VRBackButton;

        /// <summary>
        /// Only Portrait and LandscapeLeft are used, as markers for the last width/height relation
        /// seen.
        /// </summary>
        ScreenOrientation m_LastKnownOrientation = ScreenOrientation.Portrait;

        private const string c_ShowPanoramaOptionsAnimation = "ShowViewerOptions";
        private const string c_HidePanoramaOptionsAnimation = "HideViewerOptions";

        void OnEnable()
        {
            foreach(ControlWidget widget in m_ControlWidgets)
            {
                // ResetVisuals shows method 0 without invoking its event.
                widget.ResetVisuals();
            }
        }

        void OnDisable()
        {
            // Skipped when ApplicationController2 has not been created.
            if (ApplicationController2.IsCreated())
            {
                PhotosphereNative.Instance.ShowStatusBar();
            }
        }

        public void SetupRenderTexture(RenderTexture rt)
        {
            if (rt==null)
            { 
            // With no texture the image is made fully transparent; with a texture it is drawn
            // untinted in white.
            GetComponent<RawImage>().color = new Color(0, 0, 0, 0);
            }
            else
            {
                GetComponent<RawImage>().color = Color.white;
            }
            GetComponent<RawImage>().texture = rt;
        }

        public void ToggleUIButtons()
        {
            m_ControlPanel.SetActive(!m_ControlPanel.activeSelf);
            // The status bar's visibility follows the control panel.
            PhotosphereNative.Instance.ToggleStatusBar(m_ControlPanel.activeSelf);
        }

        public void DisplayOptions()
        {
            UTAController.Instance.PlayAnimation(c_ShowPanoramaOptionsAnimation);
        }

        public void HideOptions()
        {
            UTAController.Instance.PlayAnimation(c_HidePanoramaOptionsAnimation);
        }
        public void Rename()
        {
            m_PanoNameInputField.interactable = true;
            m_PanoNameInputField.ActivateInputField();
            m_PanoNameInputField.Select();
        }

        public void EndRename()
        {
            m_PanoNameInputField.interactable = false;
        }

        public void SetSpherePicture(SpherePicture picture)
        {
            m_PanoNameInputField.text = picture.GetName();
        }

        void Update()
        {
         
            UIPositionStorer positionStorer = m_RotationHandledUIStorer.GetComponent<UIPositionStorer>();

            //Fix to potential errors on Post rotation visuals
            if (positionStorer != null)
            {
                // UpdateToRatio runs only on a change between tall and wide. A square screen
                // leaves the state unchanged.
                if (m_LastKnownOrientation == ScreenOrientation.Portrait && Screen.width > Screen.height)
                {
                    positionStorer.UpdateToRatio();
                    m_LastKnownOrientation = ScreenOrientation.LandscapeLeft;
                }
                else if (m_LastKnownOrientation == ScreenOrientation.LandscapeLeft && Screen.height > Screen.width)
                {
                    positionStorer.UpdateToRatio();
                    m_LastKnownOrientation = ScreenOrientation.Portrait;
                }
            }           

            // On Android the back button arrives as Escape. It only shows a hidden panel and never
            // hides it.
            if (Input.GetKeyDown(KeyCode.Escape)) { if (!m_ControlPanel.activeSelf) ToggleUIButtons(); }
        }

        public void EnterVR()
        {
            m_ClassicBackButton.gameObject.SetActive(false);
            m_VRBackButton.gameObject.SetActive(true);
            PhotosphereNative.Instance.HideStatusBar();
        }

        public void LeaveVR()
        {
            // Leaving VR runs the VR back button's action instead of steps of its own.
            m_VRBackButton.Action();
        }
    }
}
