using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// Answer to a gallery request with the picked file's path; path is null when the user
    /// cancelled or on error, and error is empty unless the platform reported one.
    /// </summary>
    public delegate void GalleryPathCallback(string path, float scalingFactor, string error);

    /// <summary>
    /// Answer to a gallery request with the picked image loaded into a texture; texture is null
    /// when the user cancelled or on error.
    /// </summary>
    public delegate void GalleryTextureCallback(Texture2D texture, float scalingFactor, string error);

    /// <summary>
    /// Picking a picture from the device's gallery.
    /// </summary>
    public interface IPN_CameraAndGallery
    {
        void AskPictureFromGallery(GalleryPathCallback callback);
        void AskPictureFromGallery(GalleryTextureCallback callback);
        void SetMaxImageSize(int max);
        float GetPictureLoadingProgress();
        void DismissTemporaryResource();
    }
}
