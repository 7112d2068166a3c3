// Stand-in for EnhancedUI's EnhancedScroller: asks its delegate for the count, sizes and cell views, recycles cells by identifier.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView cellView);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        internal int cellIndex;
        internal int dataIndex;
        internal bool active;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        private IEnhancedScrollerDelegate _delegate;
        private readonly List<EnhancedScrollerCellView> _activeCellViews = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledCellViews = new List<EnhancedScrollerCellView>();
        private readonly List<float> _cellViewSizes = new List<float>();
        private ScrollRect _scrollRect;
        private bool _reloadData;

        public CellViewInstantiated cellViewInstantiated;

        /// <summary>A new delegate's cells are loaded on the next frame unless ReloadData runs first.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get => _delegate;
            set
            {
                _delegate = value;
                _reloadData = true;
            }
        }

        public ScrollRect ScrollRect
        {
            get
            {
                if (_scrollRect == null) _scrollRect = GetComponent<ScrollRect>() ?? gameObject.AddComponent<ScrollRect>();
                return _scrollRect;
            }
        }

        /// <summary>0 at the first cell, 1 at the end of the list.</summary>
        public float NormalizedScrollPosition { get; private set; }

        private Transform Container => ScrollRect.content != null ? (Transform)ScrollRect.content : transform;

        /// <summary>Recycles every cell, then asks the delegate for the count, each size and each cell view in data order, and stacks the cells by their sizes.</summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            _reloadData = false;
            RecycleAll();
            _cellViewSizes.Clear();
            // The factor is only stored and clamped. Unlike EnhancedScroller, which scrolls the
            // ScrollRect to that position on reload, this leaves the ScrollRect where it is.
            NormalizedScrollPosition = Mathf.Clamp01(scrollPositionFactor);
            if (_delegate == null) return;
            int count = _delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
                _cellViewSizes.Add(_delegate.GetCellViewSize(this, i));
            float offset = 0;
            // Every cell is built at once, one for each data index. EnhancedScroller creates only
            // the cells in view and reuses them while scrolling, so here cellIndex always equals
            // dataIndex.
            for (int i = 0; i < count; i++)
            {
                float cellOffset = offset;
                offset += _cellViewSizes[i];
                var cellView = _delegate.GetCellView(this, i, i);
                if (cellView == null) continue;
                cellView.dataIndex = i;
                cellView.cellIndex = i;
                cellView.active = true;
                cellView.transform.SetParent(Container, false);
                cellView.transform.SetAsLastSibling();
                if (cellView.transform is RectTransform rect)
                    rect.anchoredPosition = new Vector2(0, -cellOffset);
                cellView.gameObject.SetActive(true);
                _activeCellViews.Add(cellView);
            }
        }

        /// <summary>A recycled cell with the prefab's identifier, or a new copy of the prefab.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var cellView = _recycledCellViews.Find(c => c != null && c.cellIdentifier == cellPrefab.cellIdentifier);
            if (cellView != null)
            {
                _recycledCellViews.Remove(cellView);
                // A cell being filled is active.
                cellView.gameObject.SetActive(true);
                return cellView;
            }
            cellView = Instantiate(cellPrefab, Container);
            cellView.gameObject.name = cellPrefab.gameObject.name;
            cellViewInstantiated?.Invoke(this, cellView);
            return cellView;
        }

        public EnhancedScrollerCellView GetCellViewAtDataIndex(int dataIndex)
        {
            return _activeCellViews.Find(c => c != null && c.dataIndex == dataIndex);
        }

        /// <summary>Destroys every cell, active and recycled.</summary>
        public void ClearAll()
        {
            foreach (var cellView in _activeCellViews.Concat(_recycledCellViews))
            {
                if (cellView == null) continue;
                cellView.gameObject.SetActive(false);
                Destroy(cellView.gameObject);
            }
            _activeCellViews.Clear();
            _recycledCellViews.Clear();
            _cellViewSizes.Clear();
        }

        private void Update()
        {
            if (_reloadData && _delegate != null)
                ReloadData(NormalizedScrollPosition);
        }

        private void RecycleAll()
        {
            foreach (var cellView in _activeCellViews)
            {
                if (cellView == null) continue;
                cellView.active = false;
                cellView.gameObject.SetActive(false);
                _recycledCellViews.Add(cellView);
            }
            _activeCellViews.Clear();
        }
    }
}
