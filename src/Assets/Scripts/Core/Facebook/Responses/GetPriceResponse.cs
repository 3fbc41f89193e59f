/*
 * Reads a price for every ECurrencyType from the "data" object, whose keys are the currencies'
 * integer values written as strings.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
    /// <summary>
    /// Response schema for factory_get_price.
    /// </summary>
    public class GetPriceResponse : TalnotorResponse<GetPriceResponse>
    {
        public Dictionary<ECurrencyType, int> Prices = new Dictionary<ECurrencyType, int>();

        protected override GetPriceResponse ParseInner(GSData data)
        {
            base.ParseInner(data);
            GSData gsPrices = data.GetGSData("data");
            foreach (ECurrencyType currency in System.Enum.GetValues(typeof(ECurrencyType)))
            {
                // Example: a currency whose value is 2 is looked up under "2"; when that key holds
                // no integer, its price is stored as -1, so every currency gets an entry.
                if (gsPrices.GetInt(((int)currency).ToString()) != null)
                {
                    Prices.Add(currency, gsPrices.GetInt(((int)currency).ToString()).Value);
                }
                else
                {
                    Prices.Add(currency, -1);
                }
            }
            return this;
        }

    }
}
