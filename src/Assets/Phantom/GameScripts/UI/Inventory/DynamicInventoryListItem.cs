/*
 * Renders one inventory entry inside an EnhancedScroller list in one of two layouts. Parts and
 * weapons get a large model image, and every other type gets a framed icon, each with a localized
 * title, an "X" count and a selected state. UpdateByData binds a DynamicInventoryListItemData, and
 * RefreshCellView redraws from it and registers OnDataRefreshed as the data's onRefresh hook, so
 * calling Refresh on that data redraws the cell that bound it last. A click plays the UI click
 * sound and passes the bound data to OnClicked.
 */
using System;
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DynamicInventoryListItem : EnhancedScrollerCellView, IPointerClickHandler
{
    [SerializeField] protected Text titleText;

    [SerializeField] protected GameObject modelRoot;
    [SerializeField] protected Image modelImage;
    /// <summary>
    /// Marks selection only for parts and weapons; icon-style entries use iconFrame and
    /// iconSelectedFrame instead.
    /// </summary>
    [SerializeField] protected GameObject modelSelectedRing;
    [SerializeField] protected Text modelItemsNumberText;

    [SerializeField] protected GameObject iconRoot;
    [SerializeField] protected Image iconImage;
    [SerializeField] protected RectTransform iconMask;
    [SerializeField] protected Image iconFrame;
    [SerializeField] protected Image iconSelectedFrame;
    [SerializeField] protected Text iconItemsNumberText;
    [SerializeField] private ItemsSettings itemsSettings;
    [SerializeField] private SkillsSettings skillsSettings;

    /// <summary>
    /// SetIsSelected uses this offset to grow the icon mask outward on each side when selected, and
    /// uses notSelectedOffset to inset it when not selected.
    /// </summary>
    [SerializeField] private float selectedOffset = 11;
    [SerializeField] private float notSelectedOffset = 1;
    
    /// <summary>
    /// Receives the bound data on each pointer click.
    /// </summary>
    public Action<DynamicInventoryListItemData> OnClicked;

    protected DynamicInventoryListItemData listItemData;
    
    private void Start()
    {
    }

    private void Update()
    {
    }

    public DynamicInventoryListItemData GetListItemData()
    {
        return listItemData;
    }

    public ItemInfo GetItemData()
    {
        return listItemData.ItemData;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1.0f, 1.0f);

        // Passes the currently bound data, which is null after UpdateByData(null).
        OnClicked.SafeInvoke(listItemData);
    }

    public void UpdateByData(DynamicInventoryListItemData data)
    {
        // Detach the old data's hook first, so that refreshing that data later no longer redraws
        // this cell once the cell shows something else.
        if (listItemData != null)
        {
            listItemData.onRefresh = null;
        }
        // Null data clears only the title and the binding; the image, count and selection visuals
        // keep their last values.
        if (data == null)
        {
            listItemData = null;
            SetTitle(string.Empty);
            return;
        }

        listItemData = data;
        RefreshCellView();
    }

    private void SetupModel()
    {
        iconRoot.SetActive(false);
        modelRoot.SetActive(true);

        // Only parts and weapons reach here, because RefreshCellView routes every other type to
        // SetupIcon.
        if (listItemData.ItemData.Type == EItemType.Parts)
        {
            // Parts are drawn at 290x290 and weapons at 350x350. The title key is built from the
            // lowercased ItemId, so ItemId "Arm01" gives "robopart.arm01.name".
            modelImage.rectTransform.sizeDelta = new Vector2(290, 290);
            modelImage.sprite = itemsSettings.GetRoboPartIcon(listItemData.ItemData.ItemId);
            SetTitle(LocalizationManager.GetLocalizedString("robopart." + listItemData.ItemData.ItemId.ToLower() + ".name"));
        }
        else if (listItemData.ItemData.Type == EItemType.Weapon)
        {
            modelImage.rectTransform.sizeDelta = new Vector2(350, 350);
            modelImage.sprite = itemsSettings.GetWeaponIcon(listItemData.ItemData.ItemId);
            SetTitle(LocalizationManager.GetLocalizedString("weapon." + listItemData.ItemData.ItemId.ToLower() + ".name"));
        }

        // The count is shown with an X prefix, so Count 3 gives "X3".
        modelItemsNumberText.text = "X" + listItemData.ItemData.Count;

        SetIsSelected(listItemData.IsSelected);
    }

    private void SetupIcon()
    {
        modelRoot.SetActive(false);
        iconRoot.SetActive(true);

        PowerUpInfo puInfo = listItemData.ItemData as PowerUpInfo;
        // Power-ups split on PowerUpType: EPowerUpType.Powerup takes its icon from itemsSettings
        // and the "pwr." key prefix, and any other subtype takes skillsSettings and "inpwr.".
        // Other item types keep whatever sprite and title the cell already had.
        if (puInfo != null && listItemData.ItemData.Type == EItemType.PowerUp)
        {
            if (puInfo.PowerUpType == EPowerUpType.Powerup)
            {
                iconImage.sprite = itemsSettings.GetPowerupIcon(listItemData.ItemData.ItemId);
                SetTitle(LocalizationManager.GetLocalizedString("pwr." + listItemData.ItemData.ItemId.ToLower() + ".name"));
            }
            else
            {
                iconImage.sprite = skillsSettings.GetInstPwrIcon(listItemData.ItemData.ItemId);
                SetTitle(LocalizationManager.GetLocalizedString("inpwr." + listItemData.ItemData.ItemId.ToLower() + ".name"));
            }
        }
        else if (listItemData.ItemData.Type == EItemType.QuestItem)
        {
        }

        iconItemsNumberText.text = "X" + listItemData.ItemData.Count;
        
        SetIsSelected(listItemData.IsSelected);
    }

    /// <summary>
    /// Picks the selection visual from the item type, so listItemData must be bound before this is
    /// called.
    /// </summary>
    private void SetIsSelected(bool value)
    {
        if (listItemData.ItemData.Type == EItemType.Parts ||
            listItemData.ItemData.Type == EItemType.Weapon)
        {
            modelSelectedRing.SetActive(value);
        }
        else
        {
            iconFrame.gameObject.SetActive(!value);
            iconSelectedFrame.gameObject.SetActive(value);

            // With the defaults 11 and 1, selection moves the mask corners 11 units outside the
            // anchors on every side (22 wider and taller). Deselection pulls them 1 unit inside (2
            // narrower and shorter).
            if (value == true)
            {
                iconMask.offsetMin = new Vector2(-selectedOffset, (-selectedOffset));
                iconMask.offsetMax = new Vector2(selectedOffset, selectedOffset);
            }
            else
            {
                iconMask.offsetMin = new Vector2(notSelectedOffset, notSelectedOffset);
                iconMask.offsetMax = new Vector2(-notSelectedOffset, (-notSelectedOffset));
            }
        }
    }

    private void SetTitle(string text)
    {
        titleText.text = text;
    }

    private void OnDataRefreshed()
    {
        RefreshCellView();
    }

    /// <summary>
    /// Called by the scroller and by OnDataRefreshed; it returns at once when no data is bound.
    /// </summary>
    public override void RefreshCellView()
    {
        if (listItemData == null)
        {
            return;
        }
        // This is a plain assignment, so only the cell that refreshed this data object most
        // recently receives its Refresh calls.
        listItemData.onRefresh = OnDataRefreshed;
        
        // Parts and weapons use the model layout; every other type uses the icon layout.
        if (listItemData.ItemData.Type == EItemType.Parts ||
            listItemData.ItemData.Type == EItemType.Weapon)
        {
            SetupModel();
        }
        else
        {
            SetupIcon();
        }
    }
}
