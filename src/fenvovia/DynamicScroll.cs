using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// A vertical list of many items drawn with the few rows that fit in the view. The rows are
    /// copies of a template; when the list scrolls, they move down the content and the owner
    /// refills them: onMove gets the 0-based index of the first row's item and the rows in order.
    /// </summary>
    public class DynamicScroll : MonoBehaviour
    {
        [SerializeField]
        ScrollRect _scrollRect;
        /// <summary>
        /// The row template, anchored and pivoted at the top of the content.
        /// </summary>
        [SerializeField]
        GameObject _item;

        List<GameObject> _pool = new List<GameObject>();
        GameObject[] _rows = new GameObject[0];
        int _count;
        int _startIndex;
        UnityAction<int, GameObject[]> _onMove;
        GameObject _listenObj;
        UnityAction<bool> _onVisibleChanged;

        float ItemHeight
        {
            get { return ((RectTransform)_item.transform).rect.height; }
        }

        void OnEnable()
        {
            _scrollRect.onValueChanged.AddListener(OnScroll);
        }

        void OnDisable()
        {
            _scrollRect.onValueChanged.RemoveListener(OnScroll);
        }

        public void Init(int count, UnityAction<int, GameObject[]> onMove)
        {
            _count = count;
            _onMove = onMove;
            RectTransform content = _scrollRect.content;
            content.sizeDelta = new Vector2(content.sizeDelta.x, count * ItemHeight);
            content.anchoredPosition = Vector2.zero;

            // One row more than the view holds, so a row is ready as the list moves.
            RectTransform view = _scrollRect.viewport != null ? _scrollRect.viewport : (RectTransform)_scrollRect.transform;
            int rowCount = Mathf.Min(count, Mathf.CeilToInt(view.rect.height / ItemHeight) + 1);
            while (_pool.Count < rowCount)
            {
                _pool.Add(Instantiate(_item, content));
            }
            _rows = new GameObject[rowCount];
            for (int i = 0; i < _pool.Count; i++)
            {
                _pool[i].SetActive(i < rowCount);
                if (i < rowCount)
                {
                    _rows[i] = _pool[i];
                }
            }
            _startIndex = -1;
            OnScroll(Vector2.zero);
        }

        /// <summary>
        /// Reports whether the row is wholly in view, now and as the list scrolls, until the rows
        /// are refilled.
        /// </summary>
        public void SetListenObj(GameObject row, UnityAction<bool> onVisibleChanged)
        {
            _listenObj = row;
            _onVisibleChanged = onVisibleChanged;
        }

        void OnScroll(Vector2 position)
        {
            if (_onMove == null)
            {
                return;
            }
            float offset = _scrollRect.content.anchoredPosition.y;
            int startIndex = Mathf.Clamp(Mathf.FloorToInt(offset / ItemHeight), 0, _count - _rows.Length);
            if (startIndex != _startIndex)
            {
                _startIndex = startIndex;
                for (int i = 0; i < _rows.Length; i++)
                {
                    ((RectTransform)_rows[i].transform).anchoredPosition = new Vector2(0, -(startIndex + i) * ItemHeight);
                }
                _listenObj = null;
                _onMove(startIndex, _rows);
            }
            if (_listenObj != null)
            {
                RectTransform view = _scrollRect.viewport != null ? _scrollRect.viewport : (RectTransform)_scrollRect.transform;
                float top = ((RectTransform)_listenObj.transform).anchoredPosition.y + offset;
                _onVisibleChanged(top <= 0 && top - ItemHeight >= -view.rect.height);
            }
        }
    }
}
