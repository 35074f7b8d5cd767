// Stand-in for the Unity engine (not Unity's code): the event system. No graphics are drawn, so a
// raycast finds the raycast-target graphics whose rect holds the point and whose raycaster is enabled, the last drawn first; the host
// example delivers taps to objects by name through ExecuteEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public abstract partial class AbstractEventData
    {
    }

    public partial class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule;
    }

    public enum PointerInputButton { Left }

    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public PointerInputButton button { get; set; }
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public int depth;
    }

    public abstract partial class BaseRaycaster : UIBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = (EventSystem)Object.FindObjectOfType(typeof(EventSystem));
                return s_Current;
            }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>Every active raycast-target graphic whose screen rect holds the position, the
        /// last drawn (later in the hierarchy) first.</summary>
        public void RaycastAll(PointerEventData eventDataPointer, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<KeyValuePair<List<int>, RaycastResult>>();
            foreach (Object o in EngineLoop.FindAll(typeof(UI.Graphic), false))
            {
                var g = (UI.Graphic)o;
                if (!g.enabled || !g.raycastTarget || !(g.transform is RectTransform rt)) continue;
                // The nearest raycaster above the graphic casts for it; a disabled one blocks it.
                UI.GraphicRaycaster caster = g.GetComponentInParent<UI.GraphicRaycaster>();
                if (caster != null && !caster.enabled) continue;
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                // A camera canvas's corners are in world units: its camera maps them to pixels.
                Transform root = rt;
                while (root.parent is RectTransform) root = root.parent;
                Camera camera = ((RectTransform)root).CanvasCamera;
                if (camera != null) for (int i = 0; i < 4; i++) corners[i] = camera.WorldToScreenPoint(corners[i]);
                Vector2 p = eventDataPointer.position;
                if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
                    hits.Add(new KeyValuePair<List<int>, RaycastResult>(DrawOrder(g.transform), new RaycastResult { gameObject = g.gameObject }));
            }
            hits.Sort((a, b) => CompareDrawOrder(b.Key, a.Key));
            for (int i = 0; i < hits.Count; i++)
            {
                RaycastResult r = hits[i].Value;
                r.depth = hits.Count - i;
                raycastResults.Add(r);
            }
        }

        /// <summary>The sibling indices from the root down: a parent is drawn before its children,
        /// and a sibling before the next one.</summary>
        private static List<int> DrawOrder(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static int CompareDrawOrder(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }
    }

    public static partial class ExecuteEvents
    {
        /// <summary>Calls the handler on each component of the object that implements it; returns
        /// whether any did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) { functor(handler, eventData); any = true; }
            return any;
        }

        /// <summary>The first object from target up its parents that handles T.</summary>
        public static GameObject GetEventHandler<T>(GameObject target) where T : IEventSystemHandler
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        public static readonly Action<IPointerClickHandler, BaseEventData> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly Action<IPointerDownHandler, BaseEventData> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly Action<IPointerUpHandler, BaseEventData> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
    }
}
