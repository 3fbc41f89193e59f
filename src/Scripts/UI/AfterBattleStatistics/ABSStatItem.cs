/*
 * Fills one after-battle stat row; currency rows set only the first value and the icon, leaving
 * the title and second value untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ABSStatItem : MonoBehaviour
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GameObject iconRoot;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image blurImage;
    [SerializeField]
    private Text firstValueText;
    [SerializeField]
    private Text secondValueText;
    [SerializeField]
    private LayoutElement titleLE;
    [SerializeField]
    private LayoutElement iconLE;

    public void InitStat(string title, string firstValue, string secondValue, Color valueColor, Sprite icon, Color blur, Color iconColor, bool isCurrency)
    {
        if (!isCurrency)
        {
            titleText.text = title;
            secondValueText.text = secondValue;
            secondValueText.color = valueColor;
        }

        firstValueText.text = firstValue;
        firstValueText.color = valueColor;

        bool hasIcon = icon != null;

        if (hasIcon == false)
        {
            iconRoot.SetActive(hasIcon);
            // Without an icon, the icon root is hidden and its minimum width is added to the
            // title's, so the row keeps its width. The width is added again on each call, and the
            // screen creates a fresh item for each stat.
            titleLE.minWidth += iconLE.minWidth;
            return;
        }

        iconImage.sprite = icon;
        iconImage.color = iconColor;
        blurImage.color = blur;
    }
}
