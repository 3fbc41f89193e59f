/*
 * Builds the end-of-battle summary for one player from a JSON packet. ParseBattleStatisticPacket
 * reads the "players" entry keyed by the local peer id, the "winners" list and "time", and
 * rebuilds a caught robot when one is present. It then fills Robots with per-robot XP and SP,
 * taking names and elements from BattleController.Instance.CurrentBattleData, so that battle data
 * must still be loaded when this runs. Currencys is created empty and nothing here fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
    public class BattleStatistic
    {
        public bool IsWinner { get; private set; }
        public int PlayerXP { get; private set; }
        public int PlayerSP { get; private set; }
        public int BattleTime { get; private set; }
        public Robot CaughtRobot { get; private set; }
        public IDictionary<string, RobotBattleStatistic> Robots { get; private set; }
        public IDictionary<ECurrencyType, int> Currencys { get; private set; }

        public static BattleStatistic ParseBattleStatisticPacket(string data, int myPeerId)
        {
            var fields = (IDictionary<string, object>)GSJson.From(data);
            var players = (IDictionary<string, object>)fields["players"];
            // The peer id becomes a string because the parsed object's keys are strings; a player
            // missing from the packet makes this indexer throw.
            var contributions = (IDictionary<string, object>)players[myPeerId.ToString()];
            // "caughtRobot" is optional, and when it is absent CaughtRobot stays null.
            var caughtRobot = !contributions.ContainsKey("caughtRobot") ? null : (IDictionary<string, object>)contributions["caughtRobot"];
            var caughtRobotData = caughtRobot == null ? null : RobotBattleData.Parse(caughtRobot, null);

            // Winners are compared through Convert.ToInt32, so a numeric entry matches myPeerId
            // whatever number type the JSON parser gave it.
            var battleStatistic = new BattleStatistic
            {
                IsWinner = ((IList<object>)fields["winners"]).Any(o => Convert.ToInt32(o) == myPeerId),
                PlayerXP = Convert.ToInt32(contributions["xp"]),
                PlayerSP = Convert.ToInt32(contributions["sp"]),
                BattleTime = Convert.ToInt32(fields["time"]),
                CaughtRobot = caughtRobotData == null ? null : new Robot(caughtRobotData),
				Robots = new Dictionary<string, RobotBattleStatistic>(),
				Currencys = new Dictionary<ECurrencyType, int>(),
            };
            
            // Each robot "id" must exist in the current battle's robot map or the lookup throws,
            // and the ids become keys of Robots, so a repeated id makes Add throw.
            foreach (var contribution in (IList<object>)contributions["robots"])
            {
                var robotId = Convert.ToString(((IDictionary<string, object>)contribution)["id"]);
                var xp = Convert.ToInt32(((IDictionary<string, object>)contribution)["xp"]);
                var sp = Convert.ToInt32(((IDictionary<string, object>)contribution)["sp"]);
                var robot = BattleController.Instance.CurrentBattleData.Robots[robotId];
                var robotName = robot.Name;
                var robotElement = robot.Element;

                // A robot with an empty name gets a localized default from the key
                // "robot.defaultname.<element>.<type>", both parts written in lower case.
                if (string.IsNullOrEmpty(robotName))
                {
                    robotName = LocalizationManager.GetLocalizedString(string.Format("robot.defaultname.{0}.{1}", robot.Element.ToString().ToLower(), robot.RobotType.ToString().ToLower()));
                }

                battleStatistic.Robots.Add(robotId, new RobotBattleStatistic
                {
                    Name = robotName,
                    XP = xp,
                    SP = sp,
                    Element = robotElement,
                });
            }

            return battleStatistic;
        }
    }

    /// <summary>
    /// One per-robot line of the summary, stored in BattleStatistic.Robots under the robot's id.
    /// </summary>
    public class RobotBattleStatistic
    {
        public string Name { get; set; }
        public int XP { get; set; }
        public int SP { get; set; }
        public EElementType Element { get; set; }
    }
}
