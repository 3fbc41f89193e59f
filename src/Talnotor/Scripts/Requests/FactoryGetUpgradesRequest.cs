/*
 * Builds the FACTORY_GET_UPGRADES event, which has no attributes, and parses its reply as a
 * FactoryGetUpgradesResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class FactoryGetUpgradesRequest : TalnotorRequest<FactoryGetUpgradesResponse>
    {
        public FactoryGetUpgradesRequest( Action<FactoryGetUpgradesResponse> callback ) : base("FACTORY_GET_UPGRADES", callback)
        {
        }
    }
}
