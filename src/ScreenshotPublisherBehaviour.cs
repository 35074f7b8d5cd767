/*
 * Declares a parameterless delegate type and a static field of it, unassigned here.
 */
using UnityEngine;
using UnityEngine.UI;
using DorreMex.Framework.DebugTools;

public class ScreenshotPublisherBehaviour : MonoBehaviour
{

    public delegate void BatchScreenshots();
    public static BatchScreenshots s_BatchScreenshotsMethod;
}
