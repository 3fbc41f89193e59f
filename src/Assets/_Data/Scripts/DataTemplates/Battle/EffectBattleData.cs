/*
 * Parses one skill effect definition: per-level values, display-ready calculated values, targets,
 * chance and use limits. Calculated values pass through GetCalcValue, which formats numbers with
 * EffectActionBattleData's display rules, so CalcValuesSkill and CalcValues hold strings ready for
 * SkillBattleData's descriptions rather than numbers.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Assertions;
using GameSparks.Core;
namespace Talnotor.DataTemplates.Battle
{
    public class EffectBattleData
    {
        public EUpgradeType EffectType;
        public int Lasts = 1;
        public int NTimes;
        public float[] Values;
        public string[] CalcValuesSkill;
        public string[] CalcValues;
        public EEffectTarget?[] Target;
        public float Chc;
        public float ChcBuff;
		public ELimitType LimitType;
		public int LimitValue;

        public static EffectBattleData Parse(object data)
        {
            try
            {
                var map = (IDictionary<string, object>) data;
                // A missing limits map is replaced by BattleData's shared empty dictionary, which
                // yields notLimit and a LimitValue of -1.
                var limitMap = !map.ContainsKey("limits") ? BattleData.emptyDictStrObj : (IDictionary<string, object>)map["limits"]; 
                EUpgradeType effectType = (EUpgradeType)Enum.Parse(typeof(EUpgradeType), Convert.ToString(map["type"]));
                // Without "calcValues" this is a single empty string, which SkillBattleData treats
                // as having no damage figure.
                string[] calcValuesSkill = !map.ContainsKey("calcValues") ? new[] { string.Empty } : ((IList<object>)map["calcValues"]).Select(o => GetCalcValue(o, effectType)).ToArray();
				// CalcValues reuses the CalcValuesSkill array when no "calcValuesTotal" is given;
				// null target entries stay as null elements.
				var result =
					new EffectBattleData
					{
						EffectType = effectType,
						Lasts = Convert.ToInt32(map["lasts"]),
						NTimes = !map.ContainsKey("nTimes") ? 1 : Convert.ToInt32(map["nTimes"]),
						Values = map.ContainsKey("values") && map["values"] != null ? ((IList<object>)map["values"]).Select(Convert.ToSingle).ToArray() : new float[0],
						CalcValuesSkill = calcValuesSkill,
						CalcValues = !map.ContainsKey("calcValuesTotal") ? calcValuesSkill : ((IList<object>)map["calcValuesTotal"]).Select(o => GetCalcValue(o, effectType)).ToArray(),
						Target = ((IList<object>)map["target"]).Select(o => o != null ? (EEffectTarget)Enum.Parse(typeof(EEffectTarget), Convert.ToString(o)) : (EEffectTarget?)null).ToArray(),
						LimitType = !limitMap.ContainsKey("type") || limitMap["type"] == null ? ELimitType.notLimit : (ELimitType)Enum.Parse(typeof(ELimitType), Convert.ToString(limitMap["type"])),
						LimitValue = !limitMap.ContainsKey("value") || limitMap["value"] == null ? -1 : Convert.ToInt32(limitMap["value"])
					};
                // "chc" is required, but an empty value leaves the chance at 1; chcBuff defaults
                // to 1 when absent or empty.
                var strChs = Convert.ToString(map["chc"]);
                var strChcBuff = !map.ContainsKey("chcBuff") ? string.Empty : Convert.ToString(map["chcBuff"]);
                float chs = 1;
                float chcBuff = 1;
                
                if (!string.IsNullOrEmpty(strChs))
                {
                    // TryParse writes 0 on failure, so a non-numeric string gives a chance of 0,
                    // not 1.
                    float.TryParse(strChs, out chs);
                }
                if (!string.IsNullOrEmpty(strChcBuff))
                {
                    float.TryParse(strChcBuff, out chcBuff);
                }
                
                result.Chc = chs;
                result.ChcBuff = chcBuff;
                
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("{0}\nFailed to parse effect: {1}", e.Message, GSJson.To(data)));
            }
        }

        /// <summary>
        /// Example: a double 12.6 for dmg formats as "13" and 1.25 for def as "+25"; strings pass
        /// through unchanged, and null or other types become empty.
        /// </summary>
        static string GetCalcValue(object o, EUpgradeType effect)
        {
            if (o == null)
            {
                return string.Empty;
            }
            var type = o.GetType();
            
            if(type == typeof(double))
            {
                return !EffectActionBattleData.EffectValueFormat.ContainsKey(effect) ? 
                    Convert.ToSingle(o).ToString() :  
                    EffectActionBattleData.ValueToString(Convert.ToSingle(o), effect);
            }
            else if (type == typeof(string))
            {
                return Convert.ToString(o);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
