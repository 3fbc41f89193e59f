/*
 * Reads the integer "data" value into Slots, using 0 when the reply carries no integer there.
 */
using GameSparks.Core;

namespace Talnotor.Responses
{
    public class StationSlotsCountResponse : TalnotorResponse<StationSlotsCountResponse>
   {
      public int Slots = 0;

      public StationSlotsCountResponse()
      {
      }

      protected override StationSlotsCountResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         Slots = (data.GetInt("data") == null) ? 0 : data.GetInt("data").Value;

         return this;
      }
   }
}
