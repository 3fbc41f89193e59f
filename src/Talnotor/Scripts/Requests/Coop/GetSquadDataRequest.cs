/*
 * Builds the COOP_GET_SQUAD_DATA event, which has no attributes; the squad data comes back as a
 * RawResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests.Coop
{
    public class GetSquadDataRequest : TalnotorRequest<RawResponse>
    {
        public GetSquadDataRequest( Action<RawResponse> callback ) : base( "COOP_GET_SQUAD_DATA", callback )
        {
            
        }
    }
}
