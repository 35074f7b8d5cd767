namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// A platform's native features, reached through PrimitiveNative.
    /// </summary>
    public interface IPrimitiveNativePlatform
    {
        IPN_CameraAndGallery CameraAndGallery { get; }
        IPN_Popups Popups { get; }
    }
}
