/*
 * Builds LOCALIZATION_CHECK, sending the client's local version number as version; the reply stays
 * a RawResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests.Localization
{
    public class GetLocalizationData : TalnotorRequest<RawResponse>
    {
        public GetLocalizationData( int localVersion, Action<RawResponse> callback ) : base( "LOCALIZATION_CHECK", callback )
        {
            request.SetEventAttribute( "version", localVersion );
        }
    }
}
