/*
 * Keeps the active quests as raw GSData entries from the data list and leaves their interpretation
 * to callers.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;
using Mapbox.Utils.JsonConverters;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Quests;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.Responses.Quests
{
    public class GetActiveQuestsResponse : TalnotorResponse<GetActiveQuestsResponse>
    {
        public List<GSData> rawQuests = new List<GSData>();

        public GetActiveQuestsResponse()
        {
            
        }

        protected override GetActiveQuestsResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            
            // When the data list is absent, the empty list created with the instance is kept, so
            // parsing does not leave rawQuests null.
            rawQuests = data.GetGSDataList("data") ?? rawQuests;

            return this;
        }
    }
}
