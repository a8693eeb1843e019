// Stand-in for the Unity engine's UI (UnityEngine.UI): graphics, text, buttons, the input field,
// the scroll view and the layout groups. Nothing is drawn: each component keeps what the game sets,
// graphics are the raycast targets of the EventSystem, and the layout groups place their children
// once a frame as Unity's layout does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>A fade of what is drawn; the colour itself is left as it is, and nothing is drawn here.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        /// <summary>
        /// Image does not override this, so it does nothing for images here, unlike Unity, where
        /// Image.SetNativeSize sizes the rect to the sprite's pixel size.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

        static float CharWidth(char c, int size) => c > 0x2E80 ? size : size * 0.55f;

        /// <summary>The width of the longest line, measured with fixed character widths.</summary>
        public float preferredWidth => m_Text.Split('\n').Select(l => l.Sum(c => CharWidth(c, m_FontSize))).DefaultIfEmpty(0).Max();

        /// <summary>The height of the text wrapped to the rect's width.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float w = line.Sum(c => CharWidth(c, m_FontSize));
                    lines += width <= 0 ? 1 : Math.Max(1, (int)Math.Ceiling(w / width));
                }
                return lines * m_FontSize * 1.2f;
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// Only the interactable flag is read here. Unity also returns false when an enclosing
        /// CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                // Unity enables or disables the placeholder graphic component; this stub activates
                // or deactivates the placeholder's whole GameObject.
                if (placeholder != null) placeholder.gameObject.SetActive(v == "");
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>What the keyboard does: the text is typed, then editing ends.</summary>
        internal void Type(string value)
        {
            text = value;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform View => viewport != null ? viewport : (RectTransform)transform;

        float Normalized(int axis)
        {
            Rect view = View.rect, c = content.rect;
            float hidden = axis == 0 ? c.width - view.width : c.height - view.height;
            if (hidden <= 0) return 0;
            float contentMin = (axis == 0 ? content.localPosition.x + c.xMin : content.localPosition.y + c.yMin);
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            Rect view = View.rect, c = content.rect;
            float hidden = axis == 0 ? c.width - view.width : c.height - view.height;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x = view.xMin - value * hidden - c.xMin;
            else p.y = view.yMin - value * hidden - c.yMin;
            content.localPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }

        public float verticalNormalizedPosition { get { return Normalized(1); } set { SetNormalized(1, Mathf.Clamp01(value)); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(Normalized(0), Normalized(1)); }
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        /// <summary>The content follows the finger within its bounds.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Unity's default elastic movement lets content pass its bounds and keeps moving it by
            // inertia after release. Here each drag step is clamped to the bounds, and motion
            // stops with the finger.
            if (content == null) return;
            Rect view = View.rect, c = content.rect;
            if (vertical && c.height > view.height)
            {
                float hidden = c.height - view.height;
                verticalNormalizedPosition = Normalized(1) - eventData.delta.y / hidden;
            }
            if (horizontal && c.width > view.width)
            {
                float hidden = c.width - view.width;
                SetNormalized(0, Mathf.Clamp01(Normalized(0) - eventData.delta.x / hidden));
            }
        }
    }

    public class RectMask2D : UIBehaviour { }
    public class GraphicRaycaster : BaseRaycaster { }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's default reference resolution is 800x600, and Unity scales the canvas from these
        /// fields. Nothing in this class does.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(720, 1280);
        public float matchWidthOrHeight;
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }
        public FitMode verticalFit;
    }

    /// <summary>Places the active children from the top left, in order, once a frame.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        static LayoutGroup()
        {
            Runtime.OnFrame(LayoutAll);
        }

        internal static void LayoutAll()
        {
            foreach (LayoutGroup g in Object.FindObjectsOfType<LayoutGroup>())
                if (g.enabled) g.Layout();
        }

        protected List<RectTransform> Children =>
            transform.children.Where(t => t.gameObject.activeSelf).Cast<RectTransform>().ToList();

        protected void Place(RectTransform child, float left, float top, Vector2 size)
        {
            child.anchorMin = child.anchorMax = new Vector2(0, 1);
            child.sizeDelta = size;
            child.anchoredPosition = new Vector2(left + size.x * child.pivot.x, -top - size.y * (1 - child.pivot.y));
        }

        protected void Fit(float width, float height)
        {
            // In Unity a ContentSizeFitter resizes its object by itself and also fits
            // horizontally. Here it acts only through a layout group on the same object, and only
            // vertically.
            if (!(GetComponent<ContentSizeFitter>() is ContentSizeFitter f) || !f.enabled) return;
            var rt = (RectTransform)transform;
            Vector2 size = rt.sizeDelta;
            if (f.verticalFit == ContentSizeFitter.FitMode.PreferredSize) size.y = height;
            rt.sizeDelta = size;
        }

        /// <summary>The offset that centres or right-aligns a row of the given free width.</summary>
        protected float AlignOffset(float free)
        {
            // Only the column of childAlignment counts: left adds 0, centre adds half the free
            // width and right adds all of it. With 100 free, that gives 0, 50 and 100. Unity also
            // aligns vertically, which this stub does not.
            return Math.Max(0, free) * ((int)childAlignment % 3) / 2f;
        }

        internal abstract void Layout();
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        internal override void Layout()
        {
            Rect area = ((RectTransform)transform).rect;
            List<RectTransform> children = Children;
            float top = padding.top;
            foreach (RectTransform child in children)
            {
                Vector2 size = child.sizeDelta;
                Place(child, padding.left + AlignOffset(area.width - padding.horizontal - size.x), top, size);
                top += size.y + spacing;
            }
            Fit(area.width, top + padding.bottom - (children.Count > 0 ? spacing : 0));
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;

        internal override void Layout()
        {
            Rect area = ((RectTransform)transform).rect;
            List<RectTransform> children = Children;
            int columns = Math.Max(1, (int)((area.width - padding.horizontal + spacing.x) / (cellSize.x + spacing.x)));
            float rowWidth = Math.Min(columns, children.Count) * (cellSize.x + spacing.x) - spacing.x;
            float left = padding.left + AlignOffset(area.width - padding.horizontal - rowWidth);
            for (int i = 0; i < children.Count; i++)
                Place(children[i], left + (i % columns) * (cellSize.x + spacing.x), padding.top + (i / columns) * (cellSize.y + spacing.y), cellSize);
            int rows = (children.Count + columns - 1) / columns;
            Fit(area.width, padding.vertical + rows * (cellSize.y + spacing.y) - (rows > 0 ? spacing.y : 0));
        }
    }
}
