/*
 * Camera helpers that turn a named layer on or off in the culling mask and map a world point to
 * screen coordinates divided by the camera's pixel size.
 */
using DorreMex.Framework.Extensions;
using UnityEngine;

namespace DorreMex.Framework.Extensions
{
    public static class CameraExtensions
    {
        public static void AddCulling(this Camera c, string maskName)
        {
            c.cullingMask |= 1 << LayerMask.NameToLayer(maskName);
        }
        public static void RemoveCulling(this Camera c, string maskName)
        {
            c.cullingMask &= ~(1 << LayerMask.NameToLayer(maskName));
        }

        public static Vector2 GetNormalizedScreenPosition(this Camera c, Vector3 position)
        {
            Vector3 screenPos = c.WorldToScreenPoint(position);
            // A point at the center of the view gives (0.5, 0.5); points off screen fall outside 0
            // to 1.
            return new Vector2(screenPos.x / c.pixelWidth, screenPos.y / c.pixelHeight);
        }
    }
}
