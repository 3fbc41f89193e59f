/*
 * Draws a vertical-list market entry for a weapon, powerup or instant power. UpdateByData detaches
 * the previous data's onRefresh and stores the new data. RefreshCellView re-registers the callback
 * and chooses a layout: weapons go to SetupModel for a large model and damage text, and all other
 * types go to SetupIcon for a small icon with a name and description. Each layout turns on its own
 * root and turns off the other, so only one is visible. The Nova entry of the price table is used
 * as the price in both layouts. Binding and drawing are overridable so the in-app subclass can
 * replace them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine.EventSystems;
using EnhancedUI.EnhancedScroller;

public class MSDynamicVertListItem : EnhancedScrollerCellView, IPointerClickHandler
{
    #region Fields

    [SerializeField]
    protected GameObject iconRoot;
    [SerializeField]
    protected Image iconImage;

    [SerializeField]
    protected GameObject modelRoot;
    [SerializeField]
    protected Image modelImage;
    
    [SerializeField]
    protected Text titleText;
    [SerializeField]
    protected Text descriptionText;
    [SerializeField]
    protected Text priceValueText;

    [SerializeField]
    protected ItemsSettings itemsSettings;
    [SerializeField]
    protected SkillsSettings skillsSettings;

    /// <summary>
    /// This is protected so the in-app subclass can bind and read the same data.
    /// </summary>
    protected MSDynamicHorizListItemData listItemData;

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

    /// <summary>
    /// Subclasses override this method to change what a null binding clears.
    /// </summary>
    public virtual void UpdateByData(MSDynamicHorizListItemData data)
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

    protected void SetIsSelected(bool value)
    {
    }

    protected void OnDataRefreshed()
    {
        this.RefreshCellView();
    }

    private void SetupModel()
    {
        iconRoot.SetActive(false);
        modelRoot.SetActive(true);
        modelImage.gameObject.SetActive(true);

        if (listItemData.ItemData.VGType == EVGType.Weapons)
        {
            // Weapon models use a fixed 360x360 size.
            modelImage.rectTransform.sizeDelta = new Vector2(360, 360);
            modelImage.sprite = itemsSettings.GetWeaponIcon(listItemData.ItemData.ItemId.ToLower());
            titleText.text = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.name", listItemData.ItemData.ItemId.ToLower()));

            WeaponMarketItem weaponMarketItem = listItemData.ItemData as WeaponMarketItem;
            string dmgText = string.Empty;
            // The info_description text is preferred, with battle_description as the fallback.
            // Either one is used as a format string below.
            if (LocalizationManager.IsExistsString(string.Format("weapon.{0}.info_description", weaponMarketItem.ItemId.ToLower())))
            {
                dmgText = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.info_description", weaponMarketItem.ItemId.ToLower()));
            }
            else
            {
                dmgText = LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.battle_description", weaponMarketItem.ItemId.ToLower()));
            }

            string dmgValue;
            // With two or more damage values, the first two form a range; for example, {10, 15}
            // gives "10-15". With one value, that value is shown alone. In both cases the string
            // is formatted with 0 as {0} and the damage as {1}.
            if (weaponMarketItem.Dmg.Length > 1)
            {
                dmgValue = string.Format("{0}-{1}", weaponMarketItem.Dmg[0], weaponMarketItem.Dmg[1]);
                dmgText = string.Format(dmgText, 0, dmgValue);
            }
            else
            {
                dmgText = string.Format(dmgText, 0, weaponMarketItem.Dmg[0]);
            }

            string extraDmgText = LocalizationManager.GetLocalizedString("weapon.extra_description");
            this.descriptionText.text = string.Format("{0}\n{1}", dmgText, extraDmgText);
        }
        
        // The price always reads the Nova entry of the item's price table.
        this.priceValueText.text = listItemData.ItemData.Price[ECurrencyType.Nova].ToString();
    }

    private void SetupIcon()
    {
        modelRoot.SetActive(false);
        iconRoot.SetActive(true);
        iconImage.gameObject.SetActive(true);

        // For types other than Powerups and Instants, only the price is set here.
        if (listItemData.ItemData.VGType == EVGType.Powerups)
        {
            iconImage.sprite = itemsSettings.GetPowerupIcon(listItemData.ItemData.ItemId.ToLower());
            titleText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.name", listItemData.ItemData.ItemId.ToLower()));
            descriptionText.text = LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.description", listItemData.ItemData.ItemId.ToLower()));
        }
        else if (listItemData.ItemData.VGType == EVGType.Instants)
        {
            iconImage.sprite = skillsSettings.GetInstPwrIcon(listItemData.ItemData.ItemId.ToLower());
            titleText.text = LocalizationManager.GetLocalizedString(string.Format("inpwr.{0}.name", listItemData.ItemData.ItemId.ToLower()));
            descriptionText.text = LocalizationManager.GetLocalizedString(string.Format("inpwr.{0}.description", listItemData.ItemData.ItemId.ToLower()));
        }

        this.priceValueText.text = listItemData.ItemData.Price[ECurrencyType.Nova].ToString();
    }

    public override void RefreshCellView()
    {
        if (this.listItemData == null) return;

        this.listItemData.onRefresh = OnDataRefreshed;

        // Only weapons use the model layout; every other type goes through SetupIcon.
        if (listItemData.ItemData.VGType == EVGType.Weapons)
        {
            SetupModel();
        }
        else
        {
            SetupIcon();
        }
    }

    #endregion
}
