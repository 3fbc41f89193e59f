using System;
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Responses;
using UnityEngine;

namespace Talnotor.DataTemplates.Coop
{
    // The player's co-op squad (party mode). A later job parses the members and raises the events.
    public class SquadData
    {
        private string squadId;

        public event Action<List<PlayerProfile>> OnMemberJoined;
        public event Action<List<PlayerProfile>> OnMemberLeft;
        public event Action<PlayerProfile, Vector2d, Vector2d> OnMemberMoved;
        public event Action<SquadData> OnDissmissed;

        public SquadData(PlayerProfile owner)
        {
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
                    Parse(x.Data);
                }
            });
        }

        public void Reset()
        {
            squadId = null;
        }

        public void Parse(GSData data)
        {
            squadId = GSHelper.GetString(data, "id", null);
        }
    }
}
