/*
 * Manages a pooled, scrollable list of InventoryListItem entries for one item category at a time.
 * UpdateByData stores a dictionary of items per type, and UpdateCategory picks the category and
 * power-up subtype. UpdateItemsList then fills reused or newly instantiated entries, and for parts
 * the ElementsPanel filter hides entries whose element does not match. Clicks toggle selectedItem
 * through OnItemClick and report it to the callback from SetOnItemSelectCallback, while
 * SetSelectItem selects by ItemId without firing that callback.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class InventoryListPanel : MonoBehaviour
{
    [SerializeField] protected GameObject itemPrefab = null;
    [SerializeField] protected ScrollRect scrollRect = null;
    [SerializeField] protected Text noItemsLabel = null;
    [SerializeField] protected ElementsPanel elementsPanel;
    
    /// <summary>
    /// Keyed by item type; UpdateByData must set it before UpdateItemsList reads it.
    /// </summary>
    private IDictionary<EItemType, IList<ItemInfo>> itemsData = null;
    /// <summary>
    /// Pool of entries created so far. It only grows, and entries past the current item count are
    /// cleared and hidden rather than destroyed.
    /// </summary>
    private List<InventoryListItem> inventoryItemsList = new List<InventoryListItem>();
    private InventoryListSelectAction selectItemCallback = null;
    private EItemType currentCategory;
    private EPowerUpType currentPowerUpType = EPowerUpType.Unknown;

    private InventoryListItem selectedItem = null;

    public EItemType CurrentCategory
    {
        get
        {
            return currentCategory;
        }
    }

    public EPowerUpType CurrentPowerUpType
    {
        get
        {
            return currentPowerUpType;
        }
    }
    
    public virtual void Start ()
    {
        // Element changes in the elements panel rerun the parts filter.
        elementsPanel.SetOnSelectCallback(OnChangeElement);
    }

	private void Update ()
    {
	}

    public void SetSelectItem(ItemInfo itemData)
    {
        if (selectedItem != null)
        {
            selectedItem.IsSelected = false;
            selectedItem = null;
        }

        if (itemData != null)
        {
            // Entries are matched by ItemId, so the first entry with that id becomes selected; no
            // match leaves nothing selected.
            var item = inventoryItemsList.Find(x => x.ItemData != null && x.ItemData.ItemId == itemData.ItemId);

            if (item != null)
            {
                item.IsSelected = true;
                selectedItem = item;
            }
        }
    }

    public void SetOnItemSelectCallback(InventoryListSelectAction callback)
    {
        selectItemCallback = callback;
    }

    public void UpdateByData(IDictionary<EItemType, IList<ItemInfo>> newItemsData, EItemType categoryType, EPowerUpType powerUpType, bool selectFirst = true)
    {
        itemsData = newItemsData;

        // Unknown keeps the current category and subtype and only reloads the data.
        if (categoryType == EItemType.Unknown)
        {
            UpdateCategory(currentCategory, currentPowerUpType);
        }
        else
        {
            UpdateCategory(categoryType, powerUpType);
        }

        if (selectFirst)
        {
            // Acts as a click on the first visible entry and reports it to the select callback.
            // With no visible entry, Find returns null and the callback receives null.
            OnItemClick(inventoryItemsList.Find(x => x.gameObject.activeSelf == true));
        }
    }

    public void UpdateCategory(EItemType categoryType, EPowerUpType powerUpType)
    {
        // Unknown is ignored, leaving the list and the stored category as they were.
        if (categoryType == EItemType.Unknown)
        {
            return;
        }

        if (categoryType == EItemType.Parts)
        {
            elementsPanel.gameObject.SetActive(true);
        }
        else
        {
            elementsPanel.gameObject.SetActive(false);
        }

        currentCategory = categoryType;
        currentPowerUpType = powerUpType;

        UpdateItemsList();

        // Reapplies the current element filter to the freshly filled list; for categories other
        // than parts it returns at once.
        OnChangeElement(elementsPanel.SelectedElement, elementsPanel.SelectedElement);
    }

    public void SetElement(EElementType element)
    {
        elementsPanel.SetElement(element);
    }

    protected void OnChangeElement(EElementType prevElementType, EElementType elementType)
    {
        if (currentCategory != EItemType.Parts)
        {
            return;
        }

        int shown = 0;
        foreach (var inventoryItem in inventoryItemsList)
        {
            // Entries whose data is not PartsInfo, including cleared entries with null data, keep
            // their current visibility.
            PartsInfo partInfo = inventoryItem.ItemData as PartsInfo;

            if (partInfo == null)
            {
                continue;
            }

            // Unknown shows every part. For example, three parts with one matching give shown 1
            // and hide the label, and none matching shows the label.
            if (partInfo.Element == elementType || elementType == EElementType.Unknown)
            {
                inventoryItem.gameObject.SetActive(true);
                shown++;
            }
            else
            {
                inventoryItem.gameObject.SetActive(false);
            }
        }

        noItemsLabel.gameObject.SetActive(shown <= 0);
    }

    private void UpdateItemsList()
    {
        int num = 0;

        if (itemsData.ContainsKey(currentCategory))
        {
            IList<ItemInfo> items = itemsData[currentCategory];

            foreach (var item in items)
            {
                // For power-ups, only items of the current subtype are listed; the cast result is
                // used unchecked, so every item under PowerUp must be a PowerUpInfo.
                if (currentCategory == EItemType.PowerUp)
                {
                    PowerUpInfo puInfo = item as PowerUpInfo;

                    if (puInfo.PowerUpType != currentPowerUpType)
                    {
                        continue;
                    }
                }

                // Pooled entries are reused in order, and new ones are created only past the end
                // of the pool. With 5 pooled and 3 items, entries 0 to 2 are refilled and 3 to 4
                // are cleared below; with 7 items, 5 are refilled and 2 are created.
                if (num < inventoryItemsList.Count)
                {
                    inventoryItemsList[num].gameObject.SetActive(true);
                    inventoryItemsList[num].UpdateByData(item);
                    inventoryItemsList[num].IsSelected = false;
                }
                else
                {
                    InventoryListItem listItem = AddInventoryItem(item);
                    listItem.SetClickCallback(OnItemClick);
                    inventoryItemsList.Add(listItem);
                    listItem.IsSelected = false;
                }

                num++;
            }
        }

        // num counts only items that passed the subtype filter.
        if (num <= 0)
        {
            noItemsLabel.gameObject.SetActive(true);
        }
        else
        {
            noItemsLabel.gameObject.SetActive(false);
        }

        if (num < inventoryItemsList.Count)
        {
            for (int i = num; i < inventoryItemsList.Count; i++)
            {
                // Cleared entries get null data, so OnChangeElement skips them and SetSelectItem
                // cannot match them.
                inventoryItemsList[i].UpdateByData(null);
                inventoryItemsList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Overridable so a subclass can build entries differently. The new entry is parented to the
    /// scroll content and already filled, and the caller attaches the click callback.
    /// </summary>
    protected virtual InventoryListItem AddInventoryItem(ItemInfo data)
    {
        InventoryListItem listItem = GameObject.Instantiate(itemPrefab, scrollRect.content).GetComponent<InventoryListItem>();
        listItem.gameObject.transform.SetParent(scrollRect.content);
        listItem.gameObject.transform.localScale = Vector3.one;
        listItem.UpdateByData(data);

        return listItem;
    }

    /// <summary>
    /// Toggles selection: clicking the selected entry deselects it and reports null, and clicking
    /// any other entry moves the selection there and reports it. The callback fires in both cases.
    /// </summary>
    private void OnItemClick(InventoryListItem item)
    {
        if (selectedItem != null)
        {
            selectedItem.IsSelected = false;;
        }

        if (selectedItem != item)
        {
            selectedItem = item;

            if (selectedItem != null)
            {
                selectedItem.IsSelected = true;
            }
        }
        else
        {
            selectedItem = null;
        }

        if (selectItemCallback != null)
        {
            selectItemCallback(selectedItem);
        }
    }
}
