/*
 * Sets a currency icon and glow colour, and shows amounts with no decimals and spaces between
 * thousands.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ResourceItem : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private Image bgGlowImage;

    private int maxDigits;

    public void Init(Sprite image, Color glowColor, long amount, int maxDigits)
    {
        iconImage.overrideSprite = image;

        this.maxDigits = maxDigits;
        
        bgGlowImage.color = glowColor;
    }

    public void SetAmount(long amount)
    {
        amountText.text = GetFormattedAmount(amount);
    }

    private string GetFormattedAmount(long amount)
    {
        // A new en-US culture is built on each call without user overrides and then edited:
        // 1234567 formats as "1 234 567".
        CultureInfo culture = new CultureInfo("en-US", false);
        NumberFormatInfo format = culture.NumberFormat;
        format.NumberDecimalDigits = 0;
        format.NumberGroupSeparator = " ";
        
        return amount.ToString("N", culture);
    }
}
