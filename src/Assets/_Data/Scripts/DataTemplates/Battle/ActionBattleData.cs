/*
 * Turns one battle action record, a string-keyed dictionary from the GameSparks JSON layer, into
 * the acting robot, the offered skill ids, the chosen skill with its effect types, and the parsed
 * effects. Any failure inside Parse is rethrown as a plain Exception whose message also holds the
 * raw record serialized by GSJson.
 */
using System;
using System.Collections.Generic;            
using UnityEngine;
using System.Linq;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
	public class ActionBattleData
	{
		public string RobotId;
		public string[] SkillIds;
		public string SkillId;
		public EUpgradeType[] EffectTypes;
		public EffectActionBattleData[] Effects;
		
		public static ActionBattleData Parse(object data)
		{
			try
			{
				var map = (IDictionary<string, object>) data;
				// A missing or empty "skill" map leaves SkillId and EffectTypes null.
				var skill = !map.ContainsKey("skill") ? null : (IDictionary<string, object>)map["skill"];
				return
					new ActionBattleData
						{
							RobotId = Convert.ToString(map["robotId"]),
							SkillIds = ((IList<object>) map["skillIds"]).Select(Convert.ToString).ToArray(),
							SkillId = skill != null && skill.Count > 0 ? Convert.ToString(skill["skillId"]) : null,
							EffectTypes = skill != null && skill.Count > 0 ? ((IList<object>) skill["type"]).Select(o => (EUpgradeType) Enum.Parse(typeof (EUpgradeType), Convert.ToString(o))).ToArray() : null,
							Effects =
								((IList<object>) map["effects"]).Select(EffectActionBattleData.Parse).ToArray()
						};
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("{0}\nFailed to parse action: {1}", e.Message, GSJson.To(data)));
			}
		}
	}
}
