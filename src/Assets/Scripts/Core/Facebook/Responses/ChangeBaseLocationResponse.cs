/*
 * Response holding the "data" object of a base-location change; Success reads its "success" flag
 * on each access, passing false as the fallback.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.Responses
{
   public class ChangeBaseLocationResponse : TalnotorResponse<ChangeBaseLocationResponse>
   {
      public bool Success { get { return GSHelper.GetBoolean(Data, "success", false); } }

      public GSData Data { get; protected set; }

      public ChangeBaseLocationResponse()
      {
      }

      protected override ChangeBaseLocationResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         Data = data.GetGSData("data");

         return this;
      }
   }
}
