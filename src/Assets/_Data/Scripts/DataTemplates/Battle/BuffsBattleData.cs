/*
 * Parses one buff record: the id becomes SkillId, the name falls back to the id when absent, and
 * the same map goes to EffectActionBattleData.Parse, so it must also carry a "type" key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
	public class BuffsBattleData
	{
		public string SkillId;
		public string SkillName;
		public EffectActionBattleData Effect;

		public static BuffsBattleData Parse(object data)
		{
			try
			{
				var map = (IDictionary<string, object>) data;
				return
					new BuffsBattleData
						{
							SkillId = Convert.ToString(map["id"]),
							SkillName = Convert.ToString(!map.ContainsKey("name") ? map["id"] :  map["name"]),
							Effect = EffectActionBattleData.Parse(map)
						};
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("{0}\nFailed to parse buff: {1}", e.Message, GSJson.To(data)));
			}
		}
	}
}
