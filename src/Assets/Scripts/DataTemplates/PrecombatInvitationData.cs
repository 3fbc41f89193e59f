/*
 * Builds a pre-combat invitation: a battle mode and a list of players, each with an id, a team and
 * robot ids. SetMode and AddPlayer return the same instance so calls can be chained. ToGSData
 * serializes the invitation into a request with a numeric "mode" and a "players" list of {id,
 * teamId, robots} objects.
 */
using System.Collections.Generic;
using GameSparks.Core;

namespace Talnotor.DataTemplates
{
    public class PrecombatInvitationData
	{
        public ERTBattleMode mode;
        public List<PlayerData> players;

        public PrecombatInvitationData()
        {
            this.mode = ERTBattleMode.Unknown;
            this.players = new List<PlayerData>();
        }

        public struct PlayerData
        {
            public ETeamId teamId;
            public string playerId;
            public List<string> robots;

            public PlayerData(bool init = true)
            {
                this.teamId = ETeamId.Unknown;
                playerId = null;
                this.robots = new List<string>();
            }

            /// <summary>
            /// Assigning this from the other constructor first gives Unknown team and an empty
            /// robots list, so robots is non-null even when robotIds is null. A non-null robotIds
            /// is copied into a new list.
            /// </summary>
            public PlayerData(string id, ETeamId team, IEnumerable<string> robotIds)
            {
                this = new PlayerData(true);
                this.playerId = id;
                this.teamId = team;

                if (robotIds != null)
                {
                    this.robots = new List<string>(robotIds);
                }
            }

            public GSData ToGSData()
            {
                var baseData = new Dictionary<string, object>();
                baseData["id"] = playerId;
                baseData["teamId"] = (int)teamId;
                // The list itself is placed in the dictionary rather than a copy.
                baseData["robots"] = robots;

                return new GSData(baseData);
            }
        }

        public PrecombatInvitationData SetMode(ERTBattleMode mode)
        {
            this.mode = mode;
            return this;
        }

        /// <summary>
        /// Does nothing when a player with the same id already exists, so the first team and robots
        /// given for that id are kept.
        /// </summary>
        public PrecombatInvitationData AddPlayer(string id, ETeamId teamId, IEnumerable<string> robotIds = null)
        {
            if (players.Exists(x => { return x.playerId == id; }) == false)
            {
                players.Add(new PlayerData(id, teamId, robotIds));
            }

            return this;
        }

        /// <summary>
        /// Replaces the whole player list with a copy of the given players, dropping earlier
        /// entries and without the duplicate-id check of the other overload.
        /// </summary>
        public PrecombatInvitationData AddPlayer(IEnumerable<PlayerData> players)
        {
            this.players = new List<PlayerData>(players);
            return this;
        }

        /// <summary>
        /// Find returns a copy of the first match, or default(PlayerData) when none matches. Remove
        /// then deletes the first entry equal to it by struct value equality, which compares id,
        /// team and the robots list reference, and reports whether anything was removed.
        /// </summary>
        public bool RemovePlayer(string id)
        {
            var p = players.Find(x => { return x.playerId == id; });
            return players.Remove(p);
        }

        public GSRequestData ToGSData()
        {
            var p = new GSRequestData();
            p.AddNumber("mode", (int)this.mode);

            List<GSData> gsPlayers = new List<GSData>();
            players.ForEach(x =>
            {
                gsPlayers.Add(x.ToGSData());
            });

            p.AddObjectList("players", gsPlayers);

            return p;
        }
	}
}
