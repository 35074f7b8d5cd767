/*
 * Start loads the database and its thumbnails behind the loading screen, whose completion callback
 * then builds the library. Importing goes gallery path, new SpherePicture, LoadImage, then
 * OnGalleryPictureLoaded saves it into the database and unloads it. Opening a picture stores it in
 * m_CurrentPicture, loads its image onto the sphere and calls ShowViewer when the loading screen
 * completes. The viewer methods all work on m_CurrentPicture, so LoadExistingImage must have run
 * first; BackToLibrary undoes what ShowViewer set up.
 */
using UnityEngine;
using DorreMex.Framework.Controls;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Save;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// The app's start: loads the library behind the loading screen, drives the picture loader and
    /// the controls each frame, and carries out what the library and viewer screens ask.
    /// </summary>
    public class ApplicationController2 : SingletonMonoBehaviour<ApplicationController2>
    {
        // Loading screen durations, in seconds
        private const float c_StartLoadingDuration = 1.0f;
        /// <summary>
        /// Used both for importing from the gallery and for opening a stored picture.
        /// </summary>
        private const float c_PictureLoadingDuration = 0.5f;

        // Scene references
        [Header("Scene references")]
        [SerializeField]
        private LoadingScreenBehaviour m_LoadingScreen;

        [SerializeField]
        private PanoramaScreen m_PanoramaScreen;

        [SerializeField]
        private ViewerUI m_ViewerUI;

        [SerializeField]
        private Renderer m_Sphere;

        [SerializeField]
        private Camera m_ViewerCamera;

        [SerializeField]
        private GameObject m_AdBanner;

        // Variables
        private SpherePicture m_CurrentPicture;
        /// <summary>
        /// Built in Start from the viewer camera's transform; ShowViewer starts it and
        /// BackToLibrary stops it.
        /// </summary>
        private SphereControls m_SphereControls;

        #region UNITY_CALLBACKS

        private void Awake()
        {
            // AdManager reads the profile in its own Awake, which comes after this one.
            BasePlayerProfile.Instance.Initialize();
        }

        private void Start()
        {
            m_SphereControls = new SphereControls(m_ViewerCamera.transform);

            PictureDatabase.Instance.LoadDatabase();
            // The array is taken once, so thumbnails[i] in the callback below lines up with
            // pictures[i] and thumbnailPaths[i].
            SpherePicture[] pictures = PictureDatabase.Instance.GetPictures().ToArray();
            string[] thumbnailPaths = new string[pictures.Length];
            for (int i = 0; i < pictures.Length; i++)
            {
                thumbnailPaths[i] = pictures[i].GetThumbnailPath();
            }

            // ShowLibrary runs when the loading screen completes; the thumbnail loader drives its
            // progress through SetManualProgress.
            m_LoadingScreen.Initialize(c_StartLoadingDuration, ShowLibrary, true);
            // An empty library has no thumbnails to load.
            if (pictures.Length == 0)
            {
                m_LoadingScreen.SetManualProgress(1f);
                return;
            }
            // The callback assumes thumbnails come back in the order of thumbnailPaths.
            SpherePictureLoader.Instance.LoadImages(thumbnailPaths, m_LoadingScreen.SetManualProgress, thumbnails =>
            {
                for (int i = 0; i < pictures.Length; i++)
                {
                    pictures[i].AssignThumbnail(thumbnails[i]);
                }
            }, true);
        }

        private void Update()
        {
            // Both systems are advanced from here each frame, the loader first.
            SpherePictureLoader.Instance.ManualUpdate();
            ControlManager.Instance.ManualUpdate();
        }

        #endregion

        private void ShowLibrary()
        {
            m_PanoramaScreen.CreatePreviewsFromDatabase(PictureDatabase.Instance);
            m_PanoramaScreen.ResetAddButton();
        }

        #region LIBRARY

        public void AddPanoramaFromGallery()
        {
            PrimitiveNative.Instance.CameraAndGallery.AskPictureFromGallery(OnGalleryPicture);
        }

        private void OnGalleryPicture(string path, float scalingFactor, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                PrimitiveNative.Instance.Popups.ShowPopup("Import failed", "The picture could not be imported: " + error, "OK");
                return;
            }
            // A cancelled pick gives no path and changes nothing.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The name is the file name without extension, so ".../beach.jpg" gives "beach".
            SpherePicture picture = new SpherePicture(SpherePicture.ConstructorType.FromTemporaryPath, path, System.IO.Path.GetFileNameWithoutExtension(path), scalingFactor);
            // No completion callback is given, so the library stays on screen once the import
            // finishes.
            m_LoadingScreen.Initialize(c_PictureLoadingDuration, null, true);
            // Kept readable so the image can be scaled and encoded into the database.
            picture.LoadImage(m_LoadingScreen.SetManualProgress, OnGalleryPictureLoaded, false);
        }

        private void OnGalleryPictureLoaded(SpherePicture picture)
        {
            // The image goes into the database first, then the picture is listed and the database
            // saved. Only after that is the temporary gallery file dismissed.
            picture.PushImageToDatabase();
            PictureDatabase.Instance.AddPicture(picture);
            PictureDatabase.Instance.SerializeDatabase();
            m_PanoramaScreen.AddNewPanorama(picture);
            PrimitiveNative.Instance.CameraAndGallery.DismissTemporaryResource();
            // The full image is read again from the database when the picture is opened.
            picture.UnloadImage();
        }

        public void LoadExistingImage(SpherePicture picture)
        {
            // Set before loading, because ShowViewer and every viewer method read it.
            m_CurrentPicture = picture;
            m_LoadingScreen.Initialize(c_PictureLoadingDuration, ShowViewer, true);
            picture.LoadImage(m_LoadingScreen.SetManualProgress, p => m_Sphere.material.mainTexture = p.GetImage(), true);
        }

        private void ShowViewer()
        {
            m_PanoramaScreen.gameObject.SetActive(false);
            m_ViewerUI.gameObject.SetActive(true);
            m_ViewerUI.SetSpherePicture(m_CurrentPicture);
            m_ViewerUI.SetupRenderTexture(m_ViewerCamera.targetTexture);
            m_SphereControls.StartControls();
        }

        public void DeletePicture(SpherePicture picture)
        {
            // The database is saved without the picture before the picture itself is destroyed.
            PictureDatabase.Instance.RemovePicture(picture);
            PictureDatabase.Instance.SerializeDatabase();
            picture.Destroy();
        }

        public void RemoveAdBanner()
        {
            if (m_AdBanner != null)
            {
                m_AdBanner.SetActive(false);
            }
        }

        #endregion

        #region VIEWER

        public void BackToLibrary()
        {
            m_SphereControls.StopControls();
            ControlManager.Instance.DisableGyroscope();
            // The texture is cleared from the sphere before the image behind it is unloaded.
            m_Sphere.material.mainTexture = null;
            // LoadImage never calls back for an image still loaded, so it is unloaded on leaving.
            m_CurrentPicture.UnloadImage();
            m_ViewerUI.gameObject.SetActive(false);
            m_PanoramaScreen.gameObject.SetActive(true);
        }

        public void DeleteFromViewer()
        {
            // Leaving the viewer unloads the image; after that the preview is removed and the
            // picture deleted.
            SpherePicture picture = m_CurrentPicture;
            BackToLibrary();
            m_PanoramaScreen.RemovePanoramaFromViewer(picture);
            DeletePicture(picture);
        }

        public void RenameCurrentPicture(string name)
        {
            m_CurrentPicture.SetName(name);
        }

        public void EnterVR()
        {
            m_ViewerUI.EnterVR();
            // A null render texture is set while in VR; LeaveVR restores the camera's target
            // texture and shows the status bar again.
            m_ViewerUI.SetupRenderTexture(null);
        }

        public void LeaveVR()
        {
            m_ViewerUI.SetupRenderTexture(m_ViewerCamera.targetTexture);
            PhotosphereNative.Instance.ShowStatusBar();
        }

        public void UseTouchControls()
        {
            ControlManager.Instance.DisableGyroscope();
        }

        public void UseGyroscopeControls()
        {
            ControlManager.Instance.EnableGyroscope();
        }

        #endregion
    }
}
