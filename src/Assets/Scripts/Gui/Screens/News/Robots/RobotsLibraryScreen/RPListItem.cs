/*
 * One entry in a scrolling list of owned items. UpdateByData fills it from an ItemInfo and shows
 * either the weapon layout or the power-up layout, each with an icon from itemsSettings, a
 * localized name and an "X" count. IsSelected switches the selection visuals that match the item
 * type. A click passes the entry to the callback given by SetClickCallback, then plays the UI
 * click sound. The owning list sets the callback once and calls UpdateByData again whenever it
 * reuses the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Talnotor.DataTemplates;


public class RPListItem : MonoBehaviour, IPointerClickHandler
{
    #region Editor Data

    [SerializeField]
    protected Text titleText = null;
    [SerializeField]
    protected GameObject gunIconRoot = null;
    [SerializeField]
    protected Image gunIconImage = null;
    [SerializeField]
    protected GameObject gunSelectedRing = null;
    [SerializeField]
    protected Text gunItemsNumberText = null;
    [SerializeField]
    protected GameObject pwrIconRoot = null;
    [SerializeField]
    protected Image pwrIconImage = null;
    [SerializeField]
    protected RectTransform pwrIconMask = null;
    [SerializeField]
    protected Image pwrFrame = null;
    [SerializeField]
    protected Image pwrSelectedFrame = null;
    [SerializeField]
    protected Text pwrItemsNumberText = null;

    [SerializeField]
    private ItemsSettings itemsSettings = null;

    #endregion // Editor Data

    #region Fields

    private ItemInfo itemData = null;
    private bool isSelected = false;

    /// <summary>
    /// Set by SetClickCallback; it may stay null, in which case a click only plays the sound.
    /// </summary>
    private System.Action<RPListItem> clickCallback = null;
    
    #endregion // Fields


    #region Properties

    public ItemInfo ItemData
    {
        get { return itemData; }
    }
    public bool IsSelected
    {
        get { return isSelected; }
        set { SetIsSelected(value); }
    }

    #endregion // Properties


    #region Unity Methods

    private void Start()
    {
    
    }

    private void Update()
    {
    
    }
    
    #endregion // Unity Methods



    #region Public Methods


    public void SetClickCallback(System.Action<RPListItem> callback)
    {
        clickCallback = callback;
    }

    /// <summary>
    /// A null data clears the stored item and the title but leaves the icons and counts as they
    /// were. Types other than Weapons and PowerUp are stored without changing any visuals.
    /// </summary>
    public void UpdateByData(ItemInfo data)
    {
        if (data == null)
        {
            itemData = null;
            SetTitle(string.Empty);
            return;
        }

        itemData = data;
        if (itemData.Type == EItemType.Weapons)
        {
            SetupGun();
        }
        else if (itemData.Type == EItemType.PowerUp)
        {
            SetupPowerup();
        }
    }

    private void SetupGun()
    {
        pwrIconRoot.SetActive(false);
        gunIconRoot.SetActive(true);

        gunIconImage.sprite = itemsSettings.GetWeaponIcon(itemData.ItemId);

        // The key is built from the lower-cased id, so an id of Gun1 looks up weapon.gun1.name; a
        // count of 3 shows as X3.
        SetTitle(LocalizationManager.GetLocalizedString(string.Format("weapon.{0}.name", itemData.ItemId.ToLower())));
        gunItemsNumberText.text = string.Format("X{0}", itemData.Count);
    }

    private void SetupPowerup()
    {
        gunIconRoot.SetActive(false);
        pwrIconRoot.SetActive(true);

        pwrIconImage.sprite = itemsSettings.GetPowerupIcon(itemData.ItemId);

        SetTitle(LocalizationManager.GetLocalizedString(string.Format("pwr.{0}.name", itemData.ItemId.ToLower())));
        pwrItemsNumberText.text = string.Format("X{0}", itemData.Count);
    }
    
    /// <summary>
    /// Weapons toggle only the ring; every other type takes the power-up branch, which swaps the
    /// frames and resizes the icon mask.
    /// </summary>
    private void SetIsSelected(bool value)
    {
        isSelected = value;
        if (itemData.Type == EItemType.Weapons)
        {
            gunSelectedRing.SetActive(value);
        }
        else
        {
            pwrFrame.gameObject.SetActive(!value);
            pwrSelectedFrame.gameObject.SetActive(value);
            if (value)
            {
                // When selected, the mask grows 11 units past its anchors on each side; when
                // unselected it sits 1 unit inside them.
                pwrIconMask.offsetMin = new Vector2(-11, -11);
                pwrIconMask.offsetMax = new Vector2(11, 11);
            }
            else
            {
                pwrIconMask.offsetMin = new Vector2(1, 1);
                pwrIconMask.offsetMax = new Vector2(-1, -1);
            }
        }
    }

    private void SetTitle(string text)
    {
        titleText.text = text;
    }
    #endregion // Public Methods

    public void OnPointerClick(PointerEventData eventData)
    {
        // The callback runs before the click sound is played.
        if (clickCallback != null) clickCallback(this);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }
}
