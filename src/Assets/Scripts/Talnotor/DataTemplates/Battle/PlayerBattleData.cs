/*
 * Holds one battle participant's profile, team, peer id, readiness, flee cost and robots by slot,
 * filled from dictionaries shaped like parsed JSON. Parse seeds defaults, with TeamId and PeerId
 * at -1 and an empty Robots map, and then applies Update. Update overwrites only the keys that are
 * present, so it can be called again later with partial data. Any failure inside Update is
 * rethrown as a new Exception whose message carries the input serialized with GSJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Talnotor.DataTemplates.Battle
{
	public class PlayerBattleData
	{
        public string Id { get; private set; }
        public int Level { get; private set; }
        public bool Online { get; private set; }
        public string Name { get; private set; }
	    public Sprite Avatar { get; private set; }
	    public int TeamId { get; private set; }
        public int PeerId { get; private set; }
	    public bool isReady { get; private set; }
	    public IDictionary<ECurrencyType, int> ResourcesForFlee;
		public Dictionary<int, RobotBattleData> Robots { get; private set; }

        /// <summary>
        /// data is cast with as to Dictionary&lt;string, object&gt;; anything else, including
        /// another IDictionary type, becomes null, and Update then leaves every default in place.
        /// </summary>
        public static PlayerBattleData Parse(object data)
        {
            return new PlayerBattleData()
            {
				Id = null,
                Level = 0,
                Online = false,
                Name = null,
                Avatar = null,
                TeamId = -1,
                PeerId = -1,
                isReady = false,
                Robots = new Dictionary<int, RobotBattleData>()
            }.Update(data as Dictionary<string, object>);
        }

        public PlayerBattleData Update(IDictionary<string, object> data)
        {
            try
            {
                if (data != null)
                {
                    // The profile fields sit under a nested "player" object, while team, peer and
                    // readiness are read from the top level of data.
                    var player = (data.ContainsKey("player") ? data["player"] : null) as Dictionary<string, object>;

                    if (player != null)
                     {
                        Id = !player.ContainsKey("id") ? Id : Convert.ToString(player["id"]);
                        Level = !player.ContainsKey("level") ? Level : Convert.ToInt32(player["level"]);
                        Online = !player.ContainsKey("online") ? Online : Convert.ToBoolean(player["online"]);
                        Name = !player.ContainsKey("name") ? Name : Convert.ToString(player["name"]);
                        // Avatar is reset to null on every update that carries a player object; no
                        // sprite is loaded here.
                        Avatar = null;
                    }

                    TeamId = !data.ContainsKey("teamId") ? TeamId : Convert.ToInt32(data["teamId"]);
                    PeerId = !data.ContainsKey("peerId") ? PeerId : Convert.ToInt32(data["peerId"]);
                    isReady = !data.ContainsKey("isReady") ? isReady : Convert.ToBoolean(data["isReady"]);
                    
                    // Flee resources are taken from the first update that has them and kept after
                    // that. Keys are currency enum values written as numeric strings, so "2" maps
                    // to (ECurrencyType)2.
                    if (ResourcesForFlee == null && data.ContainsKey("resourcesForFlee"))
                    {
                        ResourcesForFlee = (data["resourcesForFlee"] as IDictionary<string, object>)
                            .ToDictionary(o2 => (ECurrencyType)Convert.ToInt32(o2.Key), o2 => Convert.ToInt32(o2.Value));
                    }
                    
                    // A missing "robots" value, or one that is not an IEnumerable<object>, becomes
                    // an empty list.
                    var robots = new List<object>((data.ContainsKey("robots") ? data["robots"] : null) as IEnumerable<object> ?? new List<object>());
                    foreach (var robot in robots)
                    {
                        var robotData = robot as Dictionary<string, object>;
                        // Entries without a "slotId" or a "robot" are skipped. Robots.Add throws
                        // on a slot that is already filled, including one filled by an earlier
                        // Update, and the catch below rewraps that error.
                        var slotId = !robotData.ContainsKey("slotId") ? -1 : Convert.ToInt32(robotData["slotId"]);
                        var robotBattleData = !robotData.ContainsKey("robot") ? null : robotData["robot"];

                        if (slotId >= 0 && robotBattleData != null)
                        {
                            Robots.Add(slotId, RobotBattleData.Parse(robotBattleData, null));
                        }
                    }
                }
                
                return this;
            }
            catch (Exception e)
            {
                // The new message puts the original error first and the whole input dictionary
                // after it.
                throw new Exception(string.Format("{0}\nFailed to parse player: {1}", e.Message, GameSparks.Core.GSJson.To(data)));
            }
        }
	}
}
