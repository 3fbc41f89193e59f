/*
 * One selectable row of the currency dropdown. It shows its currency's icon and tint from shared
 * settings, its price as text, and a highlight its owner switches on or off. A click passes the
 * item itself to the callback its owner registered, so the owner decides the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;

public class CurrenciesDropdownItem : MonoBehaviour, IPointerClickHandler
{
    #region Fields

    [SerializeField] private ECurrencyType currencyType;
    [SerializeField] private Image iconImage;
    [SerializeField] private Image iconBlurImage;
    [SerializeField] private Text labelText;
    [SerializeField] private Image selectedImage;
    [SerializeField] private CurrenciesSettings currenciesSettings;

    private int price = 0;

    /// <summary>
    /// Only one callback is held; SetSelectCallback replaces any earlier one.
    /// </summary>
    private DropdownCurrencyItemSelectAction selectCallback;
    public delegate void DropdownCurrencyItemSelectAction(CurrenciesDropdownItem item);

    #endregion Fields

    #region Properties

    public ECurrencyType CurrencyType { get { return currencyType; } }
    /// <summary>
    /// The setter refreshes the label at once, so assigning Price is enough to update the display.
    /// </summary>
    public int Price { get { return price; } set { price = value; UpdatePriceText(); } }

    #endregion Properties

    #region Methods

    private void Start()
    {
        // Icon and tint are applied once here, from the serialized currencyType.
        IconUpdate();
    }

    private void Update()
    {

    }

    private void IconUpdate()
    {
        iconImage.sprite = currenciesSettings.GetSprite(currencyType);
        iconBlurImage.color = currenciesSettings.GetColor(currencyType);
    }

    private void UpdatePriceText()
    {
        labelText.text = price.ToString();
    }

    public void SetIsSelected(bool isSelected)
    {
        selectedImage.gameObject.SetActive(isSelected);
    }

    public void SetSelectCallback(DropdownCurrencyItemSelectAction callback)
    {
        selectCallback = callback;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Without a registered callback a click does nothing, and no sound plays either.
        if (selectCallback != null)
        {
            selectCallback(this);
            SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        }
    }

    #endregion Methods
}
