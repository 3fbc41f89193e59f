/*
 * Sends PUSH_TOGGLE with value as text: true.ToString() gives "True", which is lowercased to
 * "true", and false becomes "false".
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class PushToggleRequest : TalnotorRequest<SimpleResponse>
    {
        public PushToggleRequest( bool value, Action<SimpleResponse> callback ) : base("PUSH_TOGGLE", callback)
        {
            request.SetEventAttribute( "value", value.ToString().ToLower() );
        }
    }
}
