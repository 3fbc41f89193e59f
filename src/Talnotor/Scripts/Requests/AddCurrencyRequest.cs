/*
 * Sends the DEBUG_PLAYER event with action earn_currency and a nested data object that holds the
 * currency type and the amount.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using GameSparks.Core;

namespace Talnotor.Requests
{
    public class AddCurrencyRequest : TalnotorRequest<SimpleResponse>
    {
        public AddCurrencyRequest( ECurrencyType type, int amount, Action<SimpleResponse> callback ) : base("DEBUG_PLAYER", callback)
        {
            request.SetEventAttribute( "action", "earn_currency" );
            var dt = new GSRequestData();
            // The (int) cast sends the enum's underlying number, not its name.
            dt.AddNumber( "type", ( int )type );
            dt.AddNumber( "amount", amount );
            request.SetEventAttribute( "data", dt );
        }
    }
}
