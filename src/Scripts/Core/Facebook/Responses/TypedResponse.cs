/*
 * Turns the "data" string of a reply into an EServerErrCodes value.
 */
using System;
using GameSparks.Core;
using Talnotor.DataTemplates;
using Talnotor.Extensions.GSHelpers;
using UnityEngine;

namespace Talnotor.Responses
{
   public class TypedResponse : TalnotorResponse<TypedResponse>
   {
      public EServerErrCodes ErrorCode { get; protected set; }

      /// <summary>
      /// Hides rather than overrides the base property, so the ErrorCode check applies only when
      /// accessed through a TypedResponse reference.
      /// </summary>
      public new bool HasErrors
      {
         get { return base.HasErrors || (this.ErrorCode != EServerErrCodes.no_Errors); }
      }

      public TypedResponse()
      {
         this.ErrorCode = EServerErrCodes.undefined;
      }

      protected override TypedResponse ParseInner(GSData data)
      {
         base.ParseInner(data);

         try
         {
            // An empty or unknown name makes Enum.Parse throw; the exception is only logged,
            // leaving ErrorCode at undefined on a fresh object.
            ErrorCode = (EServerErrCodes)Enum.Parse(typeof(EServerErrCodes), data.GetString("data", string.Empty));
         }
         catch (Exception e)
         {
            Debug.Log(e.Message);
         }

         return this;
      }
   }
}
