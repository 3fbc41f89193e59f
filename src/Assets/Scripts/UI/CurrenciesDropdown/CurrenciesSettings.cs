/*
 * An editor-made asset that maps each currency to an icon and a colour. Lookups take the first
 * matching entry and fall back to no sprite or to white.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

[CreateAssetMenu(fileName = "CurrenciesSettings", menuName = "Create currencies settings")]
public class CurrenciesSettings : ScriptableObject
{
    [Serializable]
    public class CurrencySettings
    {
        public ECurrencyType currency;
        public Sprite icon;
        /// <summary>
        /// White is both the default for new entries and the fallback when a currency has no entry.
        /// </summary>
        public Color color = Color.white;
    }

    [SerializeField]
    private List<CurrencySettings> currencies = new List<CurrencySettings>();

    public Sprite GetSprite(ECurrencyType currency)
    {
        CurrencySettings settings = currencies.Find(x => x.currency == currency);
        return settings != null ? settings.icon : null;
    }

    public Color GetColor(ECurrencyType currency)
    {
        CurrencySettings settings = currencies.Find(x => x.currency == currency);
        return settings != null ? settings.color : Color.white;
    }
}
