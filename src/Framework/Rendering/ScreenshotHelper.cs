using System;
using System.Collections;
using DorreMex.Framework.Math;
using UnityEngine;

namespace DorreMex.Framework.Rendering
{/// <summary>
 /// Class to handle screenshot operations with different resolutions
 /// </summary>
    public class ScreenshotHelper
    {
        /// <summary>
        /// Available screenshot methods
        /// </summary>
        public enum ScreenshotMethod
        {
            /// <summary>
            /// Sacar screenshot a una nueva render texture aplicando las cameras
            /// </summary>
            CamerasToRenderTexture,

            /// <summary>
            /// Sacar screenshot a una textura a partir de los pixeles de la pantalla
            /// </summary>
            ReadScreenToTexture
        }

        /// <summary>
        /// An IEnumerator method to take a screenshot
        /// </summary>
        /// <param name="resolution">The required resolution</param>
        /// <param name="method">Method to apply</param>
        /// <param name="screenshotAction">action to apply to the screenshot</param>
        /// <returns></returns>
        public static IEnumerator TakeScreenshot(IntVector2 resolution, ScreenshotMethod method,
                                                 Action<Texture2D> screenshotAction)
        {
            // Reading the screen must wait until rendering for the frame has finished.
            yield return new WaitForEndOfFrame();
            Texture2D screenshot = null;
            switch (method)
            {
                case ScreenshotMethod.CamerasToRenderTexture:
                    screenshot = CamerasToRenderTexture(resolution);
                    break;
                case ScreenshotMethod.ReadScreenToTexture:
                    screenshot = ReadScreenToTexture(resolution);
                    break;
                default:
                    throw new Exception("Unknown screenshot method");
            }

            screenshotAction.Invoke(screenshot);
        }

        private static Texture2D CamerasToRenderTexture(IntVector2 resolution)
        {
            int x = resolution.x;
            int y = resolution.y;

            RenderTexture renderTexture = new RenderTexture(x, y, 24);
            RenderTexture activeRenderTexture = RenderTexture.active;

            Camera[] cameras = Camera.allCameras;

            bool[] camerasMissingTarget = new bool[cameras.Length];

            // Only cameras with no target are pointed at the temporary texture, and only they are
            // restored later.
            for (int index = 0; index < cameras.Length; index++)
            {
                Camera camera = cameras[index];
                if (camera.targetTexture == null)
                {
                    camerasMissingTarget[index] = true;

                    camera.targetTexture = renderTexture;
                }
            }

            for (int index = 0; index < cameras.Length; index++)
            {
                Camera camera = cameras[index];
                if (camera.enabled)
                {
                    // Cameras render in Camera.allCameras order, so overlapping output follows
                    // that order rather than depth.
                    camera.Render();
                }
            }


            // ReadPixels reads from the active render texture, so it is switched here and restored
            // afterwards.
            RenderTexture.active = renderTexture;
            Texture2D image = new Texture2D(x, y, TextureFormat.RGB24, false);
            // Apply uploads the read pixels to the GPU copy, as the screen method does.
            image.ReadPixels(new Rect(0, 0, x, y), 0, 0);
            image.Apply();

            for (int index = 0; index < cameras.Length; index++)
            {
                if (camerasMissingTarget[index])
                {
                    cameras[index].targetTexture = null;
                }
            }

            RenderTexture.active = activeRenderTexture;
            // Release frees GPU memory; the RenderTexture object itself is destroyed too.
            renderTexture.Release();
            UnityEngine.Object.Destroy(renderTexture);
            
            return image;
        }

        private static Texture2D ReadScreenToTexture(IntVector2 resolution)
        {
            int x = resolution.x;
            int y = resolution.y;

            Texture2D image = new Texture2D(x, y, TextureFormat.RGB24, false);
            // Reads from the lower-left screen corner, so a resolution larger than the screen
            // reads outside it.
            image.ReadPixels(new Rect(0, 0, x, y), 0, 0);
            image.Apply();
          
            return image;
        }
    }
}
