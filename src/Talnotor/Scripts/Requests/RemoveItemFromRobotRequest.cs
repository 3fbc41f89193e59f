/*
 * Builds REMOVE_ITEM_FROM_ROBOT naming the robot and the item type, sent as its EItemType number.
 * Replies are parsed as RemoveItemFromRobotResponse.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class RemoveItemFromRobotRequest : TalnotorRequest<RemoveItemFromRobotResponse>
    {
        public RemoveItemFromRobotRequest( string robotId, EItemType itemType, Action<RemoveItemFromRobotResponse> callback ) : base("REMOVE_ITEM_FROM_ROBOT", callback)
        {
            request.SetEventAttribute("robotId", robotId).SetEventAttribute("itemType", (int)itemType);
        }
    }
}
