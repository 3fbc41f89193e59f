/*
 * Models a robot built either from GameSparks GSData or from battle data, with nested types for
 * its site, equipment templates, mods and stats. Update(GSData) fills most fields, merges skills,
 * rebuilds the SkillTree and raises onUpdated; parse errors inside it are logged instead of
 * thrown. XP values are read through a RobotXPStats object that is created lazily. Name changes,
 * XP refreshes and skill refreshes go through GameSparksManager calls that report back through
 * callbacks.
 */
using GameSparks.Core;
using System.Collections.Generic;
using System;
using System.Linq;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Helpers;
using Talnotor.DataTemplates.Skills;
using Talnotor.DataTemplates.Robots;
using Talnotor.Responses;
using Talnotor.DataTemplates.Battle;

namespace Talnotor.DataTemplates
{
    public class Robot : BaseData
    {
        public struct SSite
        {
            public SSite(GSData data)
            {
                // A missing siteType becomes -1 rather than 0.
                SiteType = (ESiteType)(data.GetInt("siteType") == null ? -1 : data.GetInt("siteType").Value);
                SiteId = data.GetString("siteId");
            }

            public ESiteType SiteType { get; private set; }
            public string SiteId { get; private set; }
        }

        public struct SEquipTemplate
        {
            public string Id;
            public string ItemId;
            public string Name;
            public string PwrType;
            public string Rarity;
            public int Level;
            public IList<EffectBattleData> Effects;
            public IDictionary<ECurrencyType, int> Price;
            public EItemType Type;

            /// <summary>
            /// Each field checks ContainsKey before reading and otherwise uses a default. Name
            /// falls back to ItemId, Level to 1, Type to Weapons, and Effects and Price to null.
            /// </summary>
            public SEquipTemplate(GSData data)
            {
                Id = !data.ContainsKey("_id") ? string.Empty : data.GetGSData("_id").GetString("$oid");
                ItemId = !data.ContainsKey("id") ? string.Empty : data.GetString("id");
                Name = !data.ContainsKey("gun_name") ? ItemId : data.GetString("gun_name");
                PwrType = !data.ContainsKey("pwr_type") ? string.Empty : data.GetString("pwr_type");
                Rarity = !data.ContainsKey("rarity") ? string.Empty : data.GetString("rarity");
                Level = !data.ContainsKey("level") ? 1 : data.GetInt("level").Value;
                // Each effect entry is turned back into JSON and parsed by GSJson into a plain
                // dictionary, which is the form EffectBattleData.Parse takes.
                Effects = !data.ContainsKey("effect") ? null : data.GetGSDataList("effect").Select(o => EffectBattleData.Parse((IDictionary<string, object>)GSJson.From(o.JSON))).ToList();
                // Price keys go through ConvertCurrencyStrToEnum, so {"nova": 100} gives
                // Price[Nova] = 100. A key missing from that table throws KeyNotFoundException.
                // Values are converted with Convert.ToInt32.
                Price = !data.ContainsKey("price") ? null : data.GetGSData("price").BaseData.ToDictionary(o => ConvertCurrencyStrToEnum[o.Key], o => Convert.ToInt32(o.Value));
                Type = !data.ContainsKey("type") ? EItemType.Weapons : ConvertItemTypeStrToEnum[data.GetString("type")];
            }
        }

        public struct SMods
        {
            public int Attack;
            public int Defence;
            public int MaxCharge;
            public float StunChance;
            public float Miner;
            public int AddSlot;
            public IList<GSData> Values;

