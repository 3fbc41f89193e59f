/*
 * Builds PLAYER_CHANGE_CREDS with one data object. It always carries the current password as
 * curPwd and adds each new value only when one is given. Replies are parsed as TypedResponse.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Helpers;
using Talnotor.Responses;
using GameSparks.Core;

namespace Talnotor.Requests.Registration
{
    public class ChangePlayerCredsRequest : TalnotorRequest<TypedResponse>
    {
        public ChangePlayerCredsRequest( string pwd, string userName, string displayName, string newPassword, 
            BasePlayerProfile.ProfileIcon avatar, Action<TypedResponse> callback ) : base("PLAYER_CHANGE_CREDS", callback)
        {
            var data = new Dictionary<string, object>
            {
                {"curPwd", pwd}
            };
            // Empty fields are left out rather than sent blank; for example, setting only
            // displayName yields {curPwd, displayName}.
            if( !userName.IsEmpty() )
            {
                data["userName"] = userName;
            }
            if( !displayName.IsEmpty() )
            {
                data["displayName"] = displayName;
            }
            if( !newPassword.IsEmpty() )
            {
                data["password"] = newPassword;
            }
            if( avatar != null )
            {
                // The avatar goes as a nested object, with Type's ToString text under type and
                // Data under id.
                data["avatar"] = new Dictionary<string, object>
                {
                    { "type", avatar.Type.ToString() },
                    { "id", avatar.Data }
                };
            }
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
