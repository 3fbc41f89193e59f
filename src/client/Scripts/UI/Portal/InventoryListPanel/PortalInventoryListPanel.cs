/*
 * Portal inventory list whose AddInventoryItem only instantiates itemPrefab and returns its
 * InventoryListItem, without parenting it or applying the ItemInfo.
 */
using UnityEngine;
using Talnotor.DataTemplates;

public class PortalInventoryListPanel : InventoryListPanel
{
    public override void Start()
    {
        base.Start();
    }

    private void Update()
    {
    }

    protected override InventoryListItem AddInventoryItem(ItemInfo data)
    {
        InventoryListItem item = Instantiate(itemPrefab).GetComponent<InventoryListItem>();
        return item;
    }

    private void OnDropOutItem(BaseData itemData, BaseData outData)
    {           
        Debug.Log("OnDropOutItem!!!");
    }
}
