/*
 * Pairs the horizontal robot-part list with a detail area and a buy button. A selection from the
 * list fills the selected-item view, the description and the Nova price. The buy button requests
 * one unit of the selected item paid in Nova and keeps the global waiting screen up until the
 * reply arrives. On success it refreshes the player data and profile before hiding the waiting
 * screen and showing a success popup; on failure it hides the waiting screen and shows a failure
 * popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using System.Collections.Generic;
using Talnotor.Responses;

public class MSBottomListPanel : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private MSSelectedMarketItem selectedMarketItem;

    [SerializeField]
    private MSDynamicHorizListPanel dynamicHorizListPanel;

    [SerializeField]
    private CustomColorButton buyBtn;

    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text priceText;

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        // Removing the handler before adding it keeps a single subscription.
        dynamicHorizListPanel.onItemSelected -= OnItemSelected;
        dynamicHorizListPanel.onItemSelected += OnItemSelected;
    }

    private void Start()
    {
        buyBtn.onClick -= OnBuyBtnClick;
        buyBtn.onClick += OnBuyBtnClick;
    }

    private void Update()
    {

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

    public void UpdateByData(List<MarketItem> marketItemsList)
    {
        // The first item is always selected, so the detail area is filled right away.
        this.dynamicHorizListPanel.UpdateByData(marketItemsList, true);
    }

    #endregion

    #region Events handlers

    private void OnBuyMarketItem(SimpleResponse response)
    {      
        // The purchase counts as successful only when the response has no errors and is marked as
        // succeeded.
        if (!response.HasErrors && response.Suceeded)
        {
            GameData.Instance.UpdatePlayerData();
            GameData.MyProfile.Update(OnGetPlayerProfileAfterBuy);
        }
        else
        {
            WaitingScreenManager.HideGlobal();
            ScreensManager.ShowOneButtonPopup("", LocalizationManager.GetLocalizedString("screen.shop.purchase_fail.message"));
        }
    }

    public void OnBuyBtnClick()
    {
        // With nothing selected, no request is sent and no waiting screen appears.
        if (this.selectedMarketItem.MarketItemData == null)
        {
            return;
        }

        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.GetBuyMarketItem(this.selectedMarketItem.MarketItemData.ItemId, 1, ECurrencyType.Nova, OnBuyMarketItem);
    }

    private void OnGetPlayerProfileAfterBuy()
    {
        WaitingScreenManager.HideGlobal();
        ScreensManager.ShowOneButtonPopup("", LocalizationManager.GetLocalizedString("screen.shop.purchase_success.message"));
    }

    private void OnItemSelected(MSDynamicHorizListItemData listItemData)
    {
        // A null selection clears only the selected-item view; the description and price texts
        // keep their previous values.
        if (listItemData == null)
        {
            this.selectedMarketItem.Clear();
            return;
        }

        this.selectedMarketItem.UpdateByData(listItemData.ItemData);
        this.descriptionText.text = LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.description", listItemData.ItemData.ItemId.ToLower()));
        this.priceText.text = listItemData.ItemData.Price[ECurrencyType.Nova].ToString();
    }
    #endregion
}
