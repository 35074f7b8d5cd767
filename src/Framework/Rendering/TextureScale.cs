using UnityEngine;

namespace DorreMex.Framework.Rendering
{
    /// <summary>
    /// Scales textures on the CPU into a new readable texture, leaving the source as it is.
    /// </summary>
    public class TextureScale
    {
        public enum ScalingMode
        {
            /// <summary>
            /// Reads the source pixels once and builds the result in memory.
            /// </summary>
            Memory,
        }

        public static ScalingMode s_ScalingMode = ScalingMode.Memory;

        public static Texture2D Bilinear(Texture2D source, int width, int height)
        {
            Color[] sourcePixels = source.GetPixels();
            int sourceWidth = source.width;
            int sourceHeight = source.height;
            Color[] result = new Color[width * height];

            for (int y = 0; y < height; y++)
            {
                // Pixel centres are mapped onto the source, so the borders sample the border
                // pixels rather than beyond them.
                float sy = Mathf.Clamp((y + 0.5f) * sourceHeight / height - 0.5f, 0, sourceHeight - 1);
                int y0 = Mathf.FloorToInt(sy);
                int y1 = Mathf.Min(y0 + 1, sourceHeight - 1);
                float fy = sy - y0;
                for (int x = 0; x < width; x++)
                {
                    float sx = Mathf.Clamp((x + 0.5f) * sourceWidth / width - 0.5f, 0, sourceWidth - 1);
                    int x0 = Mathf.FloorToInt(sx);
                    int x1 = Mathf.Min(x0 + 1, sourceWidth - 1);
                    float fx = sx - x0;
                    Color bottom = Color.Lerp(sourcePixels[y0 * sourceWidth + x0], sourcePixels[y0 * sourceWidth + x1], fx);
                    Color top = Color.Lerp(sourcePixels[y1 * sourceWidth + x0], sourcePixels[y1 * sourceWidth + x1], fx);
                    result[y * width + x] = Color.Lerp(bottom, top, fy);
                }
            }

            Texture2D scaled = new Texture2D(width, height, TextureFormat.RGB24, false);
            scaled.SetPixels(result);
            scaled.Apply();
            return scaled;
        }
    }
}
