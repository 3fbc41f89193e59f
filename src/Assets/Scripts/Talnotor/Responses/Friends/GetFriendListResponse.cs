/*
 * Parses a friend list reply into two lists of BasePlayerProfile, accepted friends and pending
 * ones, read from the friends and pending arrays of the data object.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;

namespace Talnotor.Responses.Friends
{

    public class GetFriendListResponse : TalnotorResponse<GetFriendListResponse>
    {
        public List<BasePlayerProfile> Friends = new List<BasePlayerProfile>();
        public List<BasePlayerProfile> Pending = new List<BasePlayerProfile>();

        protected override GetFriendListResponse ParseInner(GameSparks.Core.GSData data)
        {
            base.ParseInner(data);
            var data_friends_pend =  data.GetGSData("data");

            // Both lists are cleared only when a data object is present, so a reply without one
            // leaves the lists as they were.
            if (data_friends_pend != null)
            {
                Friends.Clear();
                Pending.Clear();

                var data_friends = data_friends_pend.GetGSDataList("friends");

                // Each array is optional; a missing one leaves its list empty, while the other is
                // still filled.
                if (data_friends != null)
                {
                    data_friends.ForEach(x =>
                    {
                        Friends.Add(new BasePlayerProfile(x));
                    });
                }

                var data_pending = data_friends_pend.GetGSDataList("pending");

                if (data_pending != null)
                {
                    data_pending.ForEach(x =>
                    {
                        Pending.Add(new BasePlayerProfile(x));
                    });
                }

            }

            return this;
        }
    }
}
