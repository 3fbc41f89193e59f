/*
 * Parses a power-up used by a peer, with its item and mod ids and an optional skill parsed against
 * the given BattleData.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Assertions;
using GameSparks.Core;
using Talnotor.Assistants;
namespace Talnotor.DataTemplates.Battle
{
	public class InstantPowerUpsBattleData
	{
		public string ItemId;
		public string Name;
		public string[] ModIds;
		public int PeerId;
		public string UserId;
		
		public SkillBattleData Skill;
		
		public static InstantPowerUpsBattleData Parse(object data, BattleData bd)
		{
			try
			{	
				var map = (IDictionary<string, object>)data;	
				var instantPowerUpsBattleData = new InstantPowerUpsBattleData
				{
					PeerId = Convert.ToInt32(map["peerId"]),
					UserId = Convert.ToString(map["userId"]),
					ItemId = Convert.ToString(map["itemId"]),
					ModIds = ((IList<object>) map["modIds"]).Select(Convert.ToString).ToArray(),
					Skill = map["skill"] == null ? null : SkillBattleData.Parse(map["skill"], bd),	
				};
				// Name mirrors the skill's localized name and stays null when "skill" is null; the
				// key itself must be present, since it is read directly. The skill is parsed
				// without a robot, so no robot's assist count changes.
				instantPowerUpsBattleData.Name = instantPowerUpsBattleData.Skill == null ? null : instantPowerUpsBattleData.Skill.Name;
				return instantPowerUpsBattleData;
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("{0}\nFailed to parse instant powerup: {1}", e.Message, GSJson.To(data)));
			}
		}
	}
}
