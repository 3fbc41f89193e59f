/*
 * Builds INSTALL_ITEM_IN_ROBOT with robotId, itemId and updateId. An empty updateId is sent as
 * null, so the event sees an empty string and no update the same way.
 */
using Talnotor.Helpers;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class InstallItemInRobotRequest : TalnotorRequest<InstallItemInRobotResponse>
    {
        public InstallItemInRobotRequest( string robotId, string itemId, string updateId, Action<InstallItemInRobotResponse> callback ) : base("INSTALL_ITEM_IN_ROBOT", callback)
        {
            request.SetEventAttribute("robotId", robotId).SetEventAttribute("itemId", itemId)
                .SetEventAttribute("updateId", !updateId.IsEmpty()? updateId : null);
        }
    }
}
