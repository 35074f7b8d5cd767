using System.Globalization;

namespace DorreMex.Framework.NativeTools
{
    public static class PN_CameraAndGallery
    {
        public static void ExtractGalleryCallbackInfo(string data, out string path, out float scalingFactor)
        {
            // Expects "path*scale", for example "img.jpg*0.5"; a path containing '*' would split
            // wrongly.
            string[] raw = data.Split('*');
            path = raw[0];
            // The plugin writes the scale with a decimal point, so it is read the same way
            // whatever the device culture.
            scalingFactor = float.Parse(raw[1], CultureInfo.InvariantCulture);
        }
    }
}
