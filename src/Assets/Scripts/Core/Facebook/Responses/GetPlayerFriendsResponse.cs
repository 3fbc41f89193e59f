/*
 * Keeps the friends "data" list raw and builds PlayerProfile objects only when GetParsedList is
 * called.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
   public class GetPlayerFriendsResponse : TalnotorResponse<GetPlayerFriendsResponse>
   {
      public List<GSData> RawList { get; private set; }

      public GetPlayerFriendsResponse()
      {
         RawList = new List<GSData>();
      }

      protected override GetPlayerFriendsResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         // Falls back to an empty list, so RawList is never null and GetParsedList needs no check;
         // each GetParsedList call builds new profiles.
         RawList = data.GetGSDataList("data") ?? new List<GSData>();

         return this;
      }

      public List<PlayerProfile> GetParsedList()
      {
         List<PlayerProfile> list =
            new List<PlayerProfile>();

         for (int i = 0; i < RawList.Count; i++)
         {
            list.Add(new PlayerProfile(RawList[i]));
         }

         return list;
      }
   }
}
