/*
 * Suceeded is true only when "data" holds boolean true; a missing value or false both give false.
 */
using GameSparks.Core;

namespace Talnotor.Responses
{
   public class SimpleResponse : TalnotorResponse<SimpleResponse>
   {
      public bool Suceeded { get; private set; }

      public SimpleResponse()
      {
      }

      protected override SimpleResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         Suceeded = (data.GetBoolean("data") != null && (bool)data.GetBoolean("data"));

         return this;
      }
   }
}
