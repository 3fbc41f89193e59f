/*
 * Draws an in-app purchase entry in the vertical list. It keeps the base cell's binding and
 * refresh-callback pattern but fills its own fields from InAppMarketItem data: an icon from
 * InAppsSettings, a localized title and description keyed by the lowercased id, a reward count,
 * and the store price for the current platform.
 */
using System;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;
using System.Linq;

public class MSDynamicVertListInappItem : MSDynamicVertListItem
{
    [SerializeField]
    private Image inappIconImage;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private InAppsSettings inAppsSettings;

    #region Unity lifecycle

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion

    #region Methods

    public override void UpdateByData(MSDynamicHorizListItemData data)
    {
        if (this.listItemData != null)
        {
            this.listItemData.onRefresh = null;
        }

        if (data == null)
        {
            this.listItemData = null;
            this.titleText.text = string.Empty;
            return;
        }

        this.listItemData = data;
        this.RefreshCellView();
    }

    public override void RefreshCellView()
    {
        if (this.listItemData == null) return;

        this.listItemData.onRefresh = this.OnDataRefreshed;

        // The vertical panel picks this prefab only for InApp entries, so the bound data is read
        // here as an InAppMarketItem.
        InAppMarketItem inappItem = this.listItemData.ItemData as InAppMarketItem;

        inappIconImage.sprite = inAppsSettings.GetInAppIcon(listItemData.ItemData.ItemId.ToLower());
        titleText.text = LocalizationManager.GetLocalizedString(string.Format("inapps.{0}.title", listItemData.ItemData.ItemId.ToLower()));
        descriptionText.text = LocalizationManager.GetLocalizedString(string.Format("inapps.{0}.description", listItemData.ItemData.ItemId.ToLower()));
        // Shows the value of the first reward entry with an "x" prefix. For example, a reward of
        // 500 displays as "x500".
        countText.text = string.Format("x{0}", inappItem.Reward.First().Value.ToString());
        // The purchase id is looked up by the current platform key, and IAPManager turns it into
        // the displayed price string.
        priceValueText.text = IAPManager.Instance.GetPriceProduct(inappItem.PurchaseId[IAPManager.CurrentPlatform]);
    }

    #endregion
}
