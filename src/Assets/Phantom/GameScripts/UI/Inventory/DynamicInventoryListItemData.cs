/*
 * Holds one list entry's item and selection flag, plus an onRefresh hook that Refresh fires so the
 * bound cell redraws.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class DynamicInventoryListItemData
{
    public bool IsSelected { get; set; }
    public ItemInfo ItemData { get; set; }
    public Action onRefresh;

    public DynamicInventoryListItemData()
    {
        IsSelected = false;
    }

    public void Refresh()
    {
        onRefresh.SafeInvoke();
    }
}
