/*
 * Shows five currency amounts, each with its own ResourceItem, backed by one cached value per
 * currency. Show creates the items once, then syncs from the player's account balance and listens
 * for balance changes; Hide and OnDestroy stop listening. Incoming totals are turned into deltas
 * against the cache and passed to UpdateResourceAnimated, which adds them back. The cache
 * therefore ends at the new total, and SetValueOf rewrites that currency's label.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

public class CurrencyPanel : MapPanel
{
    [SerializeField]
    private Transform itemsCountainer;
    [SerializeField]
    private ResourceItem itemPrefab;
    [Space(5)]
    [Range(3, 10)]
    [SerializeField]
    private int digitsNumber;
    [SerializeField]
    private CurrenciesSettings currenciesSettings;

    /// <summary>
    /// Cached amounts; a currency with no entry reads as 0 through GetValueOf.
    /// </summary>
    private Dictionary<ECurrencyType, long> values = new Dictionary<ECurrencyType, long>();
    /// <summary>
    /// One item per currency, created by ShowItem.
    /// </summary>
    private Dictionary<ECurrencyType, ResourceItem> items = new Dictionary<ECurrencyType, ResourceItem>();

    public long Novas => GetValueOf(ECurrencyType.Nova);
    public long Utrian => GetValueOf(ECurrencyType.Utri);
    public long Amelinium => GetValueOf(ECurrencyType.Amel);
    public long Onryx => GetValueOf(ECurrencyType.Onry);
    public long Drecium => GetValueOf(ECurrencyType.Drec);

    public void UpdateValues(long novasValue, long utrianValue, long ameliniumValue, long onryxValue, long dreciumValue)
    {
        // Example: a cached 100 and a new 150 give a delta of 50, and 100 + 50 sets 150.
        UpdateResourceAnimated(ECurrencyType.Amel, ameliniumValue - GetValueOf(ECurrencyType.Amel));
        UpdateResourceAnimated(ECurrencyType.Drec, dreciumValue - GetValueOf(ECurrencyType.Drec));
        UpdateResourceAnimated(ECurrencyType.Nova, novasValue - GetValueOf(ECurrencyType.Nova));
        UpdateResourceAnimated(ECurrencyType.Onry, onryxValue - GetValueOf(ECurrencyType.Onry));
        UpdateResourceAnimated(ECurrencyType.Utri, utrianValue - GetValueOf(ECurrencyType.Utri));
    }

    public void UpdateResourceAnimated(ECurrencyType type, long delta)
    {
        SetValueOf(type, GetValueOf(type) + delta);
    }

    public void SetValueOf(ECurrencyType type, long value)
    {
        values[type] = value;
        UpdateUI(type);
    }

    protected long GetValueOf(ECurrencyType type)
    {
        return !values.ContainsKey(type) ? 0 : values[type];
    }

    protected void UpdateUI(ECurrencyType type)
    {
        // Indexing throws KeyNotFoundException when ShowItem hasn't yet created this currency's
        // item, so updates must come after Show.
        if (items[type] != null)
        {
            items[type].SetAmount(GetValueOf(type));
        }
    }

    public override void Show()
    {
        base.Show();
        ShowItem(ECurrencyType.Nova, GetValueOf(ECurrencyType.Nova));
        ShowItem(ECurrencyType.Utri, GetValueOf(ECurrencyType.Utri));
        ShowItem(ECurrencyType.Amel, GetValueOf(ECurrencyType.Amel));
        ShowItem(ECurrencyType.Onry, GetValueOf(ECurrencyType.Onry));
        ShowItem(ECurrencyType.Drec, GetValueOf(ECurrencyType.Drec));

        // ShowItem's Init doesn't write the label. This call reaches SetValueOf for every
        // currency, even with a zero delta, and that writes each amount.
        OnBalanceChanged(GameData.MyProfile.Balance);
        // Removing before adding keeps a single subscription when Show runs again.
        GameData.MyProfile.Balance.onChanged -= OnBalanceChanged;
        GameData.MyProfile.Balance.onChanged += OnBalanceChanged;
    }

    public override void Hide()
    {
        GameData.MyProfile.Balance.onChanged -= OnBalanceChanged;
        base.Hide();
    }

    private void OnDestroy()
    {
        GameData.MyProfile.Balance.onChanged -= OnBalanceChanged;
    }

    protected void OnBalanceChanged(AccountBalance balance)
    {
        UpdateResourceAnimated(ECurrencyType.Nova, balance.Novas - GetValueOf(ECurrencyType.Nova));
        UpdateResourceAnimated(ECurrencyType.Utri, balance.Utrian - GetValueOf(ECurrencyType.Utri));
        UpdateResourceAnimated(ECurrencyType.Amel, balance.Amelinium - GetValueOf(ECurrencyType.Amel));
        UpdateResourceAnimated(ECurrencyType.Onry, balance.Onryx - GetValueOf(ECurrencyType.Onry));
        UpdateResourceAnimated(ECurrencyType.Drec, balance.Drecium - GetValueOf(ECurrencyType.Drec));
    }

    private void ShowItem(ECurrencyType type, long amount)
    {
        // The null check also treats a destroyed item as missing, so that item is recreated.
        if (items.ContainsKey(type) && items[type] != null) return;

        items[type] = Instantiate(itemPrefab, itemsCountainer);
        items[type].Init(currenciesSettings.GetSprite(type), currenciesSettings.GetColor(type), amount, digitsNumber);
    }

    /// <summary>
    /// Inspector pairing of a currency with its icon and glow colour.
    /// </summary>
    [System.Serializable]
    public class ResourceSprite
    {
        public ECurrencyType type;
        public Sprite icon;
        public Color glowColor;
    }
}
