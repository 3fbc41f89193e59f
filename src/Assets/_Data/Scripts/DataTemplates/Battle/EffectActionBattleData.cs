/*
 * Parses one applied effect and supplies shared helpers for combining and displaying effect
 * values. Types in typesMul are stored as factors around 1, so joinEffectValue multiplies them and
 * ValueToString subtracts 1 before formatting, while other types are additive. EffectValueFormat
 * picks a .NET format string per type, and formatInfo, adjusted once in the static constructor,
 * drops the percent sign and decimals from percent output. GetLocalizationString builds the label
 * key for the same types, and EffectBattleData reuses ValueToString and EffectValueFormat for its
 * calculated values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
    public class EffectActionBattleData
    {
        public int Lasts = 1;
        public EUpgradeType EffectType;
        public float Value;
        public float Chc;
        public string[] SwapTargets;
        public string QAFormula;
        public string TargetElements;
        public bool isBuff;

        /// <summary>
        /// Types whose values are multiplicative factors; membership changes both joining and
        /// display.
        /// </summary>
        public readonly static HashSet<EUpgradeType> typesMul = new HashSet<EUpgradeType>
        {
            EUpgradeType.def, EUpgradeType.inAtk, EUpgradeType.outAtk,
            EUpgradeType.splCut, EUpgradeType.sklCut, EUpgradeType.vuln,
            EUpgradeType.gunBoost
        };
        
        /// <summary>
        /// Cloned because the current culture's NumberFormatInfo can be read-only; the clone is
        /// writable and its changes affect only strings formatted with it.
        /// </summary>
        public static NumberFormatInfo formatInfo = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();
        /// <summary>
        /// ValueToString indexes this directly, so a type missing here throws KeyNotFoundException
        /// there. An empty format acts like the general "G" format.
        /// </summary>
        public static IDictionary<EUpgradeType, string> EffectValueFormat = new Dictionary<EUpgradeType, string>()
        {
            {EUpgradeType.dmg          , "F0"},   // F0 no precision after comma
            {EUpgradeType.dmg2         , "F0"},   // F0 no precision after comma
            {EUpgradeType.dmg3         , "F0"},   // F0 no precision after comma
            {EUpgradeType.secondShot   , "F0"},   // F0 no precision after comma

            {EUpgradeType.atkBlock     , "P"},  
            {EUpgradeType.atkPoints    , "F0"},  
            {EUpgradeType.block        , "P"},
            {EUpgradeType.chargeBlock  , "P"},
            {EUpgradeType.control      , "P"},
            {EUpgradeType.crtAtk       , "P"},
            {EUpgradeType.crtDef       , "P"},
            {EUpgradeType.decor        , "" },   // no Precision
            {EUpgradeType.def          , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.defPoints    , "F0"},   // F0 no precision after comma
            {EUpgradeType.detect       , "" },   // no Precision
            {EUpgradeType.disable      , "" },   // no Precision
            {EUpgradeType.gunBoost     , "P"},   // percents + full round
            {EUpgradeType.heal         , "P"},   // percents + full round
            {EUpgradeType.healAftDmg   , "P"},
            {EUpgradeType.healCut      , "P"},
            {EUpgradeType.inAtk        , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.insBlock     , "P"},
            {EUpgradeType.massBlock    , "" },   // no Precision
            {EUpgradeType.outAtk       , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.reflect      , "P"},
            {EUpgradeType.reflectDmg   , "P"},
            {EUpgradeType.remove       , "" },   // no Precision
            {EUpgradeType.rndAtk       , "" },   // no Precision
            {EUpgradeType.sklCut       , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.splBlock     , "" },   // no Precision
            {EUpgradeType.splBoost     , "" },   // no Precision
            {EUpgradeType.splCut       , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.splDisable   , "" },   // no Precision
            {EUpgradeType.spread       , "" },   // no Precision
            {EUpgradeType.steal        , "" },   // no Precision
            {EUpgradeType.stnBlock     , "P"},
            {EUpgradeType.stun         , "" },   // no Precision
            {EUpgradeType.swap         , "" },   // no Precision
            {EUpgradeType.systemboost  , "" },   // no Precision
            {EUpgradeType.trap         , "" },   // no Precision
            {EUpgradeType.vuln         , "+0%;-0%;0%"},   // percents + full round
            {EUpgradeType.vulnBlock    , "" },   // no Precision
            {EUpgradeType.vulnImba     , "" },   // no Precision
            {EUpgradeType.vulnInv      , "" },   // no Precision
            {EUpgradeType.wpnLock      , "" },   // no Precision
        };

        static EffectActionBattleData()
        {
            // With an empty symbol, zero decimals and the "n%" and "-n%" patterns, both "P" and
            // the "0%" custom formats render 0.3 as "30" and -0.3 as "-30".
            formatInfo.PercentSymbol = string.Empty;
            formatInfo.PercentDecimalDigits = 0;
            formatInfo.PercentPositivePattern = 1;
            formatInfo.PercentNegativePattern = 1;    
        }
        
        public static float joinEffectValue(EUpgradeType type, float one, float two)
        {
            // Example: def factors 1.2 and 1.1 join to 1.32; for an additive type such as dmg, 10
            // and 5 join to 15.
            return typesMul.Contains(type) ? one * two : one + two;
        }

        public static string ValueToString(float value, EUpgradeType type)
        {
            if (typesMul.Contains(type))
            {
                // Turns a factor into a change: 1.25 becomes 0.25, which "+0%;-0%;0%" prints as
                // "+25".
                value--;
            }

            // A heal above 1 in magnitude is an absolute amount, so it borrows the dmg format
            // "F0": 150.4 prints "150", while 0.3 prints "30" through "P".
            return value.ToString(
                  EffectValueFormat[type == EUpgradeType.heal && Mathf.Abs(value) > 1 ? EUpgradeType.dmg : type],
                  formatInfo);
        }
        
        public static string GetLocalizationString(float value, EUpgradeType type, string targetElements = null,
                                bool isPassive = false)
        {
            // Suffix chosen in priority order: absolute heal, then any element target, then
            // passive def; a passive def with no elements gives
            // "screen.battle_robotinfo.def_passive".
            string locDist;
            if (type == EUpgradeType.heal && Mathf.Abs(value) > 1)
            {
                locDist = "_points";
            }
            else if (targetElements != null)
            {
                locDist = "_element";
            }
            else if (type == EUpgradeType.def && isPassive)
            {
                locDist = "_passive";
            }
            else
            {
                locDist = string.Empty;
            }

            return LocalizationManager.GetLocalizedString(
                "screen.battle_robotinfo." + type.ToString().ToLower() + locDist);
        }
        
        public static EffectActionBattleData Parse(object data)
		{
			try
			{
				var map = (IDictionary<string, object>) data;
				var result =
					new EffectActionBattleData
					{
						EffectType = (EUpgradeType)Enum.Parse(typeof(EUpgradeType), Convert.ToString(map["type"])),
						Value = !map.ContainsKey("value") || map["value"] == null || map["value"].GetType() != typeof(double) ? 0 : Convert.ToSingle(map["value"]),
						Chc = !map.ContainsKey("chc") || map["chc"] == null ? 1 : Convert.ToSingle(map["chc"]),
						QAFormula = !map.ContainsKey("formula") ? string.Empty : Convert.ToString(map["formula"]),
						Lasts = !map.ContainsKey("lasts") ? 1 : Convert.ToInt32(map["lasts"]),
						isBuff = map.ContainsKey("isBuff") && Convert.ToBoolean(map["isBuff"])
					};

				// A swap effect may carry a dictionary value whose "targets" list is copied into
				// SwapTargets as strings.
				if (result.EffectType == EUpgradeType.swap && map["value"].GetType() == typeof (Dictionary<string, object>))
				{
					result.SwapTargets =
						((IList<object>) ((IDictionary<string, object>) map["value"])["targets"]).Select(Convert.ToString).ToArray();
				}
				return result;
			}
			catch (Exception e)
			{
				// Every failure, including a missing required key such as "type", is rethrown with
				// the raw record in the message.
				throw new Exception(String.Format("{0}\nFailed to parse action effect: {1}", e.Message, GSJson.To(data)));
			}
		}
    }
}
