// Stand-in for EnhancedUI's EnhancedScrollerCellView (a recyclable cell of the scroller): the library is not available here.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;

        [System.NonSerialized]
        public int dataIndex;

        [System.NonSerialized]
        public int cellIndex;

        [System.NonSerialized]
        public bool active;

        public virtual void RefreshCellView()
        {
        }
    }

    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }
}
