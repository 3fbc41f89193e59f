/*
 * Builds PRECOMBAT_INVITE_ANSWER by converting the answer with ToGSData and wrapping the result in
 * GSRequestData under data. A null data argument throws during construction.
 */
using GameSparks.Api.Responses;
using Talnotor.Extensions;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using GameSparks.Core;

namespace Talnotor.Requests
{
    public class PrecombatAnswerRequest : TalnotorRequest<SimpleResponse>
    {
        public PrecombatAnswerRequest( PrecombatAnswerData data, Action<SimpleResponse> callback)
            : base("PRECOMBAT_INVITE_ANSWER", callback)
        {
            request.SetEventAttribute( "data", new GSRequestData( data.ToGSData() ) );
        }
    }
}
