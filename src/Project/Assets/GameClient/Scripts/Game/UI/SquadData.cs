/*
 * Keeps the list of the other squad members and their last known positions in step with server
 * data. The constructor subscribes to the server's script messages, and both Refresh and the
 * COOP_* messages pass the data to Update. Update runs Parse and raises the dismiss event when a
 * valid squad turns invalid. Parse rebuilds the member list and diffs it by id against the old one
 * to raise joined and left events, while Move records each location and reports changes.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Responses;
using UnityEngine;

namespace Talnotor.DataTemplates.Coop
{
    // The player's co-op squad (party mode): {id, members:[player with location{x, y}]}, from COOP_GET_SQUAD_DATA
    // and the server's COOP_* messages; the other members' arrivals, departures and moves are raised as events.
    public class SquadData
    {
        private string squadId;
        private string ownId;
        /// <summary>
        /// Holds the other members only; the owner's id is never added.
        /// </summary>
        private List<PlayerProfile> members = new List<PlayerProfile>();
        /// <summary>
        /// Last location per member id; entries of members who left are removed in Parse.
        /// </summary>
        private Dictionary<string, Vector2d> locations = new Dictionary<string, Vector2d>();

        public event Action<List<PlayerProfile>> OnMemberJoined;
        public event Action<List<PlayerProfile>> OnMemberLeft;
        public event Action<PlayerProfile, Vector2d, Vector2d> OnMemberMoved;
        public event Action<SquadData> OnDissmissed;

        public SquadData(PlayerProfile owner)
        {
            // Without an owner, the signed-in user's id is the one left out of members.
            ownId = owner != null ? owner.Id : GameSparksManager.UserId;
            GameSparksManager.Instance.MessageListener += OnScriptMessage;
        }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(squadId); }
        }

        public static void CreateSquad(List<string> playerIds, Action<RawResponse> callback)
        {
            GameSparksManager.Instance.CreateSquad(playerIds, callback);
        }

        public void Refresh()
        {
            GameSparksManager.Instance.GetSquadData(x =>
            {
                if (x != null && !x.HasErrors)
                {
                    Update(x.Data);
                }
            });
        }

        public void Reset()
        {
            squadId = null;
            members.Clear();
            locations.Clear();
        }

        public void Parse(GSData data)
        {
            // Null data gives no id and an empty list, so every current member is reported as
            // left.
            squadId = data == null ? null : GSHelper.GetString(data, "id", null);
            var list = new List<PlayerProfile>();
            var membersData = data == null ? null : data.GetGSDataList("members");
            if (membersData != null)
            {
                membersData.ForEach(x =>
                {
                    var member = new PlayerProfile(x);
                    if (member.Id != ownId)
                    {
                        list.Add(member);
                        // Move runs before the diff, so a newly joined member's first location is
                        // stored without a move event.
                        Move(member, x.GetGSData("location"));
                    }
                });
            }

            // Found by id: old [A, B] and new [B, C] give joined [C] and left [A].
            var joined = list.FindAll(x => !members.Exists(y => y.Id == x.Id));
            var left = members.FindAll(x => !list.Exists(y => y.Id == x.Id));
            members = list;
            // Dropping the locations means a member who returns later raises no move for the first
            // position.
            left.ForEach(x => locations.Remove(x.Id));

            if (joined.Count > 0)
            {
                OnMemberJoined.SafeInvoke(joined);
            }
            if (left.Count > 0)
            {
                OnMemberLeft.SafeInvoke(left);
            }
        }

        private void Move(PlayerProfile member, GSData location)
        {
            if (location == null)
            {
                return;
            }
            // A missing x or y reads as 0.
            var to = new Vector2d(GSHelper.GetDouble(location, "x", 0), GSHelper.GetDouble(location, "y", 0));
            Vector2d from;
            bool known = locations.TryGetValue(member.Id, out from);
            locations[member.Id] = to;
            // Fires only when an earlier location exists and a coordinate differs exactly.
            if (known && (from.x != to.x || from.y != to.y))
            {
                OnMemberMoved.SafeInvoke(member, from, to);
            }
        }

        // A squad that the server no longer sends is dismissed.
        private void Update(GSData data)
        {
            bool wasValid = IsValid;
            Parse(data);
            // Only a change from valid to invalid dismisses; a squad that was already invalid
            // raises nothing.
            if (wasValid && !IsValid)
            {
                Reset();
                OnDissmissed.SafeInvoke(this);
            }
        }

        private void OnScriptMessage(ScriptMessage message)
        {
            if (message == null)
            {
                return;
            }
            switch (message.ExtCode)
            {
                case Constants.GS_COOP_INVITE_ACCEPTED_MESSAGE:
                case Constants.GS_COOP_INVITE_DECLINED_MESSAGE:
                case Constants.GS_COOP_SQUAD_UPDATED_MESSAGE:
                    Update(message.Data);
                    break;
                case Constants.GS_COOP_DISMISSED_MESSAGE:
                    // Parsing null empties the squad, so listeners get the left event first and
                    // then the dismissal.
                    Update(null);
                    break;
            }
        }
    }
}
