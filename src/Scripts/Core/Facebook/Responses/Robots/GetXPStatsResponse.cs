/*
 * Keeps the "data" object of an XP-stats reply in Response; when ParseInner gets null data,
 * Response keeps its previous value, which is null on a fresh object.
 */
using GameSparks.Core;

namespace Talnotor.Responses.Robots
{
    public class GetXPStatsResponse : TalnotorResponse<GetXPStatsResponse>
    {
        public GSData Response { get; private set; }

        public GetXPStatsResponse()
        {
        }

        protected override GetXPStatsResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            if (data != null)
            {
                Response = data.GetGSData("data");
            }

            return this;
        }
    }
}
