/*
 * Displays one robot-part market entry as a recycled scroller cell: an icon, a localized name and
 * a selection ring. The owning panel binds data through UpdateByData. RefreshCellView then
 * registers OnDataRefreshed as the data's onRefresh callback, so a later Refresh() on that data
 * redraws this cell. Because cells are reused for other rows, rebinding first detaches the
 * previous data's callback. A click passes the bound data out through OnClicked and plays the UI
 * sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;
using Talnotor.Extensions;

public class MSDynamicHorizListItem : EnhancedScrollerCellView, IPointerClickHandler
{
    #region Fields

    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected GameObject modelRoot;
    [SerializeField]
    protected Image modelImage;

    [SerializeField]
    protected GameObject modelSelectedRing;

    [SerializeField]
    private ItemsSettings itemsSettings;

    private MSDynamicHorizListItemData listItemData;

    #endregion

    #region Events

    public Action<MSDynamicHorizListItemData> OnClicked;

    #endregion

    #region Properties

    protected MSDynamicHorizListItemData ListItemData { get { return listItemData; } }

    #endregion

    #region Unity lifecycle

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion

    #region Methods

    public Talnotor.DataTemplates.MarketItem GetMarketItemData()
    {
        return this.listItemData.ItemData;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked.SafeInvoke(this.listItemData);
        SoundManager.Instance.PlayUiAudio();
    }

    public void UpdateByData(MSDynamicHorizListItemData data)
    {
        if (this.listItemData != null)
        {
            // Detach the old data first; without this, a cell recycled for another row would still
            // redraw whenever its previous data object was refreshed.
            this.listItemData.onRefresh = null;
        }

        // A null binding clears only the title; the image and selection ring keep whatever they
        // showed before.
        if (data == null)
        {
            this.listItemData = null;
            this.SetTitle(string.Empty);
            return;
        }

        this.listItemData = data;
        this.RefreshCellView();
    }

    private void SetupModel()
    {
        modelRoot.SetActive(true);
        // The image is forced to a fixed 290x290 size.
        modelImage.rectTransform.sizeDelta = new Vector2(290, 290);
        modelImage.sprite = itemsSettings.GetRoboPartIcon(listItemData.ItemData.ItemId);
        // The localization key comes from the lowercased item id. For example, an id of "Arm01"
        // looks up "robopart.arm01.name".
        SetTitle(LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.name", listItemData.ItemData.ItemId.ToLower())));
        this.SetIsSelected(listItemData.IsSelected);
    }

    private void SetIsSelected(bool value)
    {
        this.modelSelectedRing.SetActive(value);
    }

    private void SetTitle(string text)
    {
        this.titleText.text = text;
    }

    private void OnDataRefreshed()
    {
        this.RefreshCellView();
    }

    public override void RefreshCellView()
    {
        if (this.listItemData == null) return;

        // The callback is set again on every redraw, so it always points at the cell that bound
        // this data most recently.
        this.listItemData.onRefresh = this.OnDataRefreshed;

        SetupModel();
    }

    #endregion
}
