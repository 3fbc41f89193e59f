/*
 * Filters the market items for a category, hands them to the vertical list and relays the list's
 * selection through OnClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class MSVerticalListPanel : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private MSDynamicVertListPanel dynamicVertListPanel;

    #endregion

    #region Events

    public Action<MarketItem> OnClick;

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        // Unsubscribing first keeps a single handler if Awake runs again.
        dynamicVertListPanel.onItemSelected -= OnItemSelected;
        dynamicVertListPanel.onItemSelected += OnItemSelected;
    }

    #endregion

    #region Methods

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    // Novas and Resources share the in-app list: Novas shows the packs that reward Novas, Resources the others.
    public void UpdateByData(List<MarketItem> marketItemsList, EVGType category)
    {
        List<MarketItem> items = marketItemsList;
        if (items != null && (category == EVGType.Novas || category == EVGType.Resources))
        {
            // Novas keeps only in-app packs whose reward includes Nova; Resources keeps everything
            // else, including items that are not in-app. Other categories pass unfiltered.
            items = items.FindAll(x => IsNovasItem(x) == (category == EVGType.Novas));
        }

        this.dynamicVertListPanel.UpdateByData(items, false);
    }

    private static bool IsNovasItem(MarketItem item)
    {
        InAppMarketItem inappItem = item as InAppMarketItem;
        // An item that is not an in-app pack never counts as a Novas item.
        return inappItem != null && inappItem.Reward.ContainsKey(ECurrencyType.Nova);
    }

    #endregion

    #region Events handlers

    private void OnItemSelected(MSDynamicHorizListItemData listItemData)
    {
        // A null selection is ignored.
        if (listItemData != null)
        {
            OnClick.SafeInvoke(listItemData.ItemData);
        }
    }

    #endregion
}
