/*
 * Market screen that switches between three panels under a category tab bar. Init starts two
 * requests, one for regular market items and one for in-app items, and each callback hides the
 * waiting screen again. When the market items arrive, the Weapons category is set on the tab
 * panel. OnCategorySelected sends weapons, powerups and instants to the vertical list, parts to
 * the bottom list, and novas and resources to the vertical list as in-app items. Each Show method
 * records the previous and current panel type, so Back from the item info panel returns to the
 * previous panel, and Back anywhere else leaves the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;

public class MarketShopScreen : IngameScreen
{
    #region Types

    private enum EMarketPanelType
    {
        Unknow = 0,
        BottomListPanel = 1,
        VerticalListPanel = 2,
        ItemInfoPanel = 3
    }

    #endregion

    #region Fields

    [SerializeField]
    private MSCategoryTabPanel categoryTabPanel;
    [SerializeField]
    private MSBottomListPanel bottomListPanel;
    [SerializeField]
    private MSVerticalListPanel verticalListPanel;
    [SerializeField]
    private MSItemInfoPanel itemInfoPanel;

    /// <summary>
    /// Stays null until the in-app request succeeds, and is set back to null when the request
    /// fails.
    /// </summary>
    private Dictionary<EVGType, List<MarketItem>> inappItems;

    private EMarketPanelType prevPanelType = EMarketPanelType.Unknow;
    private EMarketPanelType currentPanelType = EMarketPanelType.Unknow;

    #endregion

    #region Unity lifecycle

    private void Start()
    {
        categoryTabPanel.OnClick = OnCategorySelected;
        verticalListPanel.OnClick = this.OnVerticalListPanelItemClick;
    }

    private void Update()
    {
        
    }

    #endregion

    #region Methods

    public override void AfterShow()
    {
        ScreensManager.Instance.ResourcesPanelUp(true);
    }

    public override void Init()
    {
        // Each request shows the waiting screen, and its own callback hides it.
        WaitingScreenManager.ShowGlobal();
        GameData.Instance.UpdateMarketItemsData();
        GameData.Instance.GetMarketItems(this.OnGetMarketItems);

        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.GetMarketIAPs(false, OnGetMarketIAPs);
    }

    public void OnBackBtnClick()
    {
        // Only the item info panel uses prevPanelType; Back from either list closes the screen.
        if (currentPanelType == EMarketPanelType.ItemInfoPanel)
        {
            this.ShowPanel(prevPanelType);
            SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.BackBtn);
        }
        else
        {
            GoBack();
        }
    }

    public void InitByCategory(EVGType category)
    {
    }

    #endregion

    #region Callbacks

    private void OnGetMarketIAPs(GetMarketItemsResponse response)
    {
        WaitingScreenManager.HideGlobal();

        if (!response.HasErrors)
        {
            inappItems = response.Items;
        }
        else
        {
            inappItems = null;
        }
    }

    private void OnGetMarketItems(Dictionary<EVGType, List<MarketItem>> marketItems)
    {
        WaitingScreenManager.HideGlobal();

        // The marketItems argument is not used; the category lists are read later from
        // GameData.Instance.MarketItemsList.
        categoryTabPanel.SelectedCategory = EVGType.Weapons;
    }

    #endregion

    #region Events handlers

    private void OnCategorySelected(EVGType type)
    {
        switch (type)
        {
            case EVGType.Weapons:
            case EVGType.Powerups:
            case EVGType.Instants:
                {
                    this.ShowVerticalListPanel();
                    // Passes null when GameData has no list for this category.
                    verticalListPanel.UpdateByData(GameData.Instance.MarketItemsList.ContainsKey(type) ? GameData.Instance.MarketItemsList[type] : null, type);
                }
                break;

            case EVGType.Parts:
                {
                    this.ShowBottomListPanel();
                    bottomListPanel.UpdateByData(GameData.Instance.MarketItemsList.ContainsKey(type) ? GameData.Instance.MarketItemsList[type] : null);
                }
                break;

            case EVGType.Novas:
            case EVGType.Resources:
                {
                    this.ShowVerticalListPanel();
                    // Novas and Resources both show the same InApp list, and they get null when
                    // the in-app request failed or has not answered yet.
                    if (inappItems == null)
                    {
                        verticalListPanel.UpdateByData(null, type);
                    }
                    else
                    {
                        verticalListPanel.UpdateByData(inappItems.ContainsKey(EVGType.InApp) ? inappItems[EVGType.InApp] : null, type);
                    }
                }
                break;
        }
    }

    #endregion

    private void ShowPanel(EMarketPanelType panelType)
    {
        // Unknow matches no case, so nothing is shown or changed.
        switch (panelType)
        {
            case EMarketPanelType.BottomListPanel:
            {
                this.ShowBottomListPanel();
            }
            break;

            case EMarketPanelType.VerticalListPanel:
            {
                this.ShowVerticalListPanel();
            }
            break;

            case EMarketPanelType.ItemInfoPanel:
            {
                this.ShowItemInfoPanel();
            }
            break;
        }
    }

    private MSBottomListPanel ShowBottomListPanel()
    {
        // For example, going from the vertical list to the info panel gives prev=Vertical and
        // cur=Info. Back then calls ShowPanel(Vertical), which sets prev=Info and cur=Vertical.
        prevPanelType = currentPanelType;
        currentPanelType = EMarketPanelType.BottomListPanel;

        verticalListPanel.Hide();
        itemInfoPanel.Hide();

        categoryTabPanel.gameObject.SetActive(true);
        bottomListPanel.Show();

        return this.bottomListPanel;
    }

    private MSVerticalListPanel ShowVerticalListPanel()
    {
        prevPanelType = currentPanelType;
        currentPanelType = EMarketPanelType.VerticalListPanel;

        itemInfoPanel.Hide();
        bottomListPanel.Hide();

        categoryTabPanel.gameObject.SetActive(true);
        verticalListPanel.Show();


        return this.verticalListPanel;
    }

    private MSItemInfoPanel ShowItemInfoPanel()
    {
        prevPanelType = currentPanelType;
        currentPanelType = EMarketPanelType.ItemInfoPanel;

        verticalListPanel.Hide();
        bottomListPanel.Hide();

        // The tab bar is hidden only while the item info panel is shown.
        categoryTabPanel.gameObject.SetActive(false);
        itemInfoPanel.Show();

        return this.itemInfoPanel;
    }

    private void OnVerticalListPanelItemClick(MarketItem marketItem)
    {
        // Switching panels first records the list that was showing, which is the panel Back will
        // return to.
        this.ShowItemInfoPanel();
        this.itemInfoPanel.UpdateByData(marketItem);
    }
}
