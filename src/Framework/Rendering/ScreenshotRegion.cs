using System.Collections;
using UnityEngine;
using Rect = UnityEngine.Rect;

namespace DorreMex.Framework.Rendering
{
    /// <summary>
    /// Utility component for generating screen shots
    /// </summary>
    public class ScreenshotRegion : MonoBehaviour
    {
        private Texture2D m_Texture;
        private Rect      m_ScreenshotRect;

        /// <summary>
        /// Generates an image of the element taking into account pivot, position and anchor
        /// </summary>
        /// <returns>A texture2d with a screenshot of the region defined by the current element</returns>

        public Texture2D TakeScreenshot()
        {
            // The rectangle and texture are computed once; later layout or screen-size changes are
            // not picked up.
            if (m_Texture == null)
            {
                RectTransform rt = (RectTransform) transform;
                Vector3[] corners = new Vector3[4];
                //From world to screen with any render mode
                rt.GetWorldCorners(corners);
                
                Canvas canvas = GetComponentInParent<Canvas>();
                // Maps the world corners to pixels through the canvas camera, with its position and
                // projection; in Overlay mode the world corners are already in pixels.
                if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
                {
                    Camera cam = canvas.worldCamera;
                    for (int i = 0; i < 4; i++)
                    {
                        corners[i] = cam.WorldToScreenPoint(corners[i]);
                    }
                }
                
                // Corner 0 is bottom-left and corner 2 is top-right, so w and h come out positive.
                int x = (int) corners[0].x;
                int y = (int) corners[0].y;
                int w = (int) corners[2].x - x;
                int h = (int) corners[2].y - y;

                m_ScreenshotRect = new Rect(x, y, w, h);
                m_Texture = new Texture2D(w, h, TextureFormat.RGBA32, false);
            }

            m_Texture.ReadPixels(m_ScreenshotRect, 0, 0);
            m_Texture.Apply();

            return m_Texture;
        }

        public IEnumerator TakeScreenshotWithCallback(System.Action<Texture2D> callback)
        {
            // TakeScreenshot uses ReadPixels, which needs the frame fully rendered.
            yield return new WaitForEndOfFrame();
            var screenshot = TakeScreenshot();          
            callback.Invoke(screenshot);
        }
    }
}
