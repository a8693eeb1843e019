/*
 * Draws a square board cell with UI images: a box shown when the cell cannot be painted, a line
 * image hidden at Init, and a border built from side strips and corner pieces. Init resets the
 * cell for reuse. It hides every border piece, clears the border record and caches the midpoints
 * of the four sides in the parent's local space. SetBorder then records each requested
 * BorderCornerStatus in cornerList and switches on the matching pieces, and ContainsCornerBorder
 * and ContainsBorder answer from that record. Init must run before SetBorder, since it undoes
 * every border shown so far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    [RequireComponent(typeof(RectTransform))]
    public class HitLineBlock : MonoBehaviour
    {
        /// <summary>
        /// Wall flags of a cell value above 1: that side of the cell is an edge of the board. Bit
        /// 1 is left for the plain paintable value 1.
        /// </summary>
        public const int UP = 2;
        public const int DOWN = 4;
        public const int LEFT = 8;
        public const int RIGHT = 16;

        /// <summary>
        /// Its localPosition and sizeDelta.x determine the cached side points.
        /// </summary>
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Image box;

        [SerializeField]
        private Image line;

        /// <summary>
        /// Parent of every border piece; HideAllBorder switches off all of its children.
        /// </summary>
        [SerializeField]
        private RectTransform border;


        /// <summary>
        /// Outer-corner pieces; SetBorder shows each one together with the two side strips it
        /// joins.
        /// </summary>
        [SerializeField]
        private Image right_up_outbend;
        [SerializeField]
        private Image left_up_outbend;
        [SerializeField]
        private Image right_down_outbend;
        [SerializeField]
        private Image left_down_outbend;

        /// <summary>
        /// Straight pieces on the left and right sides, each shown with that side's strip.
        /// </summary>
        [SerializeField]
        private Image right_up_straight;
        [SerializeField]
        private Image left_up_straight;
        [SerializeField]
        private Image right_down_straight;
        [SerializeField]
        private Image left_down_straight;

        /// <summary>
        /// Straight pieces on the top and bottom sides, each shown with that side's strip.
        /// </summary>
        [SerializeField]
        private Image up_right_straight;
        [SerializeField]
        private Image up_left_straight;
        [SerializeField]
        private Image down_right_straight;
        [SerializeField]
        private Image down_left_straight;

        /// <summary>
        /// Inner-corner pieces, each shown with a single side strip.
        /// </summary>
        [SerializeField]
        private Image left_up_insidebend;
        [SerializeField]
        private Image up_left_insidebend;
        [SerializeField]
        private Image right_up_insidebend;
        [SerializeField]
        private Image up_right_insidebend;

        /// <summary>
        /// Full side strips, switched on by whichever piece uses them.
        /// </summary>
        [SerializeField]
        private Image up;
        [SerializeField]
        private Image down;
        [SerializeField]
        private Image left;
        [SerializeField]
        private Image right;
        [SerializeField]
        private RectTransform borderRoot;

        private int id;
        /// <summary>
        /// Set only by Init and exposed read-only through canPaint.
        /// </summary>
        private bool _canPaint;
        /// <summary>
        /// Side midpoints fixed at Init; moving or resizing the cell afterwards does not update
        /// them.
        /// </summary>
        private Vector3 _downPos;
        private Vector3 _upPos;
        private Vector3 _leftPos;
        private Vector3 _rightPos;

        //角存储
        private List<BorderCornerStatus> cornerList = new List<BorderCornerStatus>();

        //初始化
        public void Init(int index, bool canPaint = true)
        {
            // Cleared first, so a reused cell keeps no border record from an earlier board.
            cornerList.Clear();
            id = index;
            HideAllBorder();
            this._canPaint = canPaint;
            box.gameObject.SetActive(!canPaint);
            line.gameObject.SetActive(false);
            // Example: a cell at local (0, 0) with sizeDelta.x 100 gets down (0, -50), up (0, 50),
            // left (-50, 0) and right (50, 0). The x size is used for the vertical points too, so
            // the cell is treated as square.
            _downPos = rectTransform.localPosition + Vector3.down * GetSideLength() * 0.5f;
            _upPos = rectTransform.localPosition + Vector3.up * GetSideLength() * 0.5f;
            _leftPos = rectTransform.localPosition + Vector3.left * GetSideLength() * 0.5f;
            _rightPos = rectTransform.localPosition + Vector3.right * GetSideLength() * 0.5f;
        }

        public float GetSideLength()
        {
            // sizeDelta.x equals the width only when the two horizontal anchors coincide; with
            // stretched anchors it is the difference from the parent's size.
            return rectTransform.sizeDelta.x;
        }

        //获取下侧的位置
        public Vector3 GetDownPointPosition()
        {
            return _downPos;
        }

        public Vector3 GetUpPointPosition()
        {
            return _upPos;
        }

        public Vector3 GetLeftPointPosition()
        {
            return _leftPos;
        }

        public Vector3 GetRightPointPosition()
        {
            return _rightPos;
        }

        public bool canPaint
        {
            get
            {
                return _canPaint;
            }
        }

        //判断是否包含外角边框
        public bool ContainsCornerBorder()
        {
            // Only the four outbend statuses count; inside bends and straight pieces return false.
            if (cornerList.Contains(BorderCornerStatus.left_down_outbend))
            {
                return true;
            }
            if (cornerList.Contains(BorderCornerStatus.left_up_outbend))
            {
                return true;
            }
            if (cornerList.Contains(BorderCornerStatus.right_down_outbend))
            {
                return true;
            }
            if (cornerList.Contains(BorderCornerStatus.right_up_outbend))
            {
                return true;
            }
            return false;
        }

        //判断是否包含特定类型的边框
        public bool ContainsBorder(BorderCornerStatus border)
        {
            return cornerList.Contains(border);
        }

        private void HideAllBorder()
        {
            // Passing true includes inactive children, and the array also holds border's own
            // RectTransform, so the loop switches border off too. The next step turns the
            // container back on while all its children stay hidden.
            RectTransform[] childArray = border.gameObject.GetComponentsInChildren<RectTransform>(true);
            foreach (RectTransform item in childArray)
            {
                item.gameObject.SetActive(false);
            }

            //需要激活才可以获取
            border.gameObject.SetActive(true);
        }

        public void SetBorder(BorderCornerStatus cornerstatus)
        {
            // Added even when already present; the record only grows until the next Init.
            cornerList.Add(cornerstatus);
            border.gameObject.SetActive(true);

            // Outbends switch on both side strips they meet, inside bends and straight pieces one
            // strip each, and down only the bottom strip. A status with no case here is still
            // recorded but shows no piece.
            switch (cornerstatus)
            {
                case BorderCornerStatus.left_up_outbend:
                    left_up_outbend.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    left.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.left_down_outbend:
                    left_down_outbend.gameObject.SetActive(true);
                    down.gameObject.SetActive(true);
                    left.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.right_up_outbend:
                    right_up_outbend.gameObject.SetActive(true);
                    right.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.right_down_outbend:
                    right_down_outbend.gameObject.SetActive(true);
                    right.gameObject.SetActive(true);
                    down.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.left_up_insidebend:
                    left_up_insidebend.gameObject.SetActive(true);
                    left.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.right_up_insidebend:
                    right_up_insidebend.gameObject.SetActive(true);
                    right.gameObject.SetActive(true);
                    break;

                case BorderCornerStatus.up_left_insidebend:
                    up_left_insidebend.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    break;

                case BorderCornerStatus.up_right_insidebend:
                    up_right_insidebend.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    break;

                case BorderCornerStatus.left_up_straight:
                    left_up_straight.gameObject.SetActive(true);
                    left.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.left_down_straight:
                    left_down_straight.gameObject.SetActive(true);
                    left.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.right_up_straight:
                    right_up_straight.gameObject.SetActive(true);
                    right.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.right_down_straight:
                    right_down_straight.gameObject.SetActive(true);
                    right.gameObject.SetActive(true);
                    break;

                case BorderCornerStatus.up_left_straight:
                    up_left_straight.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.down_left_straight:
                    down_left_straight.gameObject.SetActive(true);
                    down.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.up_right_straight:
                    up_right_straight.gameObject.SetActive(true);
                    up.gameObject.SetActive(true);
                    break;
                case BorderCornerStatus.down_right_straight:
                    down_right_straight.gameObject.SetActive(true);
                    down.gameObject.SetActive(true);
                    break;

                case BorderCornerStatus.down:
                    down.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
