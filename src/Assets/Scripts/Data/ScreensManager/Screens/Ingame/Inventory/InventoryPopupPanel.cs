using System;
using Talnotor.DataTemplates;
using UnityEngine;

// Shell: the equip popup of InventoryUIController, which nothing opens yet.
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
