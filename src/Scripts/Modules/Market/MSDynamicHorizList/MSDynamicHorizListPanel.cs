/*
 * Fills a horizontal EnhancedScroller with robot-part market items, filtered by the element chosen
 * in an optional ElementsPanel. UpdateByData wraps each item in a new data object in
 * fullItemsData. OnChangeElement then rebuilds curItemsData from that list and reloads the
 * scroller, which calls the delegate methods below for the count, size and views. The panel tracks
 * one selected data object: on selection it flips the IsSelected flags and calls Refresh so the
 * bound cells redraw their rings. Start must run before the scroller asks for cells, because it
 * assigns the delegate and measures the cell width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using Talnotor.Extensions;

public class MSDynamicHorizListPanel : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region Fields

    [SerializeField]
    protected MSDynamicHorizListItem itemPrefab;

    [SerializeField]
    protected EnhancedScroller scroller;

    [SerializeField]
    protected Text noItemsLabel;

    [SerializeField]
    protected ElementsPanel elementsPanel;

    protected MSDynamicHorizListItemData selectedItemData;

    protected List<MSDynamicHorizListItemData> fullItemsData = new List<MSDynamicHorizListItemData>();
    protected List<MSDynamicHorizListItemData> curItemsData = new List<MSDynamicHorizListItemData>();

    #endregion


    #region Events

    public event Action<MSDynamicHorizListItemData> onItemSelected;

    #endregion

    /// <summary>
    /// This default width applies only until Start measures the prefab.
    /// </summary>
    private float cellSize = 300;

    #region Unity lifecycle

    private void Start()
    {
        if (elementsPanel != null)
        {
            elementsPanel.SetOnSelectCallback(OnChangeElement);
        }

        // Every cell gets the prefab's width; GetCellViewSize returns this one value for every
        // index.
        cellSize = this.itemPrefab.GetComponent<RectTransform>().rect.width;

        scroller.Delegate = this;
    }

    private void Update()
    {

    }

    #endregion

    #region Methods

    public void UpdateByData(List<MarketItem> marketItemsList, bool selectFirst = true)
    {
        fullItemsData.Clear();
        curItemsData.Clear();

        if (marketItemsList != null)
        {
            foreach (MarketItem marketItem in marketItemsList)
            {
                MSDynamicHorizListItemData item = new MSDynamicHorizListItemData();
                item.ItemData = marketItem;
                fullItemsData.Add(item);
            }
        }

        // Without an elements panel the filter is Unknown, which keeps every robot-part item.
        EElementType element = elementsPanel != null ? elementsPanel.SelectedElement : EElementType.Unknown;
        this.OnChangeElement(element, element);

        if (selectFirst && curItemsData.Count > 0)
        {
            // The data objects were just recreated, so the previous selection is a different
            // object. The click path therefore deselects it and selects the first filtered item.
            this.OnItemClicked(curItemsData[0]);
        }
    }

    protected void OnChangeElement(EElementType prevElementType, EElementType elementType)
    {
        curItemsData.Clear();

        foreach(MSDynamicHorizListItemData itemData in fullItemsData)
        {
            // Entries that are not RobotPartMarketItem are dropped, even when the filter is
            // Unknown.
            RobotPartMarketItem partItem = itemData.ItemData as RobotPartMarketItem;
            if (partItem == null)
            {
                continue;
            }

            if (partItem.ElementType == elementType || elementType == EElementType.Unknown)
            {
                curItemsData.Add(itemData);
            }
        }

        this.noItemsLabel.gameObject.SetActive(curItemsData.Count <= 0);
        // The reload must come after curItemsData is rebuilt, because the scroller reads the count
        // and the cell data from it.
        this.scroller.ReloadData();
    }

    #endregion

    #region IEnhancedScrollerDelegate methods

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return curItemsData.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Views are pooled, so the click handler and the data are reassigned each time a view is
        // handed out.
        MSDynamicHorizListItem cellView = scroller.GetCellView(itemPrefab) as MSDynamicHorizListItem;

        cellView.OnClicked = OnItemClicked;
        cellView.name = "Cell " + dataIndex.ToString();
        cellView.UpdateByData(this.curItemsData[dataIndex]);

        return cellView;
    }

    #endregion

    #region Events handlers

    private void OnItemClicked(MSDynamicHorizListItemData item)
    {
        // Clicking the item that is already selected skips the flag changes but still raises
        // onItemSelected. A null item clears the selection.
        if (this.selectedItemData != item)
        {
            if (this.selectedItemData != null)
            {
                this.selectedItemData.IsSelected = false;
                this.selectedItemData.Refresh();
            }

            this.selectedItemData = item;

            if (this.selectedItemData != null)
            {
                this.selectedItemData.IsSelected = true;
                this.selectedItemData.Refresh();
            }
        }

        onItemSelected.SafeInvoke(this.selectedItemData);
    }

    #endregion
}