            public SMods(GSData data)
            {
                // A null mods section leaves every number at 0 and Values null.
                if(data == null)
                {
                    this.Attack = this.Defence = this.MaxCharge = this.AddSlot = 0;
                    this.StunChance = this.Miner = 0;
                    Values = null;
                    return;
                }

                Attack = !data.ContainsKey("attack") ? 0 : data.GetInt("attack").Value;
                Defence = !data.ContainsKey("defence") ? 0 : data.GetInt("defence").Value;
                MaxCharge = !data.ContainsKey("maxCharge") ? 0 : data.GetInt("maxCharge").Value;
                // StunChance and Miner are float fields, but they are filled from integer reads.
                StunChance = !data.ContainsKey("stunChance") ? 0 : data.GetInt("stunChance").Value;
                Miner = !data.ContainsKey("miner") ? 0 : data.GetInt("miner").Value;
                AddSlot = !data.ContainsKey("addSlot") ? 0 : data.GetInt("addSlot").Value;
                Values = !data.ContainsKey("values") ? null : data.GetGSDataList("values");
            }
        }

        public class SWeapon : BaseData
        {
            /// <summary>
            /// With null data, Template and Mods keep their default struct values.
            /// </summary>
            public SWeapon(GSData data)
            {
                if (data != null)
                {
                    Template = new SEquipTemplate(data.GetGSData("template"));
                    Mods = new SMods(data.GetGSData("mods"));
                }
            }

            public SEquipTemplate Template { get; private set; }
            public SMods Mods { get; private set; }
        }

        public class SPowerup : BaseData
        {
            public SPowerup(GSData data)
            {
                if (data != null)
                {
                    Template = new SEquipTemplate(data.GetGSData("template"));
                    Mods = new SMods(data.GetGSData("mods"));
                }
            }

            public SEquipTemplate Template { get; private set; }
            public SMods Mods { get; private set; }

        }

        public struct SCustomization
        {
            public List<object> Arms { get; private set; }
            public List<object> Body { get; private set; }
            public List<object> Wings { get; private set; }
            public List<object> Mask { get; private set; }
        }

        public struct SStats
        {
            public SStats(GSData data)
            {
                this.DamagePoints = GSHelper.GetFloat(data, "attack", 0);
                this.DefencePercent = GSHelper.GetFloat(data, "defence", 0);
                this.Wins = GSHelper.GetInt(data, "won", 0);
                this.Loses = GSHelper.GetInt(data, "lose", 0);
            }

            public int Wins { get; private set; }
            public int Loses { get; private set; }

            public float DamagePoints { get; private set; }
            public float DefencePercent { get; private set; }
        }

        /// <summary>
        /// Created by the constructor through CheckXPStats, so the XP, SP, XPPrev and XPNext
        /// properties can read it right away.
        /// </summary>
        protected RobotXPStats xpStats;

        public Robot()
        {
            CheckXPStats();
        }

        public Robot(GSData data) : this()
        {
            this.Update(data);
        }

        /// <summary>
        /// Element and Type are set before Name, because the fallback default name is built from
        /// those two values. Weapon, Mods, SkillTree and Ability start null, and Skills starts as
        /// an empty list.
        /// </summary>
        public Robot(RobotBattleData data) : this()
        {
            this.Id = data.RobotId;
            this.UserId = data.UserId;
            this.Level = data.Level;
            this.Element = data.Element;
            this.Type = data.RobotType;
            this.Name = !string.IsNullOrEmpty(data.Name) ? data.Name : this.GetDefaultRobotName();

            this.Weapon = null;
            this.Mods = null;
            this.SkillTree = null;
            this.Skills = new List<RobotSkill>();
            this.Ability = null;
            this.Charge = data.Charge;
            this.MaxCharge = data.MaxCharge;
        }

        public string Id { get; private set; }
        public string UserId { get; private set; }
        public string Name { get; set; }
        public int Level { get; private set; }

        public SSite Site { get; private set; }
        public EElementType Element { get; private set; }
        public ERobotType Type { get; private set; }
        public SWeapon Weapon { get; private set; }
        public SPowerup PowerUp { get; private set; }
        public List<object> Mods { get; private set; }
        public SkillTree SkillTree { get; private set; }

        public List<RobotSkill> Skills { get; private set; }
        public object Ability { get; private set; }

