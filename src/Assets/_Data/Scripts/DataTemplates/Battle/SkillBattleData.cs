/*
 * Parses one robot skill and builds its localized name and battle description. Parse reads the
 * core fields, parses every effect through EffectBattleData, adjusts base attacks and the owning
 * robot's assist count, then calls Localization, which fills Description from the effects' display
 * strings and the robot's extra damage. Finally the first effect's limit, with team usage from
 * BattleData, sets Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
    public class SkillBattleData
    {
        public string Id;
        public string Name;
        public string Description;
        /// <summary>
        /// Stays -1 unless the first effect has a limit and a BattleData is given.
        /// </summary>
        public int Count = -1;
        public ESkillType SkillType;
        public int LockNoTargets;
        public int Level;
        public int CD;
        public IList<EffectBattleData> Effects;
        public string WeaponId;
        public string TargetElements;

        /// <summary>
        /// Description arguments: {0} the skill's own damage values, {1} damage including DmgRobot,
        /// {2} the level text, {3} the second effect's chance as a percent, {4} its first
        /// calculated value without a leading sign. Effects must be non-empty, as the first one is
        /// read unconditionally.
        /// </summary>
        public static void Localization(RobotBattleData robot, SkillBattleData skill, string skillLocalId)
        {
            string val = string.Empty;
            string locId = skillLocalId + ".battle_description_SL";
            // Searches from the skill level down to 1: with Level 3 it tries
            // "<id>.battle_description_SL3", then SL2, then SL1, and keeps the first whose
            // formatted result differs from its key.
            for (int lvl = skill.Level; lvl > 0; lvl--)
            {
                string locKey = locId + lvl.ToString();
                string locVal = string.Format(LocalizationManager.GetLocalizedString(locKey),
                                              string.Empty, string.Empty, string.Empty,
                                              skill.Effects.Count <= 1
                                                  ? string.Empty
                                                  : skill.Effects[1].Chc.ToString("P", EffectActionBattleData.formatInfo),
                                              skill.Effects.Count <= 1 || skill.Effects[1].CalcValuesSkill.Length <= 0
                                                  ? string.Empty
                                                  : skill.Effects[1].CalcValuesSkill[0].TrimStart(trimChar));

                if (locVal != locKey )
                {
                    val = locVal;
                    break;
                }
            }

            EffectBattleData eff = skill.Effects[0];
            string dmg = string.Empty, nDmg = string.Empty;
            // Damage figures are built only for a dmg first effect with a non-empty first
            // calculated value.
            if (eff.EffectType == EUpgradeType.dmg && eff.CalcValues[0] != string.Empty )
            {
                // Without a robot the extra damage is 0.
                float[] exDmg = robot == null ? new[] {0.0f} : robot.DmgRobot;
                // Range example: CalcValues {"10","15"} and DmgRobot {2,4} give dmg "12-19", while
                // CalcValuesSkill {"10","15"} gives nDmg "10-15"; a single value on either side is
                // reused for both ends.
                if (exDmg.Length > 1 || eff.CalcValues.Length > 1)
                {
                    var merege = float.Parse(eff.CalcValues[0]) + exDmg[0];
                    dmg = merege.ToString() +  "-" +
                        (eff.CalcValues.Length <= 1 ? (float.Parse(eff.CalcValues[0]) + (exDmg.Length <= 1 ? exDmg[0] : exDmg[1])).ToString() : 
                            (float.Parse(eff.CalcValues[1]) + (exDmg.Length <= 1 ? exDmg[0] : exDmg[1])).ToString());

                    nDmg = eff.CalcValuesSkill[0] + "-" +
                        (eff.CalcValuesSkill.Length <= 1 ? eff.CalcValuesSkill[0] : eff.CalcValuesSkill[1]);
                }
                else
                {
                    // Single case: CalcValues {"10"} with DmgRobot {2} gives "12".
                    dmg = (float.Parse(eff.CalcValues[0]) + exDmg[0]).ToString();
                    nDmg = eff.CalcValuesSkill[0];
                }
            }

            string locDef = LocalizationManager.GetLocalizedString(skillLocalId+".battle_description");
            skill.Description = string.Format(locDef, nDmg, dmg, val,
                                               skill.Effects.Count <= 1
                                                   ? string.Empty
                                                   : skill.Effects[1].Chc.ToString("P", EffectActionBattleData.formatInfo),
                                               skill.Effects.Count <= 1 || skill.Effects[1].CalcValuesSkill.Length <= 0
                                                   ? string.Empty
                                                   : skill.Effects[1].CalcValuesSkill[0].TrimStart(trimChar));
        }

        /// <summary>
        /// Strips a leading sign from formatted values, so "+25" shows as "25".
        /// </summary>
        private static char[] trimChar = new char[]{'+', '-'};   
        public static SkillBattleData Parse(object data, BattleData bd, RobotBattleData robot = null)
        {
            try
            {
                var map = (IDictionary<string, object>) data;
                var timing = (IDictionary<string, object>) map["timings"];
                // The localization id comes from "name" when present, otherwise from "id"; Id
                // itself always comes from "id".
                var skillId = !map.ContainsKey("name") ? Convert.ToString(map["id"]) : Convert.ToString(map["name"]);

                var result = new SkillBattleData
                {
                    Id = Convert.ToString(map["id"]),
                    WeaponId = !map.ContainsKey("weaponId") ? null : Convert.ToString(map["weaponId"]),
                    Name = LocalizationManager.GetLocalizedString(skillId + ".name"),
                    SkillType = (ESkillType)Enum.Parse(typeof(ESkillType), Convert.ToString(map["type"])),
                    LockNoTargets = !map.ContainsKey("lockNoTargets") ? 1 : Convert.ToInt32(map["lockNoTargets"]),
                    Level = Convert.ToInt32(map["sl"]),
                    CD = Convert.ToInt32(timing["cd"]),
                	Effects = ((IList<object>) map["effect"]).Select(EffectBattleData.Parse).ToList(),
				};

                // This one skill id gets the localized water element name as its target elements.
                if (result.Id == "SK_CounterPartFireArmour")
                {
                    result.TargetElements = LocalizationManager.GetLocalizedString("screen.all.element.water");
                }

                if (result.SkillType == ESkillType.baseAttack)
                {
                    // Set before Localization runs, so for a dmg first effect the figure is
                    // DmgRobot alone: {5,8} gives "5-8".
                    result.Effects[0].CalcValues = new string[1] {"0"};
                }
                else if (robot != null)
                {
                    // Only non-base skills of type activeDefence or spell add to the robot's
                    // CountAssistSkills.
                    if (result.SkillType == ESkillType.activeDefence ||
                        result.SkillType == ESkillType.spell)
                        robot.CountAssistSkills++;
                }

                Localization(robot, result, skillId);
                
                // Example: a perBattleByTeam limit of 3 with 1 recorded for this id in
                // SkillsTeamLimit gives Count 2; an unrecorded id gives 3.
                if (result.Effects[0].LimitType != ELimitType.notLimit && bd != null)
                {
                    switch (result.Effects[0].LimitType)
                    {
                        case ELimitType.perBattle:
                            result.Count = result.Effects[0].LimitValue;
                            break;
                        case ELimitType.perBattleByTeam:
                            result.Count = result.Effects[0].LimitValue - (!bd.SkillsTeamLimit.ContainsKey(result.Id) ? 0 : bd.SkillsTeamLimit[result.Id]);
                            break;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("{0}\nFailed to parse the skill: {1}", e.Message, GSJson.To(data)));
            }
        }
    }
}
