/*
 * Builds COOP_SET_BASE_POSITION from the location's ToGSData output, wrapped as GSRequestData
 * under data. A null pos throws while the constructor runs.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using GameSparks.Core;

namespace Talnotor.Requests.Coop
{
    public class CoopSetBasePositionRequest : TalnotorRequest<RawResponse>
    {
        public CoopSetBasePositionRequest( LocationData pos, System.Action<RawResponse> callback ) 
            : base( "COOP_SET_BASE_POSITION", callback )
        {
            request.SetEventAttribute( "data", new GSRequestData( pos.ToGSData() ) );
        }
    }
}
