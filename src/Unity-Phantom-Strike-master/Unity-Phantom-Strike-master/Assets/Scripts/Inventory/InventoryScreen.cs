/*
 * Drives the inventory screen. Init shows the global waiting screen and requests player data, and
 * when the data arrives the remembered category is applied again. Choosing a category highlights
 * the matching button, clears the item detail view and passes the player's VirtualGoods to the
 * list panel. List selections then fill or clear the detail view.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

public class InventoryScreen : IngameScreen
{
    [SerializeField] private DynamicInventoryListPanel inventoryListPanel = null;
    [SerializeField] private List<InventoryCategoryItem> inventoryCategoryItems = null;
    [SerializeField] private InventoryItemView inventoryItemView = null;

    [Serializable]
    private class InventoryCategoryElement
    {
        public EItemType itemType;
        public EPowerUpType powerUpType;
        public InventoryCategoryItem categoryItem;
    }
    
    /// <summary>
    /// Holds the enum default until a category is chosen, so the first load after Init uses that
    /// value.
    /// </summary>
    private EItemType currentCategory;
    private EPowerUpType currentPowerUpType = EPowerUpType.Unknown;
    private PlayerDataResponse currentPlayerData = null;

    private void Start()
    {
        // subscribe categories
        foreach (var item in inventoryCategoryItems)
        {
            // Each category button reports its type and power-up subtype back through
            // OnInventoryCategorySelect.
            item.Init(OnInventoryCategorySelect);
        }

        inventoryListPanel.onItemSelected += OnInventoryListItemClick;
    }
    
    private void Update ()
    {
	}

    public override void Init()
    {
        UpdatePlayerData();
    }

    private void UpdatePlayerData()
    {
        // The waiting screen stays up until OnPlayerDataGet hides it.
        WaitingScreenManager.ShowGlobal();
        GameData.Instance.GetPlayerData(OnPlayerDataGet);
    }

    private void OnPlayerDataGet(PlayerDataResponse playerData)
    {
        WaitingScreenManager.HideGlobal();
        currentPlayerData = playerData;
        // Reselecting the remembered category rebuilds the list with the new data, so a refresh
        // keeps the open tab.
        OnInventoryCategorySelect(currentCategory, currentPowerUpType);
    }

    private void OnInventoryCategorySelect(EItemType categoryType, EPowerUpType powerUpType)
    {
        // Quest items only open the coming-soon screen; the current category, buttons and list
        // stay unchanged.
        if (categoryType == EItemType.QuestItem)
        {
            ScreensManager.ShowScreen(EScreenType.ComingSoonScreen);
            return;
        }

        foreach (var item in inventoryCategoryItems)
        {
            // A button counts as selected only when both its type and its power-up subtype match.
            if (item.CategoryType == categoryType && item.PowerUpType == powerUpType)
            {
                item.SetIsSelected(true);
            }
            else
            {
                item.SetIsSelected(false);
            }
        }

        currentCategory = categoryType;
        currentPowerUpType = powerUpType;
        
        inventoryItemView.Clear(categoryType);
        UpdateItems();
    }

    private void UpdateItems()
    {
        // The selection is cleared before the list reloads with the default selectFirst behavior.
        inventoryListPanel.SetSelectItem(null);
        inventoryListPanel.UpdateByData(currentPlayerData.VirtualGoods, currentCategory, currentPowerUpType);
    }

    private void OnInventoryListItemClick(DynamicInventoryListItemData listItemData)
    {
        // Null data clears the detail view for the current category.
        if (listItemData != null)
        {
            inventoryItemView.UpdateByData(listItemData.ItemData);
        }
        else
        {
            inventoryItemView.Clear(currentCategory);
        }
    }
}
