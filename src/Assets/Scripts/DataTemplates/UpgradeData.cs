/*
 * Reads factory upgrade offers, and a robot's or item's upgrade lists, from GSData. UpgradeData
 * maps the id string onto EUpgradeId without regard to case and sets a price for each currency in
 * its fixed list. SUpgrades builds the finished and in-progress lists of Upgrade entries, which
 * are empty when the data or the key is absent.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates
{
    // A factory upgrade on offer: {id, name, duration (s), price{currency: amount}}, where a currency key is
    // its number or its lower-case name; every currency has a price (0 when not asked).
    public class UpgradeData
    {
        /// <summary>
        /// Only these five currencies get a Prices entry; any other currency the server sends is
        /// not read.
        /// </summary>
        private static readonly ECurrencyType[] currencies = { ECurrencyType.Nova, ECurrencyType.Utri, ECurrencyType.Amel, ECurrencyType.Onry, ECurrencyType.Drec };

        public EUpgradeId Id { get; private set; }
        public string Name { get; private set; }
        public float Duration { get; private set; }
        public IDictionary<ECurrencyType, int> Prices { get; private set; }

        public UpgradeData(GSData data)
        {
            EUpgradeId id;
            // An unknown or empty id becomes Unknown. TryParse also takes numbers, so "2" gives
            // defence, and Name then falls back to the parsed id's name.
            Id = System.Enum.TryParse(GSHelper.GetString(data, "id", string.Empty), true, out id) ? id : EUpgradeId.Unknown;
            Name = GSHelper.GetString(data, "name", Id.ToString());
            Duration = GSHelper.GetFloat(data, "duration", 0);

            Prices = new Dictionary<ECurrencyType, int>();
            GSData price = data.GetGSData("price");
            foreach (ECurrencyType currency in currencies)
            {
                int byNumber = GSHelper.GetInt(price, ((int)currency).ToString(), 0);
                // The lower-case name key is read first, with the number key's value as the
                // fallback. For a currency numbered n, {"n": 50, "utri": 80} gives Utri 80, {"n":
                // 50} gives 50, and neither key gives 0.
                Prices[currency] = GSHelper.GetInt(price, currency.ToString().ToLower(), byNumber);
            }
        }
    }

    // The upgrades of a robot or an item: {finished[], inProgress[]}.
    public struct SUpgrades
    {
        public List<Upgrade> Finished { get; private set; }
        public List<Upgrade> InProgress { get; private set; }

        public SUpgrades(GSData data)
        {
            Finished = Read(data, "finished");
            InProgress = Read(data, "inProgress");
        }

        private static List<Upgrade> Read(GSData data, string key)
        {
            var list = new List<Upgrade>();
            List<GSData> items = data != null ? data.GetGSDataList(key) : null;
            if (items != null)
            {
                items.ForEach(x => list.Add(new Upgrade(x)));
            }
            return list;
        }
    }
}
