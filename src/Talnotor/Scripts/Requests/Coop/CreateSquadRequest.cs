/*
 * Builds COOP_CREATE_SQUAD, sending the member id list itself as the data attribute, and gets back
 * a RawResponse.
 */
using System;
using System.Collections.Generic;
using Talnotor.Responses;

namespace Talnotor.Requests.Coop
{
    public class CreateSquadRequest : TalnotorRequest<RawResponse>
    {
        public CreateSquadRequest( List<string> memberIds, Action<RawResponse> callback ) : base( "COOP_CREATE_SQUAD", callback )
        {
            request.SetEventAttribute( "data", memberIds );
        }
    }
}
