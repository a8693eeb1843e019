// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system of Unity's UI on a
// touch screen. Each frame it takes the host's finger, finds the topmost raycast target under it
// and sends pointer down/up/click/enter/exit and drag events up the hierarchy, as Unity's input
// module does. Turning the EventSystem's object off stops all UI input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public readonly List<GameObject> hovered = new List<GameObject>();
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour { }
    public abstract class BaseInputModule : UIBehaviour { }
    /// <summary>
    /// Has an empty body, because EventSystem.Update itself turns the finger into UI events. So UI
    /// events flow even with no input module present, whereas in Unity an EventSystem with no input
    /// module sends none.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule { }

    public static class ExecuteEvents
    {
        static bool Handles<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);

        public static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (Component c in target.components.ToArray())
                if (Handles<T>(c)) { any = true; call((T)(object)c); }
            return any;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root?.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(Handles<T>)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, call);
            return handler;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        const float DragThreshold = 10;
        PointerEventData pointer;

        protected override void OnEnable() => current = this;

        protected override void OnDisable()
        {
            if (current == this) current = null;
            pointer = null;
        }

        /// <summary>The raycast targets under a screen point, topmost first.</summary>
        public static List<GameObject> RaycastAll(Vector2 screenPoint)
        {
            // Static and taking only a screen point, unlike Unity's EventSystem.RaycastAll, an
            // instance method that fills a list of RaycastResult from a PointerEventData. Hits are
            // ranked by the canvas's sorting order, then by later place in the hierarchy walk.
            var hits = new List<(int order, int index, GameObject go)>();
            int index = 0;
            foreach (GameObject root in Runtime.Roots.ToArray())
                Walk(root.transform, screenPoint, null, false, hits, ref index);
            return hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index).Select(h => h.go).ToList();
        }

        static void Walk(Transform t, Vector2 point, Canvas canvas, bool clipped, List<(int, int, GameObject)> hits, ref int index)
        {
            GameObject go = t.gameObject;
            if (!go.activeFlag || go.destroyed) return;
            if (go.GetComponent<Canvas>() is Canvas c && c.enabled && (canvas == null || c.overrideSorting)) canvas = c;
            bool inside = RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, point);
            if (go.GetComponent<RectMask2D>() is RectMask2D r && r.enabled)
                clipped |= !inside;
            index++;
            // Any enabled Graphic with raycastTarget under an enabled canvas can be hit here, even
            // if no GraphicRaycaster is on that canvas. In Unity, a canvas without a raycaster
            // gets no UI hits.
            if (canvas != null && !clipped && inside && go.GetComponent<Graphic>() is Graphic gr && gr.enabled && gr.raycastTarget)
                hits.Add((canvas.sortingOrder, index, go));
            foreach (Transform child in t.children.ToArray()) Walk(child, point, canvas, clipped, hits, ref index);
        }

        protected virtual void Update()
        {
            if (current != this) return;
            Touch? finger = Input.finger;
            if (!finger.HasValue) return;
            Touch touch = finger.Value;
            if (touch.phase == TouchPhase.Began) pointer = new PointerEventData { pressPosition = touch.position, eligibleForClick = true };
            if (pointer == null) return;
            pointer.delta = touch.position - pointer.position;
            pointer.position = touch.position;
            if (touch.phase == TouchPhase.Stationary) return;
            GameObject hit = RaycastAll(touch.position).FirstOrDefault();
            if (touch.phase == TouchPhase.Began) Press(hit);
            else if (touch.phase == TouchPhase.Moved) Move(hit);
            else Release(hit);
        }

        void Press(GameObject hit)
        {
            PointerEventData p = pointer;
            HandleEnterExit(p, hit);
            GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(p));
            p.pointerPress = press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
        }

        void Move(GameObject hit)
        {
            PointerEventData p = pointer;
            HandleEnterExit(p, hit);
            if (p.pointerDrag == null) return;
            if (!p.dragging && (p.position - p.pressPosition).magnitude >= DragThreshold)
            {
                ExecuteEvents.Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
                p.dragging = true;
                if (p.pointerPress != p.pointerDrag)
                {
                    ExecuteEvents.Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                    p.eligibleForClick = false;
                    p.pointerPress = null;
                }
            }
            if (p.dragging) ExecuteEvents.Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
        }

        void Release(GameObject hit)
        {
            PointerEventData p = pointer;
            pointer = null;
            ExecuteEvents.Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            if (p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick)
                ExecuteEvents.Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(p));
            if (p.dragging) ExecuteEvents.Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            HandleEnterExit(p, null);
        }

        static void HandleEnterExit(PointerEventData p, GameObject newEnter)
        {
            if (newEnter == p.pointerEnter && newEnter != null) return;
            var newChain = new List<GameObject>();
            for (Transform t = newEnter?.transform; t != null; t = t.parent) newChain.Add(t.gameObject);
            foreach (GameObject old in p.hovered.ToArray())
            {
                if (newChain.Contains(old)) continue;
                if (old != null) ExecuteEvents.Execute<IPointerExitHandler>(old, h => h.OnPointerExit(p));
                p.hovered.Remove(old);
            }
            p.pointerEnter = newEnter;
            foreach (GameObject go in newChain)
            {
                if (p.hovered.Contains(go)) continue;
                ExecuteEvents.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(p));
                p.hovered.Add(go);
            }
        }
    }
}
