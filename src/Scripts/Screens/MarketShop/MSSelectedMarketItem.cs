/*
 * Shows the selected market item as a robot part icon and localized name, or clears the view when
 * given null.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class MSSelectedMarketItem : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GameObject modelRoot;
    [SerializeField]
    private Image modelImage;
    [SerializeField]
    private ItemsSettings itemsSettings;

    private MarketItem marketItemData;

    #endregion

    #region Properties

    public MarketItem MarketItemData { get { return marketItemData; } }

    #endregion

    #region Methods

    public void UpdateByData(MarketItem marketItem)
    {
        if (marketItem == null)
        {
            Clear();
            return;
        }

        marketItemData = marketItem;
        modelRoot.SetActive(true);
        modelImage.sprite = itemsSettings.GetRoboPartIcon(marketItem.ItemId);
        // The key uses the lower-cased id, e.g. ItemId "Arm01" gives "robopart.arm01.name".
        titleText.text = LocalizationManager.GetLocalizedString(string.Format("robopart.{0}.name", marketItem.ItemId.ToLower()));
    }

    /// <summary>
    /// Also used for null input; the sprite is kept and only hidden with its root.
    /// </summary>
    public void Clear()
    {
        marketItemData = null;
        modelRoot.SetActive(false);
        titleText.text = string.Empty;
    }

    #endregion
}
