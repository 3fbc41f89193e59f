/*
 * Connects the inventory popup's item list to the detail view. Activating an item shows it and
 * labels the button "replace"; deactivating labels it "equip". A null item clears the view to the
 * list's current item type. RefreshAll resets to that empty state, and Init also registers the
 * list callbacks.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class InventoryUIController : MonoBehaviour
{
	[SerializeField]
	protected InventoryPopupPanel	inventoryPopup;
	[SerializeField]
	protected InventoryItemView		inventoryItemView;
	[SerializeField]
	protected GameObject			inventoryPopupContainer;
	[SerializeField]
	protected GameObject			weaponItemModifier;
	[SerializeField]
	protected Button				openPopupBtn;
	[SerializeField]
	protected Text					openPopupBtnText;

	public void Init()
	{		
		// Runs before the callbacks are assigned; it calls OnDeactivateItem directly, which reads
		// the list's current item type.
		RefreshAll();
		inventoryPopup.ItemsListPanel.OnActivateItem = OnActivateItem;
		inventoryPopup.ItemsListPanel.OnDeactivateItem = OnDeactivateItem;
	}

	public void RefreshAll()
	{		
		inventoryItemView.Clear(EItemType.Unknown);		
		OnDeactivateItem(null);
	}

	private void Start()
	{
	}

	public void OnOpenPopupBtnClick()
	{
		inventoryPopup.RefreshData();
		inventoryPopup.Show();
	}

	private void OnActivateItem(ItemInfo itemData)
	{
		openPopupBtnText.text = LocalizationManager.GetLocalizedString($"screen.inventory.itemlist.button_replace");		
		if (itemData != null)
		{
			inventoryItemView.UpdateByData(itemData);
		}
		else
		{
			// A null activation falls through to the deactivate path, so the label ends up as
			// "equip".
			OnDeactivateItem(itemData);
		}
	}
	
	private void OnDeactivateItem(ItemInfo itemData)
	{
		openPopupBtnText.text = LocalizationManager.GetLocalizedString($"screen.inventory.itemlist.button_equip");
		if (itemData != null)
		{
			inventoryItemView.UpdateByData(itemData);
		}
		else
		{
			inventoryItemView.Clear(inventoryPopup.ItemsListPanel.GetCurrentItemType());
		}
	}

}
