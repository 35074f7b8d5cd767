using UnityEngine;

namespace DorreMex.Framework.Rendering
{
    /// <summary>
    /// I made this class for a WORLD SPACE LAYER (3d) UI animation, using an line render as the animation curve.
    /// It worked well except the sorting layer of the trail renderer was not working,
    /// so I had to create this kind of hack.
    /// </summary>
    [RequireComponent(typeof(TrailRenderer))]
    public class TrailRendererSortingLayer : MonoBehaviour
    {
        public    string        m_SortingLayer = "Default";
        public    int           m_SortingOrder;
        TrailRenderer m_Renderer;

        public void Awake()
        {
            m_Renderer = GetComponent<TrailRenderer>();

            // Sets the sorting layer and order once in code because the trail renderer did not use
            // the layer otherwise; later field changes are not applied.
            m_Renderer.sortingLayerName = m_SortingLayer;
            m_Renderer.sortingOrder = m_SortingOrder;
        }
    }
}
