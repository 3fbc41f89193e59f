/*
 * Keeps the client's view of a turn-based robot battle and rebuilds it from JSON packets.
 * ParseBattlePacket creates an instance with empty collections, then hands the first packet to
 * UpdateData. UpdateData does the same for every later packet. It resolves the local team, reads
 * skill limits and merges robots through UpdateRobots, which also refreshes Teams, swap pairs and
 * per-robot buff summaries. It then caches flee costs and the vulnerability table once, replaces
 * instants and actions, and recounts live and dead robots per side into RobotsCount. IsEnableSkill
 * checks a skill's targets against a scratch copy of those counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace Talnotor.DataTemplates.Battle
{
	public class BattleData
	{
		public int MyPeerId;
		public ETeamId MyTeamId;
		public int CurTurnPeerId;
		public ETeamId CurTurnTeamId;
		public string CurRobotId;
		public int CountAtack;
		public int CountAssist;
		public int CountSpell;
		public bool InsBlock;
		public bool IsSwap;
		public bool IsDisable;
		public string[] AttackedRobots;
		public float TimeNextTurn;

		public IDictionary<string, InstantPowerUpsBattleData> InstantsPowerUps;
		public IDictionary<string, RobotBattleData> Robots;
		public IList<ActionBattleData> Actions;
		public Dictionary<ETeamId, Dictionary<int, string>> Teams; // PeerId, UserId
		public IDictionary<string, IDictionary<string,int>> SkillsRobotsLimit;
		public IDictionary<string, int> SkillsTeamLimit;
		public IDictionary<string, IDictionary<ECurrencyType, int>> ResourcesForFlee;
		public IDictionary<EElementType, IDictionary<EElementType, KeyValuePair<EVulnIndexType, float>>> Vulnerability;

		/// <summary>
		/// Unknown stays Unknown; First maps to Second and any other known team maps to First.
		/// </summary>
		public ETeamId OppositeTeamId { get { return MyTeamId == ETeamId.Unknown ? ETeamId.Unknown : (MyTeamId == ETeamId.First ? ETeamId.Second : ETeamId.First); } }

		/// <summary>
		/// Cleared at the start of every UpdateRobots call and refilled from the local team's swap
		/// buffs, keyed by the two swap targets joined into one string.
		/// </summary>
		private readonly IDictionary<string, string[]> swapDict = new Dictionary<string, string[]>();
		public IDictionary<string, string[]> SwapDict { get { return swapDict; } }

		public CRobotsCount RobotsCount { get; set; }

		public CRobotsCount RobotsCountTmp { get; set; }
		
		/// <summary>
		/// Shared by all instances and assigned when a packet has no limits for the local team, so
		/// SkillsTeamLimit is not null after a successful update.
		/// </summary>
		public static IDictionary<string, int> emptySkillsTeamLimit = new Dictionary<string, int>();

		public static IDictionary<string, object> emptyDictStrObj = new Dictionary<string, object>();

		// cached data
		private IDictionary<string, object> lastBattleData;


		/// <summary>
		/// MyTeamId starts as Unknown so that UpdateData resolves it from the packet's robots.
		/// </summary>
		public static BattleData ParseBattlePacket(string data, int curTurnPeerId, ETeamId curTurnTeamId, string curRobotId)
		{
			var battleData = new BattleData
			{
				MyPeerId = GameSparksManager.RTManager.PeerId,
				MyTeamId = ETeamId.Unknown,
				Robots = new Dictionary<string, RobotBattleData>(),
				InstantsPowerUps = new Dictionary<string, InstantPowerUpsBattleData>(),
				Actions = new List<ActionBattleData>(),
				RobotsCount = new CRobotsCount(),
				RobotsCountTmp = new CRobotsCount()
			};

			battleData.CheckTeamsDict();
			battleData.UpdateData(data, curTurnPeerId, curTurnTeamId, curRobotId);
			return battleData;
		}


		/// <summary>
		/// Reads curRobot.id from the last parsed packet rather than CurRobotId, then looks up that
		/// robot's owner; it throws if no packet was parsed yet or if the robot is not in Robots.
		/// </summary>
		public int GetRealCurrentPeerId()
		{
			var curRobot = (IDictionary<string, object>)lastBattleData["curRobot"];
			return Robots[Convert.ToString(curRobot["id"])].PeerId;
		}


		/// <summary>
		/// IsDisable and IsSwap are reset here because UpdateRobots only ever sets them to true.
		/// </summary>
		public void UpdateData(string data, int curTurnPeerId, ETeamId curTurnTeamId, string curRobotId)
		{
			CurTurnPeerId = curTurnPeerId;
			CurTurnTeamId = curTurnTeamId;
			CurRobotId = curRobotId;
			IsDisable = false;
			IsSwap = false;

			var jsonData = lastBattleData = (IDictionary<string, object>)GSJson.From(data);
			// Team resolution must come before reading skillsTeamLimit, because that table is
			// keyed by the team's integer value as a string. The first raw robot entry whose
			// peerId equals MyPeerId supplies the team; if there is no match, the team stays
			// Unknown.
			if (MyTeamId == ETeamId.Unknown && jsonData.ContainsKey("robots"))
				MyTeamId = ((IList<object>)jsonData["robots"]).Cast<IDictionary<string, object>>().Where(o => o.ContainsKey("peerId") && Convert.ToInt32(o["peerId"]) == MyPeerId)
					.Select(o => (ETeamId)Convert.ToInt32(o["teamId"])).DefaultIfEmpty(ETeamId.Unknown).First();
			var limits = (IDictionary<string, object>)jsonData["limits"];
			SkillsRobotsLimit = ((IDictionary<string, object>)limits["skillsRobotsLimit"]).ToDictionary(o => o.Key, o => (IDictionary<string, int>)((IDictionary<string, object>)o.Value).ToDictionary(o1=>o1.Key, o1=>Convert.ToInt32(o1.Value)));
			var skillsTeamLimit = (IDictionary<string, object>)limits["skillsTeamLimit"];
			SkillsTeamLimit = skillsTeamLimit.ContainsKey(((int)MyTeamId).ToString()) ? ((IDictionary<string, object>)skillsTeamLimit[((int)MyTeamId).ToString()]).ToDictionary(o => o.Key, o => Convert.ToInt32(o.Value)) : emptySkillsTeamLimit;
			UpdateRobots(jsonData.ContainsKey("robots") ? (IList<object>)jsonData["robots"] : null);

			// Falls back to robots already held in Robots, which covers packets whose robot list
			// did not include a local robot.
			if (MyTeamId == ETeamId.Unknown)
			{
				MyTeamId = GetMyTeamId();
			}

			// Flee costs and vulnerability are parsed only the first time they appear; the same
			// keys in later packets are ignored.
			if (ResourcesForFlee == null && jsonData.ContainsKey("resourcesForFlee"))
				ResourcesForFlee = ((IDictionary<string, object>)jsonData["resourcesForFlee"]).ToDictionary(o1 => o1.Key,
					o1 => (IDictionary<ECurrencyType, int>)((IDictionary<string, object>) o1.Value).ToDictionary(o2 => (ECurrencyType) Convert.ToInt32(o2.Key), o2 => Convert.ToInt32(o2.Value)));

			if (Vulnerability == null && jsonData.ContainsKey("vulnerability"))
			{
				// vulnerability
				var sortVuln = new Dictionary<float, EVulnIndexType>();
				int vulnIndex = 0;
				KeyValuePair<string, object> v_data = ((IDictionary<string, object>)jsonData["vulnerability"]).First();
				foreach (var v in ((IDictionary<string, object>)v_data.Value).Values.OrderBy(Convert.ToSingle))
				{
					float f = Convert.ToSingle(v);
					if (!sortVuln.ContainsKey(f))
						sortVuln.Add(f, (EVulnIndexType)vulnIndex++);
				}
				Vulnerability = ((IDictionary<string, object>)jsonData["vulnerability"]).ToDictionary(o1 => RobotBattleData.ConvertElementStrToEnum[o1.Key], 
					o1 => (IDictionary<EElementType, KeyValuePair<EVulnIndexType, float>>)((IDictionary<string, object>) o1.Value).ToDictionary(o2 => RobotBattleData.ConvertElementStrToEnum[o2.Key], 
						o2 => new KeyValuePair<EVulnIndexType, float>(sortVuln[Convert.ToSingle(o2.Value)], Convert.ToSingle(o2.Value))));
			}

			var curRobot = (IDictionary<string, object>)jsonData["curRobot"];

			CountAtack = Convert.ToInt32(curRobot["countAtk"]);
			CountAssist = Convert.ToInt32(curRobot["countAss"]);
			CountSpell = Convert.ToInt32(curRobot["countSpl"]);
			// The packet gives milliseconds, so 1500 becomes 1.5.
			TimeNextTurn = Convert.ToSingle(jsonData["timeNextTurn"]) / 1000f; //ms to sec

			AttackedRobots = jsonData.ContainsKey("attackedRobots") ?
				((IList<object>)jsonData["attackedRobots"]).Select(Convert.ToString).ToArray() : null;

			UpdateInstants(jsonData.ContainsKey("instants") ? (IList<object>)jsonData["instants"] : null);

			UpdateActions(jsonData.ContainsKey("actions") ? (IList<object>)jsonData["actions"] : null);

			// Uses the robot id passed in, not the packet's curRobot; this is false when that
			// robot is unknown.
			InsBlock = this.Robots.ContainsKey(curRobotId) ? this.Robots[curRobotId].Buffs.Where(o => o.Effect.EffectType == EUpgradeType.insBlock).Count() > 0 : false;

			// A robot counts as alive when Charge > 0. Charge-blocked robots are left out only of
			// the ForCharge counters, and dead enemies have no ForCharge counter. For example, an
			// ally with charge 0 and a chargeBlock buff adds 1 to CountDeadAlly only.
			RobotsCount.Clear();
			foreach (var pair in Robots)
			{
				var robot = pair.Value;
				if(robot.TeamId == MyTeamId)
				{
					if(robot.Charge > 0)
					{
						if (!robot.IsChargeBlock)
							RobotsCount.CountAllyForCharge++;
						RobotsCount.CountAlly++;
					}
					else
					{
						if (!robot.IsChargeBlock)
							RobotsCount.CountDeadAllyForCharge++;
						RobotsCount.CountDeadAlly++;
					}
				}
				else
				{
					if (robot.Charge > 0)
					{
						if (!robot.IsChargeBlock)
							RobotsCount.CountEnemyForCharge++;
						RobotsCount.CountEnemy++;
					}
					else
					{
						RobotsCount.CountDeadEnemy++;
					}
				}
			}
		}


		/// <summary>
		/// A robot seen for the first time is parsed in full. A known robot keeps its object, and
		/// only charge, flee state, damage, skills and defence are refreshed. Buffs and all
		/// buff-derived flags are rebuilt for every robot in the list.
		/// </summary>
		private void UpdateRobots(IList<object> robots)
		{
			swapDict.Clear();
			if (robots == null)
				return;

			foreach (var item in robots)
			{
				var robot = (IDictionary<string, object>)item;

				var robotID = Convert.ToString(robot["_id"]);
				RobotBattleData cRobot;

				if (!Robots.ContainsKey(robotID))
				{
					cRobot = RobotBattleData.Parse(item, this);
					Robots.Add(robotID, cRobot);
				}
				else
				{
					cRobot = Robots[robotID];
					cRobot.Charge = Convert.ToInt32(robot["charge"]);
					cRobot.IsFlee = robot.ContainsKey("isFlee") && Convert.ToBoolean(robot["isFlee"]);
					cRobot.DmgRobot = robot.ContainsKey("dmgRobot") ? ((IList<object>)robot["dmgRobot"]).Select(Convert.ToSingle).ToArray() : null;
					// Reset before the skills are re-parsed with this robot passed in.
					cRobot.CountAssistSkills = 0;
					cRobot.Skills = ((IList<object>) robot["skills"]).Select(o1 => SkillBattleData.Parse(o1, this, cRobot)).ToDictionary(o => o.Id);
					cRobot.DefenceValue = !robot.ContainsKey("defenceValue") ? 0 : Convert.ToSingle(robot["defenceValue"]);
				}				
				TeamsAddPlayerFromRobot(cRobot);
				cRobot.Buffs = ((IList<object>) robot["buffs"]).Select(BuffsBattleData.Parse).ToArray();
				// Enemy buffs only raise the IsSwap and IsDisable flags. Swap buffs on the local
				// team feed swapDict instead, with a pair deduplicated by its joined key, so
				// targets "r1" and "r2" give key "r1r2".
				if (cRobot.TeamId != MyTeamId)
				{
					if (!IsSwap)
						IsSwap = cRobot.Buffs.Where(o => o.Effect.EffectType == EUpgradeType.swap).Count() > 0;
					if (!IsDisable)
						IsDisable = cRobot.Buffs.Where(o => o.Effect.EffectType == EUpgradeType.disable).Count() > 0;
				} else
				{ 
					foreach(var s in cRobot.Buffs.Where(o => o.Effect.EffectType == EUpgradeType.swap).Select(s => s.Effect.SwapTargets))
					{
						// Assumes each swap buff carries at least two targets.
						string s2 = s[0] + s[1];
						if (!swapDict.ContainsKey(s2))
						{
							swapDict.Add(s2, s);
						}
					}
				}
				cRobot.IsSplDisable = cRobot.Buffs.Where(o => o.Effect.EffectType == EUpgradeType.splDisable).Count() > 0;
				cRobot.IsChargeBlock= cRobot.Buffs.Where(o => o.Effect.EffectType == EUpgradeType.chargeBlock).Count() > 0;
				// Groups buffs by the localized skill name and then by effect type. A repeated
				// type is merged: values are combined by joinEffectValue, while duration and
				// chance take the larger value, so Lasts of 2 and 3 give 3.
				cRobot.BuffsUnion.Clear();
				foreach (var e in cRobot.Buffs)
				{
					var key = LocalizationManager.GetLocalizedString(string.Format("{0}.name", e.SkillName));
					if (!cRobot.BuffsUnion.ContainsKey(key))
					{
						cRobot.BuffsUnion.Add(key, new Dictionary<EUpgradeType, EffectActionBattleData>());
					}
					IDictionary<EUpgradeType, EffectActionBattleData> buff = cRobot.BuffsUnion[key];
					if (!buff.ContainsKey(e.Effect.EffectType))
					{
						buff.Add(e.Effect.EffectType, new EffectActionBattleData {
							Value = e.Effect.Value,
							Lasts = e.Effect.Lasts,
							Chc = e.Effect.Chc
						});
						// This target-element label is set only when the entry is first created,
						// not when later buffs merge into it.
						if (e.SkillId == "SK_CounterPartFireArmour")
						{
							buff[e.Effect.EffectType].TargetElements = LocalizationManager.GetLocalizedString("screen.all.element.water");
						}
					} else
					{
						buff[e.Effect.EffectType].Value = EffectActionBattleData.joinEffectValue(e.Effect.EffectType, buff[e.Effect.EffectType].Value, e.Effect.Value);
						buff[e.Effect.EffectType].Lasts = Math.Max(buff[e.Effect.EffectType].Lasts, e.Effect.Lasts);
						buff[e.Effect.EffectType].Chc = Math.Max(buff[e.Effect.EffectType].Chc, e.Effect.Chc);
					}
				}
			}
		}


		/// <summary>
		/// Uses indexer assignment, so a player reported again in later packets overwrites the
		/// entry instead of throwing.
		/// </summary>
		public void TeamsAddPlayerFromRobot(RobotBattleData robot)
		{
			CheckTeamsDict();

			if(!Teams.ContainsKey(robot.TeamId))
			{
				Teams.Add(robot.TeamId, new Dictionary<int, string>());
			}
			Teams[robot.TeamId][robot.PeerId] = robot.UserId;
		}


		protected void CheckTeamsDict()
		{
			if (this.Teams == null)
			{
				Teams =	new Dictionary<ETeamId, Dictionary<int, string>>();
			}
		}


		/// <summary>
		/// Returns the team of the first robot owned by MyPeerId, skipping null entries; it gives
		/// Unknown if there is none.
		/// </summary>
		protected ETeamId GetMyTeamId()
		{
			var macthes = this.Robots.Where(x => x.Value != null && x.Value.PeerId == this.MyPeerId)
				.Select(x => x.Value)
				.FirstOrDefault();

			return macthes == null ? ETeamId.Unknown : macthes.TeamId;
		}


		/// <summary>
		/// A null list keeps the previous power-ups. A list replaces them and keeps only the local
		/// peer's items, and a repeated ItemId throws on Add.
		/// </summary>
		private void UpdateInstants(IList<object> instants)
		{
			if (instants != null)
			{
				// update instants
				InstantsPowerUps.Clear();
				foreach (var ins in instants)
				{
					var ins1 = InstantPowerUpsBattleData.Parse((IDictionary<string, object>)ins, this);
					if (ins1.PeerId == MyPeerId)
						InstantsPowerUps.Add(ins1.ItemId, ins1);
				}
			}
		}


		/// <summary>
		/// As with instants, a null list leaves the previous actions in place, and a list replaces
		/// them entirely.
		/// </summary>
		private void UpdateActions(IList<object> actions)
		{
			if (actions != null)
			{
				// update actions
				Actions.Clear();
				foreach (var ac in actions)
					Actions.Add(ActionBattleData.Parse((IDictionary<string, object>)ac));
			}
		}

		/// <summary>
		/// Static scratch arrays with one slot per target index, shared by all instances and reset
		/// at the start of each IsEnableSkill call.
		/// </summary>
		private static EEffectTarget?[] _targets = new EEffectTarget?[3];
		private static EUpgradeType?[] _types = new EUpgradeType?[3];

		/// <summary>
		/// A skill with a disable effect is refused while IsDisable is set, and a skill with Count
		/// 0 is refused.
		/// </summary>
		public bool IsEnableSkill(SkillBattleData skill)
		{
			if(IsDisable)
			{
				foreach (var e in skill.Effects)
				{
					if (e.EffectType == EUpgradeType.disable)
						return false;
				}
			}

			if (skill.Count == 0)
				return false;

			_targets[0] = null;_targets[1] = null;_targets[2] = null;
			_types[0] = null;_types[1] = null;_types[2] = null;
			// For each slot, the first effect that names a target there fixes that slot's target
			// and effect type. A heal whose first calculated value starts with '-' is treated as
			// damage.
			foreach (var e in skill.Effects)
			{
				for (int i = 0; i < e.Target.Count(); i++)
				{
					if (e.Target[i] != null)
					{
						if (_targets[i] == null)
						{
							_targets[i] = e.Target[i];
							_types[i] = e.EffectType;
							if (e.EffectType == EUpgradeType.heal && e.CalcValues.Length > 0 && e.CalcValues[0][0] == '-')
							{
								_types[i] = EUpgradeType.dmg;
							}
						}
					}
				}
			}

			// Each filled slot consumes one matching robot from the copied counts, so two ally
			// slots need two allies. The skill is usable when the targets found reach
			// LockNoTargets. For example, with one enemy slot and one ally slot, CountEnemy 1 and
			// CountAlly 0, only the enemy slot adds to CountTarget.
			RobotsCountTmp.Copy(RobotsCount);
			for (int i = 0; i < _targets.Length; i++)
			{
				if (_targets[i] != null)
				{

					switch (_targets[i])
					{
						case EEffectTarget.ally:
						case EEffectTarget.allAllies:
						case EEffectTarget.rndAlly:
						case EEffectTarget.self:
							// A heal slot also needs an ally that is not charge-blocked and uses
							// up one of those as well. Any other effect type needs only a living
							// ally.
							if (RobotsCountTmp.CountAlly > 0 && !(_types[i] == EUpgradeType.heal && _types[i] != null && RobotsCountTmp.CountAllyForCharge <= 0))
							{
								RobotsCountTmp.CountTarget++;
								RobotsCountTmp.CountAlly--;
								if (_types[i] == EUpgradeType.heal && _types[i] != null)
								{
									RobotsCountTmp.CountAllyForCharge--;
								}
							}
							break;
						case EEffectTarget.enemy:
						case EEffectTarget.allEnemies:
						case EEffectTarget.rndEnemy:
							if (RobotsCountTmp.CountEnemy > 0 && !(_types[i] == EUpgradeType.heal && _types[i] != null && RobotsCountTmp.CountEnemyForCharge <= 0))
							{
								RobotsCountTmp.CountTarget++;
								RobotsCountTmp.CountEnemy--;
								if (_types[i] == EUpgradeType.heal && _types[i] != null)
								{
									RobotsCountTmp.CountEnemyForCharge--;
								}
							}
							break;
						case EEffectTarget.deadAlly:
							// Reviving or healing dead allies follows the same rule, using the
							// dead counters.
							if (RobotsCountTmp.CountDeadAlly > 0 && !(_types[i] == EUpgradeType.heal && _types[i] != null && RobotsCountTmp.CountDeadAllyForCharge <= 0))
							{
								RobotsCountTmp.CountTarget++;
								RobotsCountTmp.CountDeadAlly--;
								if (_types[i] == EUpgradeType.heal && _types[i] != null)
								{
									RobotsCountTmp.CountDeadAllyForCharge--;
								}
							}
							break;
						case EEffectTarget.deadEnemy:
							// Dead enemies have no charge-block counter, so any dead enemy
							// satisfies this slot.
							if (RobotsCountTmp.CountDeadEnemy > 0)
							{
								RobotsCountTmp.CountTarget++;
								RobotsCountTmp.CountDeadEnemy--;
							}
							break;
						// These targets need no robot count and always add one target.
						case EEffectTarget.caster:
						case EEffectTarget.any:
						case EEffectTarget.trgSuperNova:
							RobotsCountTmp.CountTarget++;
							break;
					}
				}
			}

			return RobotsCountTmp.CountTarget >= skill.LockNoTargets;
		}

	}
}
