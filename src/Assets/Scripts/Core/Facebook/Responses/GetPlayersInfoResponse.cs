/*
 * Stores the raw "data" profile list; Profiles converts it into new PlayerProfile objects on every
 * read.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
   public class GetPlayersInfoResponse : TalnotorResponse<GetPlayersInfoResponse>
   {
      public List<GSData> RawProfiles = new List<GSData>();

      public GetPlayersInfoResponse()
      {
      }

      public List<PlayerProfile> Profiles
      {
         get
         {
            // A null or empty RawProfiles yields a new empty list, so callers never get null.
            return (RawProfiles != null && RawProfiles.Count > 0) ? RawProfiles.ConvertAll(x => new PlayerProfile(x)) : new List<PlayerProfile>();
         }
      }

      protected override GetPlayersInfoResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         RawProfiles = data.GetGSDataList("data");

         return this;
      }
   }
}
