/*
 * Connects Android gallery picking to Unity callbacks. A pick request stores one of two callbacks,
 * clears the other, and calls the native AskPictureFromGallery. The native side answers later
 * through the private AP_Gallery handlers. When a path callback is set, it receives the picked
 * path and scale directly. Otherwise the file is read through a WWW request, and a coroutine
 * decodes it into a Texture2D for the texture callback. Cancel and error results go to whichever
 * callback is set, with a null result and a scale of 1.
 */
using System.Collections;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public class AP_CameraAndGallery : APFeature, IPN_CameraAndGallery
    {
        public override string m_FeatureName => "CameraAndGallery";

        private GalleryPathCallback m_GalleryPathCallback;
        private GalleryTextureCallback m_GalleryTextureCallback;

        private WWW m_TextureRequest;

        public void AskPictureFromGallery(GalleryPathCallback callback)
        {
            // Only one callback is kept per pick. The handlers choose the path route when this
            // field is non-null, so the texture callback is cleared here.
            m_GalleryPathCallback = callback;
            m_GalleryTextureCallback = null;
            m_Object.Call("AskPictureFromGallery");
        }

        public void AskPictureFromGallery(GalleryTextureCallback callback)
        {
            m_GalleryPathCallback = null;
            m_GalleryTextureCallback = callback;
            m_Object.Call("AskPictureFromGallery");
        }

        public void SetMaxImageSize(int max)
        {
            m_Object.Call("SetMaxImageSize", max);
        }

        public float GetPictureLoadingProgress()
        {
            return m_TextureRequest.progress;
        }

        public void DismissTemporaryResource()
        {
            m_Object.Call("DismissTemporaryResource");
        }

        #region Native callbacks

        private void AP_GalleryCallback(string data)
        {
            string path;
            float scalingFactor;
            // The data holds the path and scale separated by '*'. For example, "img.jpg*0.5" gives
            // the path img.jpg and a scale of 0.5.
            PN_CameraAndGallery.ExtractGalleryCallbackInfo(data, out path, out scalingFactor);
            if (m_GalleryPathCallback != null)
            {
                m_GalleryPathCallback(path, scalingFactor, string.Empty);

            }
            else
            {
                // The request is kept in a field so GetPictureLoadingProgress can report on it
                // while the coroutine waits.
                m_TextureRequest = new WWW("file:///" + path);
                StartCoroutine(LoadGalleryImageIntoTexture(m_TextureRequest, scalingFactor));
            }
        }

        private void AP_GalleryCallbackCanceled(string data)
        {
            if (m_GalleryPathCallback != null)
            {
                m_GalleryPathCallback(null, 1f, string.Empty);
            }
            else
            {
                m_GalleryTextureCallback(null, 1f, string.Empty);
            }
        }

        private void AP_GalleryCallbackError(string data)
        {
            if (m_GalleryPathCallback != null)
            {
                m_GalleryPathCallback(null, 1f, data);
            }
            else
            {
                m_GalleryTextureCallback(null, 1f, data);
            }
        }

        #endregion

        

        private IEnumerator LoadGalleryImageIntoTexture(WWW request, float scalingFactor)
        {
            // Waits until the file read finishes before decoding into the texture. The request is
            // this pick's own, so a later pick replacing m_TextureRequest does not change it.
            yield return request;
            // A file that could not be read is reported as an error, with no texture.
            if (!string.IsNullOrEmpty(request.error))
            {
                m_GalleryTextureCallback(null, 1f, request.error);
                yield break;
            }
            // The 2x2 size is only a starting size, because LoadImageIntoTexture resizes the
            // texture to the decoded image.
            Texture2D result = new Texture2D(2, 2, TextureFormat.RGB24, false);
            request.LoadImageIntoTexture(result);
            result.Apply(false, false);
            m_GalleryTextureCallback(result, scalingFactor, string.Empty);
        }
    }
}
