/*
 * Builds PLAYER_CHECK_DISPLAYNAME to check the name sent as displayName; the answer comes back as
 * a SimpleResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests.Registration
{
    public class CheckDisplayNameAccessibilityRequest : TalnotorRequest<SimpleResponse>
    {
        public CheckDisplayNameAccessibilityRequest( string displayName, Action<SimpleResponse> callback ) : 
            base( "PLAYER_CHECK_DISPLAYNAME", callback )
        {
            request.SetEventAttribute( "displayName", displayName );
        }
    }
}
