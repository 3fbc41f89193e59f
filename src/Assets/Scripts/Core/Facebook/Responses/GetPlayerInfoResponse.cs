/*
 * Wraps the single "data" object of a player-info reply in a PlayerProfile; it is marked obsolete
 * in favour of GetPlayersInfoResponse, which reads a list.
 */
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
   [System.Obsolete("Response is obsoete now. Use GetPlayersInfoResponse instead.")]
   public class GetPlayerInfoResponse : TalnotorResponse<GetPlayerInfoResponse>
   {
      public PlayerProfile Profile;

      public GetPlayerInfoResponse()
      {
      }

      protected override GetPlayerInfoResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         Profile = new PlayerProfile(data.GetGSData("data"));

         return this;
      }
   }
}
