/*
 * Builds the GET_ALL_ROBOTS event, which has no attributes, and parses its reply as a
 * GetAllRobotsResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class GetAllRobotsRequest : TalnotorRequest<GetAllRobotsResponse>
    {
        public GetAllRobotsRequest( Action<GetAllRobotsResponse> callback) : base( "GET_ALL_ROBOTS", callback )
        {
        }
    }
}
