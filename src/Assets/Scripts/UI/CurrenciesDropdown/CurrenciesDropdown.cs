/*
 * Shows a price picker for several currencies. It has a caption with the chosen currency's price,
 * icon and tint, and an item list that opens on click. Start collects the child items, wires their
 * click callback to OnItemSelect and preselects the Nova item. Init then fills every item's price
 * from a dictionary and refreshes the caption. OnItemSelect is the one path that changes
 * currentItem, closes the list and moves the highlight, so SetCurrentCurrency and item clicks
 * behave the same.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Talnotor.DataTemplates;

public class CurrenciesDropdown : MonoBehaviour, IPointerClickHandler 
{
    #region Fields
   
    [SerializeField] private Text captionText;
    [SerializeField] private Image captionImage;
    [SerializeField] private Image captionBlurImage;
    [SerializeField] private RectTransform contentRoot;
    [SerializeField] private RectTransform contentItemsRoot;

    [SerializeField] private CurrenciesSettings currenciesSettings;

    /// <summary>
    /// Filled in Start; Init, Clear and the highlight loop in OnItemSelect all walk this list.
    /// </summary>
    private List<CurrenciesDropdownItem> currencyItems = new List<CurrenciesDropdownItem>();
    private CurrenciesDropdownItem currentItem;

    private bool isOpened = false;

    #endregion Fields

    #region Properties

    public CurrenciesDropdownItem CurrentItem { get { return currentItem; } }
    public ECurrencyType CurrentCurrency { get { return currentItem.CurrencyType;} }
    public int CurrentPrice { get { return currentItem.Price; } }

    #endregion Properties

    #region Methods

    private void Start()
    {
        // Passing true also finds items on inactive objects, so items under a hidden list are
        // collected.
        CurrenciesDropdownItem[] items = contentItemsRoot.GetComponentsInChildren<CurrenciesDropdownItem>(true);

        for (int i = 0; i < items.Length; ++i)
        {
            items[i].SetSelectCallback(OnItemSelect);
            currencyItems.Add(items[i]);

			// The Nova item becomes the starting selection and all others are unhighlighted.
			if (items[i].CurrencyType == ECurrencyType.Nova) 
			{
				currentItem = items[i];
				items[i].SetIsSelected(true);
			} 
			else 
			{
				items[i].SetIsSelected(false);
			}
        }
        
        currencyItems = new List<CurrenciesDropdownItem>(items);
    }

    private void Update()
    {
        
    }

	public void Init(Dictionary<ECurrencyType, int> prices)
    {
        foreach(CurrenciesDropdownItem item in currencyItems)
        {
			// Every item's currency must be a key in prices; a missing key throws
			// KeyNotFoundException from the indexer.
			item.Price = prices[item.CurrencyType];
        }

        // Re-selecting the current currency rewrites the caption with its new price.
        SetCurrentCurrency(currentItem.CurrencyType);
    }

	public void Clear()
    {
        foreach(CurrenciesDropdownItem item in currencyItems)
        {
            item.Price = 0;
        }

		// The result is a caption showing the Nova item with price 0.
		SetCurrentCurrency(ECurrencyType.Nova);
    }

    public void SetCurrentCurrency(ECurrencyType currency)
    {
        foreach(CurrenciesDropdownItem item in currencyItems)
        {
            if (item.CurrencyType == currency)
            {
                // Stops at the first match; a currency no item has leaves the selection unchanged.
                OnItemSelect(item);
                break;
            }
        }
    }

    private void OnItemSelect(CurrenciesDropdownItem item)
    {
        // Closing first means a pick from the open list also folds the list.
        SetCloseState();

        currentItem = item;

        captionText.text = currentItem.Price.ToString();
        captionImage.sprite = currenciesSettings.GetSprite(currentItem.CurrencyType);
        captionBlurImage.color = currenciesSettings.GetColor(currentItem.CurrencyType);

        foreach(CurrenciesDropdownItem it in currencyItems)
        {
            it.SetIsSelected(false);
        }

        item.SetIsSelected(true);
    }

    /// <summary>
    /// A click on the caption toggles the list between open and closed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        ChangeState();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void ChangeState()
    {
        isOpened = !isOpened;
        contentRoot.gameObject.SetActive(isOpened);
    }

    private void SetCloseState()
    {
        isOpened = false;
        contentRoot.gameObject.SetActive(isOpened);
    }

    #endregion Methods
}
