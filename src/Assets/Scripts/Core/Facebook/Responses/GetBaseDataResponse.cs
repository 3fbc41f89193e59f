/*
 * Builds one HomeBaseData per non-null entry of the "data" list into Locations.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
    public class GetBaseDataResponse : TalnotorResponse<GetBaseDataResponse>
    {

        public GetBaseDataResponse()
        {
        }

        public List<HomeBaseData> Locations { get; private set; }

        protected override GetBaseDataResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            // Created before the list is read, so a missing "data" list leaves Locations empty
            // rather than null, and each parse starts from a fresh list.
            Locations = new List<HomeBaseData>();

            List<GSData> gsData = data.GetGSDataList("data");
            if (gsData != null)
            {
                foreach (GSData item in gsData)
                {
                    if (item != null)
                    {
                        Locations.Add(new HomeBaseData(item));
                    }
                }
            }

            return this;
        }
    }
}