        public int Charge { get; set; }
        public int MaxCharge { get; private set; }
        public SCustomization Customization { get; private set; }
        public SUpgrades Upgrades { get; private set; }
        public SStats Stats { get; private set; }

        public int XP => this.xpStats.XP;
        public int SP => this.xpStats.SP;
        public int XPPrev => this.xpStats.XPPrev;
        public int XPNext => this.xpStats.XPNext;

        public event Action<Robot> onUpdated;

        /// <summary>
        /// Null data is ignored. The rest runs inside try: when one step throws, the fields
        /// assigned before it keep their new values, the later ones keep their old values, the
        /// error is logged and onUpdated is not raised.
        /// </summary>
        public void Update(GSData data)
        {
            if (data == null) return;

            // Id is taken from "_id.$oid" only when it is not yet set, so later updates keep the
            // existing Id.
            if (string.IsNullOrEmpty(Id))
            {
                Id = data.GetGSData("_id").GetString("$oid");
            }

            try
            {
                this.UserId = data.GetString("userId");
                this.Site = new SSite(data.GetGSData("site"));
                this.Element = (EElementType)(data.GetInt("element") ?? (int)EElementType.Default);
                this.Type = (ERobotType)(data.GetInt("type") ?? (int)ERobotType.Uni);
                this.Weapon = (data.GetGSData("weapon") == null ? null : new SWeapon(data.GetGSData("weapon")));
                this.PowerUp = data.GetGSData("powerUp") == null ? null : new SPowerup(data.GetGSData("powerUp"));
                this.Mods = new List<object>();
                // Skills is reset before ParseSkills, so each Update replaces the skill list
                // instead of merging into the old one. SkillTree is then built after the skills
                // are parsed.
                this.Skills = new List<RobotSkill>();

                ParseSkills(data.GetGSDataList("skills"));

                this.SkillTree = new SkillTree(this);

                this.Ability = null;
                this.Charge = data.GetInt("charge") ?? 0;
                this.MaxCharge = data.GetInt("maxCharge") ?? 0;
                this.Customization = new SCustomization();
                this.Level = data.GetInt("level") ?? 0;
                // Upgrades is only replaced when the section is present; otherwise the previous
                // value stays.
                if (data.GetGSData("upgrades") != null)
                {
                    this.Upgrades = new SUpgrades(data.GetGSData("upgrades"));
                }
                string rName = data.GetString("name") ?? string.Empty;
                // A missing or empty "name" gives the localized default name, built from the
                // Element and Type already set above.
                Name = !string.IsNullOrEmpty(rName) ? rName : GetDefaultRobotName();
                this.Stats = new SStats(data.GetGSData("stats"));

                this.onUpdated.SafeInvoke(this);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogError("Can't parse robot data. JSON: " + data.JSON + " -> " + e.Message);
            }
        }

        /// <summary>
        /// The callback runs after the server responds whether or not the rename succeeded. Name
        /// changes only when OnNameChanged sees a response with no errors that reports success.
        /// </summary>
        public void ChangeName(string newName, Action callback)
        {
            GameSparksManager.Instance.ChangeRobotName(this.Id, newName, x => { this.OnNameChanged(newName, x); callback(); });
        }

        public void ChangeName(string newName)
        {
            ChangeName(newName, delegate { });
        }

        /// <summary>
        /// When the server update finishes, the OnXPStatsUpdated hook runs first, then the given
        /// callback, then the onUpdated event.
        /// </summary>
        public void UpdateXPStats(Action<Robot> onUpdate = null)
        {
            CheckXPStats();

            xpStats.Update(x =>
            {
                OnXPStatsUpdated(x);
                onUpdate.SafeInvoke(this);
                onUpdated.SafeInvoke(this);
            });
        }

