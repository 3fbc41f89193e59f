/*
 * Shows one market item in a detail panel and buys it. UpdateByData stores the item and shows it
 * through one of two list cell views. The buy button sends in-app packs to IAPManager and other
 * items to a server purchase paid in Nova. Both paths end in OnPurchased, which on success
 * refreshes player data and the profile before the success popup.
 */
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Responses;

public class MSItemInfoPanel : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private MSDynamicVertListItem itemView;
    [SerializeField]
    private MSDynamicVertListInappItem inappItemView;
    [SerializeField]
    private CustomColorButton buyBtn;

    private MarketItem marketItem;

    #endregion

    #region Unity lifecycle

    private void Start()
    {
        // Removing before adding keeps a single subscription if this runs again.
        buyBtn.onClick -= OnBuyBtnClick;
        buyBtn.onClick += OnBuyBtnClick;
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

    // The item is shown by the list's own cell views: in-app packs by the in-app cell, other items by the common one.
    public void UpdateByData(MarketItem item)
    {
        marketItem = item;

        bool isInapp = item is InAppMarketItem;
        itemView.gameObject.SetActive(!isInapp);
        inappItemView.gameObject.SetActive(isInapp);

        MSDynamicHorizListItemData data = new MSDynamicHorizListItemData();
        data.ItemData = item;
        if (isInapp)
        {
            inappItemView.UpdateByData(data);
        }
        else
        {
            itemView.UpdateByData(data);
        }
    }

    #endregion

    #region Events handlers

    public void OnBuyBtnClick()
    {
        if (marketItem == null)
        {
            return;
        }

        InAppMarketItem inappItem = marketItem as InAppMarketItem;
        if (inappItem != null)
        {
            // The product id is picked for the current platform from the item's PurchaseId map;
            // the waiting overlay is not used on this path.
            IAPManager.Instance.BuyProductID(inappItem.PurchaseId[IAPManager.CurrentPlatform], success => OnPurchased(success));
            return;
        }

        // This ShowGlobal is matched by the HideGlobal in OnBuyMarketItem; one unit is bought with
        // Nova.
        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.GetBuyMarketItem(marketItem.ItemId, 1, ECurrencyType.Nova, OnBuyMarketItem);
    }

    private void OnBuyMarketItem(SimpleResponse response)
    {
        WaitingScreenManager.HideGlobal();
        // Counts as a purchase only with no errors and the success flag set.
        OnPurchased(!response.HasErrors && response.Suceeded);
    }

    private void OnPurchased(bool success)
    {
        if (!success)
        {
            ScreensManager.ShowOneButtonPopup("", LocalizationManager.GetLocalizedString("screen.shop.purchase_fail.message"));
            return;
        }

        // The overlay stays up until the profile update calls back.
        WaitingScreenManager.ShowGlobal();
        GameData.Instance.UpdatePlayerData();
        GameData.MyProfile.Update(OnGetPlayerProfileAfterBuy);
    }

    private void OnGetPlayerProfileAfterBuy()
    {
        WaitingScreenManager.HideGlobal();
        ScreensManager.ShowOneButtonPopup("", LocalizationManager.GetLocalizedString("screen.shop.purchase_success.message"));
    }

    #endregion
}
