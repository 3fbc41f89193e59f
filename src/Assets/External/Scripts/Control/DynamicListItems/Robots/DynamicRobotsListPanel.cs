/*
 * Shows a scrollable list of robots and keeps a single selection over it. UpdateList wraps the
 * allowed robots in fresh DynamicListRobotData objects in fullRobotItemsData. An element filter,
 * driven by the optional ElementsPanel, copies the matching subset into curRobotItemsData and
 * reloads the scroller, which then asks this class for the count, sizes and cell views. Clicks
 * from cells return to OnItemClicked, which moves the highlight by changing flags and calling
 * Refresh, and then announces the selection through onItemSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;

public class DynamicRobotsListPanel : MonoBehaviour, IEnhancedScrollerDelegate {
    [SerializeField] protected DynamicRobotsListItem itemPrefab;
    [SerializeField] protected EnhancedScroller scroller;
    [SerializeField] protected ElementsPanel elementsPanel;
    /// <summary>
    /// UpdateList drops robots whose site is not in this list; by default only Player sites pass.
    /// </summary>
    [SerializeField] protected List<ESiteType> allowedSites = new List<ESiteType>() {ESiteType.Player};

    public event Action<DynamicListRobotData> onItemSelected;
    public DynamicListRobotData SelectedItemData => selectedItemData;
    public List<DynamicListRobotData> AllRobotItemsData => fullRobotItemsData;

    protected List<DynamicListRobotData> fullRobotItemsData = new List<DynamicListRobotData>();
    protected List<DynamicListRobotData> curRobotItemsData  = new List<DynamicListRobotData>();
    protected EElementType               selectedElement    = EElementType.Unknown;
    protected DynamicListRobotData       selectedItemData;
    protected DynamicRobotsListItem      overridedItemPrefab;
    /// <summary>
    /// Every cell gets this size, taken from the prefab's RectTransform width.
    /// </summary>
    private   float                      cellSize = 300;

    protected virtual void Awake() {
        if (elementsPanel != null) {
            // Uses the two-argument overload, which ignores the previous element.
            elementsPanel.SetOnSelectCallback(OnSelectedElementChanged);
        }

        overridedItemPrefab = itemPrefab;
        cellSize = overridedItemPrefab.GetComponent<RectTransform>().rect.width;
    }

    // Use this for initialization
    void Start() {
        // Once the delegate is set, the scroller calls GetNumberOfCells, GetCellViewSize and
        // GetCellView.
        scroller.Delegate = this;
    }

    // Update is called once per frame
    void Update() {}

    public DynamicListRobotData GetItemData(string id) {
        // Searches all robots, not only the filtered ones, and returns null when no robot has the
        // id.
        return fullRobotItemsData.Find(x => x.RobotData.Id == id);
    }

    public void SetRestriction(IEnumerable<ESiteType> sites) {
        allowedSites = new List<ESiteType>(sites);
    }

    public virtual void SetListItemPrefab(DynamicRobotsListItem prefab) {
        // A null prefab is ignored; a new prefab and its size apply from the next scroller reload.
        if (prefab != null) {
            overridedItemPrefab = prefab;
            cellSize = overridedItemPrefab.GetComponent<RectTransform>().rect.width;
        }
    }

    public virtual void UpdateList(List<Robot> robotsDataList) {
        // Nulls are removed along with disallowed sites, so later code reads RobotData without
        // checks.
        robotsDataList = robotsDataList.FindAll(x=>x != null && allowedSites.Contains(x.Site.SiteType));

        curRobotItemsData.Clear();
        fullRobotItemsData.Clear();

        foreach (var robot in robotsDataList) {
            // New wrappers start enabled, interactible and not highlighted, so old flags are not
            // carried over.
            var robotData = new DynamicListRobotData {RobotData = robot};
            fullRobotItemsData.Add(robotData);
        }

        // Reapplies the current filter, which also reloads the scroller.
        OnSelectedElementChanged(selectedElement);
    }

    public void SelectItem(string robotId)
    {
        var data = fullRobotItemsData.Find(x => x.RobotData.Id == robotId);
        // An unknown id yields null, which OnItemClicked ignores; the id of the selected item
        // toggles it off.
        OnItemClicked(data);
    }
    
    /// <summary>
    /// Clears the highlight without raising onItemSelected.
    /// </summary>
    public void UnselectItem()
    {
        if (selectedItemData != null) {
            if (selectedItemData.IsHighlighted) {
                selectedItemData.IsHighlighted = false;
                selectedItemData.Refresh();
            }
            selectedItemData = null;
        }
    }

    protected void OnSelectedElementChanged(EElementType prevElementType, EElementType elementType) {
        OnSelectedElementChanged(elementType);
    }

    protected virtual void OnSelectedElementChanged(EElementType selected) {
        selectedElement = selected;
        // Unknown means no filter: Fire keeps only Fire robots, while Unknown keeps every robot.
        curRobotItemsData = fullRobotItemsData.Where(x => x.RobotData.Element == selected || selected == EElementType.Unknown).ToList();
        scroller.ReloadData();
    }

    protected virtual void OnItemClicked(DynamicListRobotData selected) {
        if (selected == null) {
            return;
        }

        if (selectedItemData != null) {
            selectedItemData.IsHighlighted = false;
            selectedItemData.Refresh();
        }

        // Clicking the selected item again deselects it, and the event then reports null.
        if (selectedItemData == selected) {
            selectedItemData = null;
        } else {
            selectedItemData = selected;
            selectedItemData.IsHighlighted = true;
            selectedItemData.Refresh();
        }

        onItemSelected?.SafeInvoke(selectedItemData);
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return curRobotItemsData.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        return cellSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        // The scroller returns a recycled or new view; OnClicked is assigned, so reused views
        // never collect duplicate handlers.
        var cellView = scroller.GetCellView(overridedItemPrefab) as DynamicRobotsListItem;
        cellView.OnClicked = OnItemClicked;
        cellView.name      = "Cell " + dataIndex;
        cellView.UpdateByData(curRobotItemsData[dataIndex]);
        return cellView;
    }
}
