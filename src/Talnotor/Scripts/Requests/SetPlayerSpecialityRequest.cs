/*
 * Builds SET_PLAYER_SPECIALITY with the robot specialization under robot and the player
 * specialization under auxiliary. Both are sent as enum numbers, not names.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class SetPlayerSpecialityRequest : TalnotorRequest<SimpleResponse>
    {
        public SetPlayerSpecialityRequest( ERobotSpecializationType robot, EPlayerSpecializationType auxiliary, Action<SimpleResponse> callback ) : base("SET_PLAYER_SPECIALITY", callback)
        {
            request.SetEventAttribute( "robot", ( int )robot ).SetEventAttribute( "auxiliary", ( int )auxiliary );
        }
    }
}
