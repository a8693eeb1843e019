using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// A segment of a One-line level, drawn as the stroke image line stretched between its two
    /// points. The same class is the rubber-band line that runs from the current point to the
    /// finger between ClickDown and ClickUp.
    /// </summary>
    public class OneLine_line : MonoBehaviour
    {
        /// <summary>
        /// 0 plain, 1 double (drawn twice), 2 one-way.
        /// </summary>
        public int type;
        public Image line;
        /// <summary>
        /// Child of line that marks where the arrow of a one-way segment sits.
        /// </summary>
        public GameObject arrows;

        private int drawCount;
        private bool isClicked;
        private Vector2 clickPosition;

        /// <summary>
        /// Sets the segment between position1 and position2 in the undrawn colour.
        /// </summary>
        public void InitLine(Color color, int index, int type, Vector2 position1, Vector2 position2)
        {
            this.type = type;
            drawCount = 0;
            line.color = color;
            Draw(position1, position2);
            line.gameObject.SetActive(true);
        }

        /// <summary>
        /// Marks one pass over the segment. A double segment is drawn half-transparent until its
        /// second pass.
        /// </summary>
        public void SetLine(Color color)
        {
            drawCount++;
            if (type == 1 && drawCount < 2)
            {
                color.a *= 0.5f;
            }
            line.color = color;
        }

        /// <summary>
        /// Takes back the last pass, or every pass when all is true.
        /// </summary>
        public void Reset(Color color, bool all)
        {
            if (all || drawCount <= 1)
            {
                drawCount = 0;
                line.color = color;
            }
            else
            {
                drawCount--;
                Color half = line.color;
                half.a *= 0.5f;
                line.color = half;
            }
        }

        /// <summary>
        /// Starts the rubber band at position (a point's local position).
        /// </summary>
        public void ClickDown(Vector3 position)
        {
            isClicked = true;
            clickPosition = position;
            Draw(clickPosition, clickPosition);
            line.gameObject.SetActive(true);
        }

        public void ClickUp()
        {
            isClicked = false;
            line.gameObject.SetActive(false);
        }

        public void Clear()
        {
            ClickUp();
        }

        private void Update()
        {
            if (!isClicked)
                return;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, Input.mousePosition, Camera.main, out localPoint))
            {
                Draw(clickPosition, localPoint);
            }
        }

        /// <summary>
        /// Centres the stroke between from and to, as long as their distance and turned along them.
        /// </summary>
        private void Draw(Vector2 from, Vector2 to)
        {
            Vector2 direction = to - from;
            RectTransform rect = line.rectTransform;
            rect.localPosition = (from + to) * 0.5f;
            rect.sizeDelta = new Vector2(direction.magnitude, rect.sizeDelta.y);
            rect.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        }
    }
}