        /// <summary>
        /// Parses the given data straight into xpStats and raises onUpdated without a server call.
        /// </summary>
        public void UpdateXPStats(GSData data)
        {
            CheckXPStats();

            xpStats.Parse(data);
            this.onUpdated.SafeInvoke(this);
        }

        private void OnNameChanged(string name, SimpleResponse response)
        {
            if(response.HasErrors == false && response.Suceeded == true)
            {
                this.Name = name;
            }
        }

        /// <summary>
        /// Empty here; a subclass can override it to react to new XP stats before any callbacks
        /// run.
        /// </summary>
        protected virtual void OnXPStatsUpdated(RobotXPStats updStats)
        {
        }

        private void CheckXPStats()
        {
            if (this.xpStats == null)
            {
                this.xpStats = new RobotXPStats(this);
            }
        }

        #region Skills
        /// <summary>
        /// The onUpdated parameter hides the event of the same name, so only the passed callback is
        /// invoked after the refresh and the event is not raised.
        /// </summary>
        public void RefreshSkills(bool refreshSkillTree, Action<Robot> onUpdated = null)
        {
            GameSparksManager.Instance.GetRobotSkills(this, true, (x =>
            {
                this.OnSkillsRefreshed(x.Data, refreshSkillTree, onUpdated);
            }));
        }

        /// <summary>
        /// Merges by skill Id: a skill whose Id matches, by ValidAndEquals, one already in Skills
        /// is re-parsed in place, and any other skill is added. RobotSkill.Create runs twice for a
        /// new skill; the first instance serves only for the Id lookup.
        /// </summary>
        public void ParseSkills(List<GSData> rawSkills)
        {
            if (this.Skills == null)
            {
                this.Skills = new List<RobotSkill>();
            }

            foreach (var skill in rawSkills)
            {
                var newSkill = RobotSkill.Create(skill);
                var skillInSkills = this.Skills.Find(x => { return x.Id.ValidAndEquals(newSkill.Id); });

                if (skillInSkills != null)
                {
                    skillInSkills.Parse(skill);
                }
                else
                {
                    this.Skills.Add(RobotSkill.Create(skill));
                }
            }
        }

        /// <summary>
        /// When refreshTree is true the callback waits for SkillTree.Update to finish; otherwise it
        /// runs right after the skills are merged.
        /// </summary>
        protected void OnSkillsRefreshed(GSData rsp, bool refreshTree, Action<Robot> onUpdated)
        {
            ParseSkills(rsp.GetGSDataList("skills"));

            if (refreshTree)
            {
                this.SkillTree.Update(x => onUpdated.SafeInvoke(this));
            }
            else
            {
                onUpdated.SafeInvoke(this);
            }
        }
        #endregion // Skills

        /// <summary>
        /// For example, Element Default and Type Uni give the key "robot.defaultname.default.uni"
        /// for the localization lookup.
        /// </summary>
        private string GetDefaultRobotName()
        {
            var stringId = string.Format("robot.defaultname.{0}.{1}", Element.ToString().ToLower(), Type.ToString().ToLower());
            return LocalizationManager.GetLocalizedString(stringId);
        }

        /// <summary>
        /// Maps lowercase server strings to enums by exact, case-sensitive match; SEquipTemplate
        /// throws KeyNotFoundException for any string not listed here.
        /// </summary>
        static IDictionary<string, ECurrencyType> ConvertCurrencyStrToEnum = new Dictionary<string, ECurrencyType>()
        {
            { "nova", ECurrencyType.Nova },
            { "utri", ECurrencyType.Utri },
            { "amel", ECurrencyType.Amel },
            { "onry", ECurrencyType.Onry },
            { "drec", ECurrencyType.Drec },
        };

        static IDictionary<string, EItemType> ConvertItemTypeStrToEnum = new Dictionary<string, EItemType>()
        {
            { "parts", EItemType.Parts },
            { "powerups", EItemType.PowerUp},
            { "questitems", EItemType.QuestItem },
            { "weapons", EItemType.Weapons } 
        };
    }
}
