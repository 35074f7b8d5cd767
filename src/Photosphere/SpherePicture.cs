/*
 * Holds one panorama: its name, its database guid and its scaling factor, plus the full image and
 * thumbnail textures it loads and releases. A picture is created either from a temporary file
 * path, when it is newly imported, or from an existing guid. LoadImage reads from the temporary
 * path while one is set and otherwise from the database path. SetImage then clears the temporary
 * path, so later loads use the guid path. PushImageToDatabase assigns a guid and writes the JPG
 * files, and Destroy deletes both textures and both files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Rendering;
using DorreMex.Framework.Math;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// Persisted with its name, guid, folder and scaling factor; textures, loader and database
    /// references are runtime-only and rebuilt on deserialization.
    /// </summary>
    [Serializable]
    public class SpherePicture
    {
        public enum ConstructorType
        {
            FromTemporaryPath,
            FromGuid,
        }

        /// <summary>
        /// Thumbnails are scaled to 512 by 256, a 2:1 width to height ratio.
        /// </summary>
        public static readonly IntVector2 s_ThumbnailSize = new IntVector2(512, 256);

        // Variables
        private string m_Name = "no-name";
        private string m_Guid;
        private string m_Folder;

        [NonSerialized]
        private string m_TemporaryPath;

        // Image references (source and thumb)
        [NonSerialized]
        private Texture2D m_Thumbnail;

        [NonSerialized]
        private Texture2D m_Image;

        /// <summary>
        /// The scaling factor is serialized along with the name, guid and folder. The constructor
        /// defaults it to 1.
        /// </summary>
        private float m_ScalingFactor;

        // Manager references
        [NonSerialized]
        private SpherePictureLoader m_Loader;

        [NonSerialized]
        private PictureDatabase m_Database;

        // Callbacks
        [NonSerialized]
        private Action<SpherePicture> m_LoadCompleteCallback;

        /// <summary>
        /// Only the field that matches the type is set, so a FromTemporaryPath picture has no guid
        /// until PushImageToDatabase gives it one.
        /// </summary>
        public SpherePicture(ConstructorType type, string data, string name, float scalingFactor = 1)
        {
            if (type == ConstructorType.FromTemporaryPath)
            {
                m_TemporaryPath = data;
            }
            else if (type == ConstructorType.FromGuid)
            {
                m_Guid = data;
            }

            m_Name = name;
            m_ScalingFactor = scalingFactor;
            InitializeReferences();
        }
        
        /// <summary>
        /// Both paths are rebuilt from m_Guid each time they are read, so they follow any new guid
        /// that PushImageToDatabase assigns.
        /// </summary>
        private string p_ThumbnailPath { get { return PictureDatabase.GetThumbnailPath(m_Guid); } }
        private string p_ImagePath { get { return PictureDatabase.GetFullPath(m_Guid); } }

        #region CALLBACKS

        /// <summary>
        /// Non-serialized fields are not restored, so the loader and database singletons are looked
        /// up again here before the stored fields are filled in.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext c)
        {
            InitializeReferences();
        }

        #endregion

        #region GETTERS

        private void InitializeReferences()
        {
            m_Loader = SpherePictureLoader.Instance;
            m_Database = PictureDatabase.Instance;
        }

        public Texture2D GetImage() { return m_Image; }
        public Texture2D GetThumbnail() { return m_Thumbnail; }
        public string GetThumbnailPath() { return p_ThumbnailPath; }
        public float GetScalingFactor() { return m_ScalingFactor; }
        public string GetFolder() { return m_Folder; }
        public string GetName() { return m_Name; }

        #endregion

        #region SETTERS

        /// <summary>
        /// The completion callback is stored even when the image is already loaded, but in that
        /// case no load starts and the callback is not called.
        /// </summary>
        public void LoadImage(Action<float> progressCallback, Action<SpherePicture> completeCallback, bool makeNoLongerReadable)
        {
            m_LoadCompleteCallback = completeCallback;
            if (m_Image == null)
            {
                // A pending temporary path takes priority over the database path.
                string path = m_TemporaryPath ?? p_ImagePath;
                m_Loader.LoadImage(path, progressCallback, SetImage, makeNoLongerReadable);
            }
            else
            {
                Debug.LogWarning("Loading an already loaded image");
            }
        }

        private void SetImage(Texture2D image)
        {
            // After the first successful load the temporary path is dropped, so every later load
            // reads the file under the guid.
            m_TemporaryPath = null;
            // A second load started before the first finished replaces the first texture.
            if (m_Image != null)
            {
                GameObject.Destroy(m_Image);
            }
            m_Image = image;
            if (m_LoadCompleteCallback != null)
            {
                m_LoadCompleteCallback(this);
            }
        }

        private void TriggerCallback(Action<SpherePicture> callback)
        {
            callback(this);
        }

        public void AssignThumbnail(Texture2D texture)
        {
            m_Thumbnail = texture;
        }

        /// <summary>
        /// Set fromPreviousVersion to keep the current guid and skip writing the full image; only
        /// the thumbnail is then regenerated.
        /// </summary>
        public void PushImageToDatabase(bool fromPreviousVersion = false)
        {
            if (!fromPreviousVersion)
            {
                m_Guid = m_Database.GetNewPictureGUID();
            }

            try
            {
                // The scaling mode is a static setting, so it is set right before each Bilinear
                // call.
                TextureScale.s_ScalingMode = TextureScale.ScalingMode.Memory;
                Texture2D thumb = TextureScale.Bilinear(m_Image, s_ThumbnailSize.x, s_ThumbnailSize.y);
                File.WriteAllBytes(p_ThumbnailPath, thumb.EncodeToJPG());
                
                m_Thumbnail = thumb;
                // Apply with makeNoLongerReadable set to true releases the CPU copy. That is why
                // the encoding to JPG has to happen before it, for both textures.
                m_Thumbnail.Apply(false, true);

                if (!fromPreviousVersion)
                {
                    File.WriteAllBytes(p_ImagePath, m_Image.EncodeToJPG());
                }
                
                // The full image becomes unreadable only after the thumbnail and the full file
                // have been produced from it.
                m_Image.Apply(false, true);
            }
            catch (Exception e)
            {
                // Errors are only logged. The caller is not told, and a new guid may already be in
                // place without its files.
                Debug.LogError(e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Only the full texture is released. The thumbnail and the files on disk stay.
        /// </summary>
        public void UnloadImage()
        {
            GameObject.Destroy(m_Image);
            m_Image = null;
        }

        /// <summary>
        /// Textures are destroyed only when they are present. The image and thumbnail files are
        /// deleted from the paths built from the current guid.
        /// </summary>
        public void Destroy()
        {
            if (m_Image != null)
            {
                GameObject.Destroy(m_Image);
                m_Image = null;
            }

            if (m_Thumbnail != null)
            {
                GameObject.Destroy(m_Thumbnail);
                m_Thumbnail = null;
            }

            File.Delete(p_ImagePath);
            File.Delete(p_ThumbnailPath);
        }

        /// <summary>
        /// Every rename serializes the whole picture database again.
        /// </summary>
        public void SetName(string name)
        {
            m_Name = name;
            PictureDatabase.Instance.SerializeDatabase();
        }
    }
}
