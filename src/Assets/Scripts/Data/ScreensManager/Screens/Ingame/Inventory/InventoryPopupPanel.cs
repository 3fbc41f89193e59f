/*
 * Shows a popup by activating its object, and exposes one items list whose activate and deactivate
 * callbacks are set by whoever uses the panel.
 */
using System;
using Talnotor.DataTemplates;
using UnityEngine;

// The equip popup of InventoryUIController, which nothing opens.
public class InventoryPopupPanel : MonoBehaviour
{
    public class ItemsList
    {
        public Action<ItemInfo> OnActivateItem;
        public Action<ItemInfo> OnDeactivateItem;

        public EItemType GetCurrentItemType()
        {
            return EItemType.Unknown;
        }
    }

    /// <summary>
    /// Created once with the panel and never replaced, so callbacks set on it persist.
    /// </summary>
    private readonly ItemsList itemsListPanel = new ItemsList();

    public ItemsList ItemsListPanel { get { return itemsListPanel; } }

    public void RefreshData()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
