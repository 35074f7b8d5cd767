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
            // float.Parse follows the current culture, so a comma decimal separator changes how
            // "0.5" parses.
            scalingFactor = float.Parse(raw[1]);
        }
    }
}
