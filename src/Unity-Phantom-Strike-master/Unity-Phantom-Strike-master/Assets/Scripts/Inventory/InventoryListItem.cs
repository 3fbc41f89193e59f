/*
 * Displays one inventory item as a standalone list entry. UpdateByData stores an ItemInfo and lays
 * it out as a large model image for parts and weapons, or as a framed icon for other types, with a
 * localized title and an "X" count. The IsSelected setter stores the selection in isSelected and
 * redraws it. A click invokes the callback set by SetClickCallback with this entry, then plays the
 * UI click sound.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryListItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] protected Text titleText = null;

    [SerializeField] protected GameObject modelRoot = null;
    [SerializeField] protected Image modelImage = null;
    [SerializeField] protected GameObject modelSelectedRing = null;
    [SerializeField] protected Text modelItemsNumberText = null;

    [SerializeField] protected GameObject iconRoot = null;
    [SerializeField] protected Image iconImage = null;
    [SerializeField] protected RectTransform iconMask = null;
    [SerializeField] protected Image iconFrame = null;
    [SerializeField] protected Image iconSelectedFrame = null;
    [SerializeField] protected Text iconItemsNumberText = null;
    [SerializeField] private ItemsSettings itemsSettings;
    [SerializeField] private SkillsSettings skillsSettings;

    private ItemInfo itemData = null;
    /// <summary>
    /// Holds the last value passed to the IsSelected setter; UpdateByData neither resets it nor
    /// redraws the selection.
    /// </summary>
    private bool isSelected = false;
    
    /// <summary>
    /// Set by the owning panel; while it is null, a click only plays the sound.
    /// </summary>
    protected InventoryListItemAction clickCallback = null;

    public ItemInfo ItemData
    {
        get
        {
            return itemData;
        }
    }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        // Redraws the selection visuals based on the type of ItemData, so an item must be bound
        // before this is assigned.
        set
        {
            SetIsSelected(value);
        }
    }

	private void Start ()
    {
        
	}

	private void Update ()
    {
		
	}

    public void SetClickCallback(InventoryListItemAction callback)
    {
        clickCallback = callback;
    }

    public void UpdateByData(ItemInfo data)
    {
        // Null clears only the title and the stored item; the previous image, count and selection
        // visuals stay on screen.
        if (data == null)
        {
            itemData = null;
            SetTitle(string.Empty);
            return;
        }

        itemData = data;

        if (itemData.Type == EItemType.Parts || itemData.Type == EItemType.Weapon)
        {
            SetupModel();
        }
        else
        {
            SetupIcon();
        }
    }

    private void SetupModel()
    {
        iconRoot.SetActive(false);
        modelRoot.SetActive(true);

        if (itemData.Type == EItemType.Parts)
        {
            // Uses the same sizes and key scheme as the scroller cell: 290 for parts, 350 for
            // weapons, and a key such as "robopart.<lowercased id>.name".
            modelImage.rectTransform.sizeDelta = new Vector2(290, 290);
            modelImage.sprite = itemsSettings.GetRoboPartIcon(itemData.ItemId);
            SetTitle(LocalizationManager.GetLocalizedString("robopart." + itemData.ItemId.ToLower() + ".name"));
        }
        else if (itemData.Type == EItemType.Weapon)
        {
            modelImage.rectTransform.sizeDelta = new Vector2(350, 350);
            modelImage.sprite = itemsSettings.GetWeaponIcon(itemData.ItemId);
            SetTitle(LocalizationManager.GetLocalizedString("weapon." + itemData.ItemId.ToLower() + ".name"));
        }

        modelItemsNumberText.text = "X" + itemData.Count;
    }

    private void SetupIcon()
    {
        modelRoot.SetActive(false);
        iconRoot.SetActive(true);

        // Only PowerUpInfo items typed PowerUp get a sprite and title. The Powerup subtype uses
        // itemsSettings and "pwr.", and other subtypes use skillsSettings and "inpwr.".
        PowerUpInfo puInfo = itemData as PowerUpInfo;
        if (puInfo != null && itemData.Type == EItemType.PowerUp)
        {
			if (puInfo.PowerUpType == EPowerUpType.Powerup)
			{
            	iconImage.sprite = itemsSettings.GetPowerupIcon(itemData.ItemId);
            	SetTitle(LocalizationManager.GetLocalizedString("pwr." + itemData.ItemId.ToLower() + ".name"));
			}
			else
			{
				iconImage.sprite = skillsSettings.GetInstPwrIcon(itemData.ItemId);
				SetTitle(LocalizationManager.GetLocalizedString("inpwr." + itemData.ItemId.ToLower() + ".name"));
			}
        }
        else if (itemData.Type == EItemType.QuestItem)
        {
        }

        iconItemsNumberText.text = "X" + itemData.Count;
    }

    private void SetIsSelected(bool value)
    {
        isSelected = value;

        if (itemData.Type == EItemType.Parts || itemData.Type == EItemType.Weapon)
        {
            modelSelectedRing.SetActive(value);
        }
        else
        {
            iconFrame.gameObject.SetActive(!value);
            iconSelectedFrame.gameObject.SetActive(value);

            // Offsets are fixed here: selected places the mask corners 11 units outside the
            // anchors on each side, and unselected places them 1 unit inside. A 100-unit-wide
            // anchor area therefore gives a 122-unit or a 98-unit mask.
            if (value == true)
            {
                iconMask.offsetMin = new Vector2(-11, -11);
                iconMask.offsetMax = new Vector2(11, 11);
            }
            else
            {
                iconMask.offsetMin = new Vector2(1, 1);
                iconMask.offsetMax = new Vector2(-1, -1);
            }
        }
    }

    private void SetTitle(string text)
    {
        titleText.text = text;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The callback runs before the click sound is requested; the panel uses it to toggle
        // selection.
        if (clickCallback != null)
        {
            clickCallback(this);
        }

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1.0f, 1.0f);
    }
}
