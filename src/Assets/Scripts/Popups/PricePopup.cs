/*
 * Shows a price split into five currencies and two captioned buttons, and reports which button
 * closed it. The caller calls Init with the price and both titles. The first button then reports
 * true and the second reports false, each through the inherited close callback after hiding.
 */
using Talnotor.DataTemplates;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PricePopup : IngamePopup
{
    [SerializeField]
    private CurrencyPanel currency;
    [SerializeField]
    private Button firstBtn;
    [SerializeField]
    private Button secondBtn;

    /// <summary>
    /// The price dictionary must hold an entry for each of the five currencies read here. A missing
    /// key throws KeyNotFoundException before the buttons get their titles.
    /// </summary>
    public void Init(IDictionary<ECurrencyType, int> price, string firstBtnTitle, string secondBtnTitle)
    {
        currency.Show();
        currency.UpdateValues(price[ECurrencyType.Nova], price[ECurrencyType.Utri], price[ECurrencyType.Amel], price[ECurrencyType.Onry], price[ECurrencyType.Drec]);
        InitButtons(firstBtnTitle, secondBtnTitle);
    }

    private void InitButtons(string firstBtnTitle, string secondBtnTitle)
    {
        // Passing true includes inactive children, so the caption is set even when the label
        // object is disabled.
        firstBtn.GetComponentInChildren<Text>(true).text = firstBtnTitle;
        secondBtn.GetComponentInChildren<Text>(true).text = secondBtnTitle;
    }

    // 一番目のボタンが押された時
    public void OnFirstBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(true);
        }
    }

    // ２番目のボタンが押された時
    public void OnSecondBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(false);
        }
    }
}
