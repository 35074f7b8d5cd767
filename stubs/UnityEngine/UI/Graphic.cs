// Stand-in for the Unity engine (not Unity's code): the UI graphics. Nothing is drawn; they keep
// what is shown (text, sprite, texture, colour, fill) for the host and tests to read.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// LowerCenter is 1 here and 7 in Unity.
    /// </summary>
    public enum TextAnchor { UpperLeft, LowerCenter }
}

namespace UnityEngine.UI
{
    public partial class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() { currentVertCount = 0; }
    }

    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// Empty here, while in Unity these queue a rebuild.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get; set; }
    }

    public partial class Image : MaskableGraphic
    {
        /// <summary>
        /// Filled is the only type and has value 0, so a new Image is Filled here; in Unity it is
        /// Simple.
        /// </summary>
        public enum Type { Filled }
        public enum FillMethod { Horizontal, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public Type type { get; set; }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public partial class GraphicRaycaster : BaseRaycaster { }
}
