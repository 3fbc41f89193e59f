// Stand-in for EnhancedUI's EnhancedScroller (a recycling list view fed by a delegate): the library is not available here.
// Nothing is drawn, so every cell is built (not only the visible ones); the scroll position is kept in pixels.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        public enum ScrollDirectionEnum
        {
            Vertical,
            Horizontal
        }

        /// <summary>
        /// This stub has only the enum values this program uses; the library's TweenType and
        /// LoopJumpDirectionEnum have more.
        /// </summary>
        public enum TweenType
        {
            immediate
        }

        public enum LoopJumpDirectionEnum
        {
            Closest
        }

        public ScrollDirectionEnum scrollDirection;

        private IEnhancedScrollerDelegate cellDelegate;
        private ScrollRect scrollRect;
        private float scrollPosition;
        private readonly List<float> cellSizes = new List<float>();
        private readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();
        private readonly List<KeyValuePair<string, EnhancedScrollerCellView>> recycledCells = new List<KeyValuePair<string, EnhancedScrollerCellView>>();
        private readonly Dictionary<EnhancedScrollerCellView, string> poolKeys = new Dictionary<EnhancedScrollerCellView, string>();
        private bool reloading;
        private float? pendingReload;

        public IEnhancedScrollerDelegate Delegate
        {
            get { return cellDelegate; }
            set
            {
                cellDelegate = value;
                ReloadData();
            }
        }

        public ScrollRect ScrollRect
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        public float ScrollRectSize
        {
            get
            {
                RectTransform rt = (ScrollRect != null ? ScrollRect.transform : transform) as RectTransform;
                if (rt == null)
                {
                    return 0f;
                }
                return scrollDirection == ScrollDirectionEnum.Horizontal ? rt.rect.width : rt.rect.height;
            }
        }

        public float NormalizedScrollPosition
        {
            get
            {
                float scrollSize = ScrollSize;
                return scrollSize > 0f ? scrollPosition / scrollSize : 0f;
            }
        }

        private float ScrollSize
        {
            get
            {
                float content = 0f;
                foreach (float size in cellSizes)
                {
                    content += size;
                }
                return Mathf.Max(0f, content - ScrollRectSize);
            }
        }

        // The cells' parent: the ScrollRect's content (made, with a layout group, when missing), else the scroller itself.
        private Transform Container
        {
            get
            {
                if (ScrollRect == null)
                {
                    return transform;
                }
                if (ScrollRect.content == null)
                {
                    GameObject container = new GameObject("Container");
                    container.transform.SetParent(ScrollRect.transform, false);
                    ScrollRect.content = container.AddComponent<RectTransform>();
                }
                GameObject content = ScrollRect.content.gameObject;
                if (content.GetComponent<HorizontalLayoutGroup>() == null && content.GetComponent<VerticalLayoutGroup>() == null)
                {
                    if (scrollDirection == ScrollDirectionEnum.Horizontal)
                    {
                        content.AddComponent<HorizontalLayoutGroup>();
                    }
                    else
                    {
                        content.AddComponent<VerticalLayoutGroup>();
                    }
                }
                return ScrollRect.content;
            }
        }

        // Recycles the cells and asks the delegate for all of them again; scrollPositionFactor is the new normalized position.
        // A reload asked for while the cells are being built (by a cell's own event) runs at the end of the frame.
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            if (reloading)
            {
                pendingReload = scrollPositionFactor;
                return;
            }
            reloading = true;
            try
            {
                Rebuild(scrollPositionFactor);
            }
            finally
            {
                reloading = false;
            }
        }

        private void LateUpdate()
        {
            if (pendingReload.HasValue)
            {
                float factor = pendingReload.Value;
                pendingReload = null;
                ReloadData(factor);
            }
        }

        private void Rebuild(float scrollPositionFactor)
        {
            foreach (EnhancedScrollerCellView cell in activeCells)
            {
                if (cell != null && cell.active)
                {
                    cell.active = false;
                    cell.gameObject.SetActive(false);
                    recycledCells.Add(new KeyValuePair<string, EnhancedScrollerCellView>(PoolKey(cell), cell));
                }
            }
            activeCells.Clear();
            cellSizes.Clear();
            if (cellDelegate != null)
            {
                int count = cellDelegate.GetNumberOfCells(this);
                for (int i = 0; i < count; i++)
                {
                    cellSizes.Add(cellDelegate.GetCellViewSize(this, i));
                }
                Transform container = Container;
                for (int i = 0; i < count; i++)
                {
                    // Data and cell index are always equal here because this stub has no looping,
                    // unlike the library, whose looped cell indexes differ.
                    EnhancedScrollerCellView cell = cellDelegate.GetCellView(this, i, i);
                    if (cell == null)
                    {
                        continue;
                    }
                    cell.dataIndex = i;
                    cell.cellIndex = i;
                    cell.active = true;
                    cell.transform.SetParent(container, false);
                    cell.transform.SetAsLastSibling();
                    cell.gameObject.SetActive(true);
                    activeCells.Add(cell);
                }
            }
            scrollPosition = Mathf.Clamp01(scrollPositionFactor) * ScrollSize;
        }

        // A recycled cell made from a prefab with the same cellIdentifier, or a new instance of the prefab.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            string key = cellPrefab.cellIdentifier ?? string.Empty;
            recycledCells.RemoveAll(pair => pair.Value == null);
            int index = recycledCells.FindIndex(pair => pair.Key == key);
            EnhancedScrollerCellView cell;
            if (index >= 0)
            {
                cell = recycledCells[index].Value;
                recycledCells.RemoveAt(index);
                cell.transform.SetParent(Container, false);
            }
            else
            {
                cell = Instantiate(cellPrefab, Container);
                poolKeys[cell] = key;
            }
            cell.transform.SetAsLastSibling();
            cell.gameObject.SetActive(true);
            return cell;
        }

        private string PoolKey(EnhancedScrollerCellView cell)
        {
            return poolKeys.TryGetValue(cell, out string key) ? key : cell.cellIdentifier ?? string.Empty;
        }

        // Moves the scroll position so that the cell of dataIndex sits at scrollerOffset (0..1) of the view; no tween, no loop.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, Action jumpComplete, LoopJumpDirectionEnum loopJumpDirection)
        {
            float offset = 0f;
            for (int i = 0; i < dataIndex && i < cellSizes.Count; i++)
            {
                offset += cellSizes[i];
            }
            float cellSize = dataIndex >= 0 && dataIndex < cellSizes.Count ? cellSizes[dataIndex] : 0f;
            // useSpacing is ignored, so offsets are plain sums of cell sizes with no spacing or
            // padding. Only the stored position changes; the library also moves the ScrollRect's
            // content to it.
            scrollPosition = Mathf.Clamp(offset - scrollerOffset * ScrollRectSize + cellOffset * cellSize, 0f, ScrollSize);
            jumpComplete?.Invoke();
        }
    }
}
