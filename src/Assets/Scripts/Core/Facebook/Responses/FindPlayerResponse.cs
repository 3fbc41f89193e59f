/*
 * Turns the "data" list of a player search into BasePlayerProfile objects, skipping null entries;
 * List is replaced with a fresh list on every parse and stays null before any.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
    public class FindPlayerResponse : TalnotorResponse<FindPlayerResponse>
    {

        public FindPlayerResponse()
        {
        }

        public List<BasePlayerProfile> List { get; private set; }

        protected override FindPlayerResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            List = new List<BasePlayerProfile>();

            foreach (GSData gsData in data.GetGSDataList("data"))
            {
                if (gsData != null)
                {
                    List.Add(new BasePlayerProfile(gsData));
                }
            }

            return this;
        }
    }
}
