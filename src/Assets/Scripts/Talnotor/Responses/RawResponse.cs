/*
 * Exposes the reply's data object without interpretation, after the shared server time and
 * maintenance fields are read, as the robot skills request expects.
 */
using Talnotor.Extensions.GSHelpers;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class RawResponse : TalnotorResponse<RawResponse> {
		public RawResponse() { }

		/// <summary>
		/// Полученные данные, вида &lt;контроллер, данные&gt;
		/// </summary>
		/// <value>The data.</value>
		public GSData Data { get; protected set; }

		protected override RawResponse ParseInner( GSData data ) {
            base.ParseInner( data );

            Data = data.GetGSData("data");
            
		    return this;
        }
    }
}
