public delegate void InventoryListItemAction(InventoryListItem item);

// The selected item, or null when the selection is cleared.
public delegate void InventoryListSelectAction(InventoryListItem item);
