/*
 * Fills a vertical EnhancedScroller with market items. InApp entries use the in-app prefab, and
 * everything else uses the regular prefab. UpdateByData wraps each item in a new data object,
 * toggles the empty label and reloads the scroller, which then pulls the count, size and cells
 * from the delegate methods. Unlike the horizontal panel it keeps no selection state and simply
 * forwards clicks through onItemSelected. Start assigns the delegate and measures the height from
 * the regular prefab, so cells from both prefabs get that one height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using Talnotor.Extensions;

public class MSDynamicVertListPanel : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region Fields

    [SerializeField]
    protected MSDynamicVertListItem itemPrefab;
    [SerializeField]
    protected MSDynamicVertListItem inappItemPrefab;

    [SerializeField]
    protected EnhancedScroller scroller;

    [SerializeField]
    protected Text noItemsLabel;

    protected List<MSDynamicHorizListItemData> curItemsData = new List<MSDynamicHorizListItemData>();

    #endregion

    #region Events

    public event Action<MSDynamicHorizListItemData> onItemSelected;

    #endregion

    /// <summary>
    /// This default height applies only until Start measures the regular prefab.
    /// </summary>
    private float cellSize = 560;

    #region Unity lifecycle

    private void Start()
    {
        cellSize = this.itemPrefab.GetComponent<RectTransform>().rect.height;
        scroller.Delegate = this;
    }

    private void Update()
    {

    }

    #endregion

    #region Methods

    public void UpdateByData(List<MarketItem> marketItemsList, bool selectFirst = true)
    {
        curItemsData.Clear();

        if (marketItemsList != null)
        {
            foreach (MarketItem marketItem in marketItemsList)
            {
                MSDynamicHorizListItemData item = new MSDynamicHorizListItemData();
                item.ItemData = marketItem;
                curItemsData.Add(item);
            }
        }

        this.noItemsLabel.gameObject.SetActive(curItemsData.Count <= 0);
        this.scroller.ReloadData();

        // With selectFirst, the first entry is reported through onItemSelected right after the
        // reload, with no click.
        if (selectFirst && curItemsData.Count > 0)
        {
            this.OnItemClicked(curItemsData[0]);
        }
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
        MSDynamicVertListItem cellView = null;

        // The prefab is chosen per row, so in-app and regular entries can be mixed in one list.
        if (curItemsData[dataIndex].ItemData.VGType == EVGType.InApp)
        {
            cellView = scroller.GetCellView(inappItemPrefab) as MSDynamicVertListInappItem;
        }
        else
        {
            cellView = scroller.GetCellView(itemPrefab) as MSDynamicVertListItem;
        }

        cellView.OnClicked = OnItemClicked;
        cellView.name = "Cell " + dataIndex.ToString();
        cellView.UpdateByData(this.curItemsData[dataIndex]);

        return cellView;
    }

    #endregion

    #region Events handlers

    private void OnItemClicked(MSDynamicHorizListItemData item)
    {
        onItemSelected.SafeInvoke(item);
    }

    #endregion
}
