/*
 * Parses one robot record into its battle stats, team and owner, then its skills keyed by skill
 * id. Skills are parsed only after the robot object exists, because SkillBattleData.Parse receives
 * that robot, reads its DmgRobot for damage text and raises CountAssistSkills. An empty name is
 * replaced by a localized default built from element and robot type.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Assertions;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
    public class RobotBattleData
    {
        public ETeamId TeamId;

        public int PeerId;
        public string UserId;
        public string RobotId;
        public string Name;

        public EElementType Element;
        public ERobotType RobotType;

        public int Level;

        public int Charge;
        public int MaxCharge;

        public int Attack;
        // damage from weapon
        public int[] DmgWeapon;
        public float[] DmgRobot;

        public int Defence;
        public float DefenceValue;

        public IDictionary<string, SkillBattleData> Skills;

        // known buffs list
        public BuffsBattleData[] Buffs;

        /// <summary>
        /// Starts empty on every parse; keyed first by a string, then by effect type.
        /// </summary>
        public IDictionary<string, IDictionary<EUpgradeType, EffectActionBattleData>> BuffsUnion; 

        /// <summary>
        /// Element strings in the record must match one of these keys exactly, or the lookup throws
        /// and the whole parse fails.
        /// </summary>
        public static IDictionary<String, EElementType> ConvertElementStrToEnum = new Dictionary<String, EElementType>
        {
            { "fire", EElementType.Fire },
            { "air", EElementType.Air },
            { "nature", EElementType.Nature },
            { "water", EElementType.Water },
            { "underground", EElementType.Underground },
            { "space", EElementType.Space }
        };

        // additional fields
        public bool IsSplDisable;
        public bool IsFlee;
        public bool IsChargeBlock;
        public int CountAssistSkills;

        /// <summary>
        /// bd may be null; it is only passed on to each skill, where it enables use-limit counts.
        /// </summary>
        public static RobotBattleData Parse(object data, BattleData bd = null)
        {
            try
			{
				var map = (IDictionary<string, object>) data;
				
				// TeamId and PeerId become -1 when absent; DmgRobot defaults to a one-element
				// array holding 0, so skill text can always read element 0.
				var result =
					new RobotBattleData
						{
                            RobotId = Convert.ToString(map["_id"]),
                            TeamId = (ETeamId)(map.ContainsKey("teamId") ? Convert.ToInt32(map["teamId"]) : -1),
                            PeerId = map.ContainsKey("peerId") ? Convert.ToInt32(map["peerId"]) : -1,
                            UserId = Convert.ToString(map["userId"]),
                            Element = ConvertElementStrToEnum[Convert.ToString(map["element"])],
                            RobotType = (ERobotType) Convert.ToInt32(map["type"]),
                            Name = Convert.ToString(map["name"]),
                            Level = Convert.ToInt32(map["level"]),
                            Charge = Convert.ToInt32(map["charge"]),
                            MaxCharge = Convert.ToInt32(map["maxCharge"]),
                            Attack = Convert.ToInt32(map["attack"]),
                            Defence = Convert.ToInt32(map["defence"]),
                            DefenceValue = !map.ContainsKey("defenceValue") ? 0 : Convert.ToSingle(map["defenceValue"]),
                            DmgWeapon =
                                ((IList<object>) map["dmgWeapon"]).Select(Convert.ToInt32).ToArray(),
                            DmgRobot = map.ContainsKey("dmgRobot")
                                ? ((IList<object>) map["dmgRobot"]).Select(Convert.ToSingle).ToArray()
                                : new float[1],
                            IsFlee = map.ContainsKey("isFlee") && Convert.ToBoolean(map["isFlee"]),
                            BuffsUnion =  new Dictionary<string, IDictionary<EUpgradeType, EffectActionBattleData>>()
						};
				
				// ToDictionary throws when two skills share an id, which surfaces as a robot parse
				// failure.
				result.Skills =
					((IList<object>) map["skills"]).Select(o => { return  SkillBattleData.Parse(o, bd, result); })
						.ToDictionary(o => o.Id);
                
                if(string.IsNullOrEmpty(result.Name)) 
                    result.Name = result.GetDefaultRobotName();

				return result;
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("{0}\nFailed to parse robot: {1}", e.Message, GSJson.To(data)));
			}
        }

		public string GetDefaultRobotName() 
        {   
            // For a fire robot the key starts "robot.defaultname.fire." followed by the lowercased
            // robot type name.
            string defNameKey = string.Format("robot.defaultname.{0}.{1}", Element.ToString().ToLower(), RobotType.ToString().ToLower());
            return LocalizationManager.GetLocalizedString(defNameKey);
        }
    }
}
