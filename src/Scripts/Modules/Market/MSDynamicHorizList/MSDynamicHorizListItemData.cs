/*
 * Holds one market entry and its selection flag, along with an onRefresh hook that the currently
 * bound cell sets so that Refresh() redraws that cell.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class MSDynamicHorizListItemData
{
    public Action onRefresh;

    public MarketItem ItemData { get; set; }

    public bool IsSelected { get; set; }

    public MSDynamicHorizListItemData()
    {
        this.IsSelected = false;
    }

    public void Refresh()
    {
        this.onRefresh.SafeInvoke();
    }
}
