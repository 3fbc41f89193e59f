/*
 * Builds the QUEST_GET_ACTIVE_QUESTS event, which has no attributes, and parses its reply as a
 * GetActiveQuestsResponse.
 */
using System;
using Talnotor.Responses.Quests;

namespace Talnotor.Requests.Quests
{
    public class GetActiveQuestsRequest : TalnotorRequest<GetActiveQuestsResponse>
    {
        public GetActiveQuestsRequest( Action<GetActiveQuestsResponse> callback ) : base("QUEST_GET_ACTIVE_QUESTS", callback)
        {
        }
    }
}
