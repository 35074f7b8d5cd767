// Stand-in for the Unity engine (not Unity's code): Camera, Canvas and CanvasGroup. No pixels are
// drawn: a renderer is not rebuilt. A camera projects orthographically for WorldToScreenPoint.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public partial class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture { get; set; }
        /// <summary>Stand-in only: how many times Render() was asked.</summary>
        public int renderCount { get; private set; }
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Object o in EngineLoop.FindAll(typeof(Camera), false)) if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        /// <summary>
        /// Only counts the call; Unity's Camera.Render draws the camera's view at once.
        /// </summary>
        public void Render() { renderCount++; }

        /// <summary>
        /// Always maps as an orthographic camera whose half-height is orthographicSize; Unity
        /// applies a perspective projection when the camera is not orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * pixelWidth, (local.y / halfH + 1f) * 0.5f * pixelHeight, local.z);
        }
    }

    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }
}
