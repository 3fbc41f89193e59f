/*
 * Feeds an EnhancedScroller with inventory items filtered by category, power-up type, rarity,
 * factory flag and, for parts, element. UpdateByData wraps each ItemInfo in a data object grouped
 * by item type. UpdateCategory then sets the filters and rebuilds curItemsData, which the scroller
 * reads through the delegate methods. For parts, the elements panel selection calls
 * OnChangeElement, which filters again by element. One item at a time is selected, toggled by
 * clicks and reported through onItemSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class DynamicInventoryListPanel : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField]
    protected DynamicInventoryListItem itemPrefab;
    [SerializeField]
    protected EnhancedScroller scroller;
    [SerializeField]
    protected Text noItemsLabel;
    [SerializeField]
    protected ElementsPanel elementsPanel;

    /// <summary>
    /// Rarity and factory filters applied by both list rebuilds: common items, non-common items,
    /// and items with OnFactory set.
    /// </summary>
    [SerializeField]
    protected bool showCommon = true;
    [SerializeField]
    protected bool showNotCommon = true;
    [SerializeField]
    protected bool showOnRoboFactory = true;

    private IDictionary<EItemType, IList<ItemInfo>> itemsData;
    /// <summary>
    /// Every wrapped item grouped by type. curItemsData holds references to the same objects, so
    /// IsSelected stays set across filtering until UpdateByData builds new wrappers.
    /// </summary>
    protected Dictionary<EItemType, List<DynamicInventoryListItemData>> fullItemsData = new Dictionary<EItemType, List<DynamicInventoryListItemData>>();
    private EItemType currentCategory;
    protected List<DynamicInventoryListItemData> curItemsData = new List<DynamicInventoryListItemData>();
    protected EElementType selectedElement = EElementType.Unknown;
    protected DynamicInventoryListItemData selectedItemData;
    public event Action<DynamicInventoryListItemData> onItemSelected;
    
    /// <summary>
    /// Default cell size; Start replaces it with the item prefab's width, and every cell uses that
    /// one size.
    /// </summary>
    private float cellSize = 300;
    private EPowerUpType currentPowerUpType = EPowerUpType.Unknown;

    public EItemType CurrentCategory
    {
        get { return currentCategory; }
    }

    public EPowerUpType CurrentPowerUpType
    {
        get { return currentPowerUpType; }
    }

    private void Start()
    {
        if (elementsPanel != null)
        {
            elementsPanel.SetOnSelectCallback(OnChangeElement);
        }

        cellSize = itemPrefab.GetComponent<RectTransform>().rect.width;
        scroller.Delegate = this;
    }

    private void Update()
    {

    }

    public void SetSelectItem(string itemDataId)
    {
        // Find returns null when no item has this id, and OnItemClicked then clears the current
        // selection.
        OnItemClicked(curItemsData.Find(x => x.ItemData.ItemId == itemDataId));
    }

    public void UpdateByData(IDictionary<EItemType, IList<ItemInfo>> newItemsData, EItemType categoryType, EPowerUpType powerUpType, bool selectFirst = true)
    {
        itemsData = newItemsData;
        curItemsData.Clear();
        fullItemsData.Clear();
        foreach (KeyValuePair<EItemType, IList<ItemInfo>> itemsByType in itemsData)
        {
            var typedItemsList = new List<DynamicInventoryListItemData>();
            fullItemsData.Add(itemsByType.Key, typedItemsList);

            foreach (ItemInfo itemInfo in itemsByType.Value)
            {
                var itemData = new DynamicInventoryListItemData();
                itemData.ItemData = itemInfo;
                typedItemsList.Add(itemData);
            }
        }

        // An Unknown category means keep the current category and power-up type but rebuild from
        // the new data.
        if (categoryType == EItemType.Unknown)
        {
            UpdateCategory(currentCategory, currentPowerUpType);
        }
        else
        {
            UpdateCategory(categoryType, powerUpType);
        }

        // With selectFirst, the first visible item is selected. The wrappers are new, so this
        // click selects rather than toggles off.
        if (selectFirst && curItemsData.Count > 0)
        {
            OnItemClicked(curItemsData[0]);
        }
    }

    public void UpdateCategory(EItemType categoryType, EPowerUpType powerUpType)
    {
        // Unknown is ignored, leaving the current category, filters and list unchanged.
        if (categoryType == EItemType.Unknown)
        {
            return;
        }

        // The element picker is shown only for parts.
        if (elementsPanel != null)
        {
            if (categoryType == EItemType.Parts)
            {
                elementsPanel.gameObject.SetActive(true);
            }
            else
            {
                elementsPanel.gameObject.SetActive(false);
            }
        }

        currentCategory = categoryType;
        currentPowerUpType = powerUpType;
        UpdateItemsList();

        // For parts this applies the element filter again and replaces the list just built; for
        // other categories OnChangeElement returns at once.
        if (elementsPanel != null)
        {
            OnChangeElement(elementsPanel.SelectedElement, elementsPanel.SelectedElement);
        }
    }

    private void UpdateItemsList()
    {
        curItemsData.Clear();
        List<DynamicInventoryListItemData> typedItemsList = null;
        if (fullItemsData.TryGetValue(currentCategory, out typedItemsList))
        {
            foreach (DynamicInventoryListItemData typedItemData in typedItemsList)
            {
                // Power-ups must also match the current power-up type; the item is cast to
                // PowerUpInfo to read it.
                if (currentCategory == EItemType.PowerUp)
                {
                    PowerUpInfo powerUpItemData = typedItemData.ItemData as PowerUpInfo;
                    if (powerUpItemData.PowerUpType != currentPowerUpType)
                    {
                        continue;
                    }
                }

                // For example, a Common item is skipped when showCommon is false, and a Rare one
                // when showNotCommon is false.
                if (typedItemData.ItemData.Rarity == ERarityType.Common && !showCommon)
                {
                    continue;
                }

                if (typedItemData.ItemData.Rarity != ERarityType.Common && !showNotCommon)
                {
                    continue;
                }

                if (typedItemData.ItemData.OnFactory && !showOnRoboFactory)
                {
                    continue;
                }

                curItemsData.Add(typedItemData);

            }

        }
        // The "no items" label shows when the filtered list is empty, and the scroller reloads
        // from curItemsData.
        noItemsLabel.gameObject.SetActive(curItemsData.Count <= 0);
        scroller.ReloadData();
    }

    public void SetElement(EElementType element)
    {
        if (elementsPanel != null)
        {
            elementsPanel.SetElement(element);
        }
    }

    protected void OnChangeElement(EElementType prevElementType, EElementType elementType)
    {
        // Element changes only matter for parts; other categories keep their list.
        if (currentCategory != EItemType.Parts)
        {
            return;
        }

        List<DynamicInventoryListItemData> typedItemsList = null;
        curItemsData.Clear();

        if (fullItemsData.TryGetValue(currentCategory, out typedItemsList))
        {
            foreach (DynamicInventoryListItemData typedItemData in typedItemsList)
            {
                PartsInfo partsInfo = typedItemData.ItemData as PartsInfo;
                // Items that are not PartsInfo are left out of the parts list.
                if (partsInfo == null)
                {
                    continue;
                }

                // Applies the same rarity and factory filters as UpdateItemsList, combined in one
                // condition.
                if ((partsInfo.Rarity == ERarityType.Common ? !showCommon : !showNotCommon) || (partsInfo.OnFactory && !showOnRoboFactory))
                {
                    continue;
                }

                // Element Unknown shows parts of every element.
                if (partsInfo.Element == elementType || elementType == EElementType.Unknown)
                {
                    curItemsData.Add(typedItemData);
                }

            }

        }
        noItemsLabel.gameObject.SetActive(curItemsData.Count <= 0);
        scroller.ReloadData();
    }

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
        // Cell views come from the scroller's pool, so the click handler and data are set again
        // each time a view is reused.
        DynamicInventoryListItem cellView = scroller.GetCellView(itemPrefab) as DynamicInventoryListItem;
        cellView.OnClicked = OnItemClicked;
        cellView.name = "Cell " + dataIndex.ToString();
        cellView.UpdateByData(curItemsData[dataIndex]);
        return cellView;
    }

    /// <summary>
    /// Toggles selection. With A selected, clicking B clears A and selects B; clicking A again
    /// clears A, leaves nothing selected and reports null.
    /// </summary>
    private void OnItemClicked(DynamicInventoryListItemData item)
    {
        if (selectedItemData != null)
        {
            selectedItemData.IsSelected = false;
            selectedItemData.Refresh();
        }

        if (selectedItemData != item)
        {
            selectedItemData = item;
            if (selectedItemData != null)
            {
                selectedItemData.IsSelected = true;
                selectedItemData.Refresh();
            }
        }
        else
        {
            selectedItemData = null;
        }

        onItemSelected.SafeInvoke(selectedItemData);
    }


}
