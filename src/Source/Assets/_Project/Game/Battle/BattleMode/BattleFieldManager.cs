/*
 * Places the robot views of both teams on anchor points in the scene, keeps a list for each team,
 * and routes target picking for the current skill to BattleController. InitMyTeamRobots and
 * InitOpponentTeamRobots create or reuse a BattleRobot under the anchor that GetPlacePoint chooses
 * for each index. UpdateRobots runs once per turn: it refreshes every robot, hides robots that
 * fled, applies swaps and plays shot reactions. ShowTargets resets the selection, marks eligible
 * robots and sets targetsLeft. OnRobotClick then collects clicks until that count is reached and
 * passes the chosen robots' data to ApplySelectedSkill, so ShowTargets has to run before any
 * target click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using UnityEngine;

public class BattleFieldManager : MonoBehaviour
{
	[Header("Team A places:")]
	[SerializeField]
	private List<Transform> ourRobotEvenPoints;

	[SerializeField]
	protected List<Transform> ourRobotOddPoints;

	[Header("Team B places:")]
	[SerializeField]
	protected List<Transform> enemyRobotEvenPoints;

	[SerializeField]
	protected List<Transform> enemyRobotOddPoints;

	[Header("Battle data:")]
	[SerializeField]
	private BattleRobot robotPrefab;

	/// <summary>
	/// Set by the first Awake only, so a second manager in the scene never replaces it.
	/// </summary>
	private static BattleFieldManager instance;

	private List<BattleRobot> ourRobots = new List<BattleRobot>();

	private List<BattleRobot> opponentRobots = new List<BattleRobot>();

	private List<BattleRobot> selectedRobots = new List<BattleRobot>();

	/// <summary>
	/// Number of clicks still needed before the skill fires; set by ShowTargets and decremented by
	/// OnRobotClick.
	/// </summary>
	private int targetsLeft;

	public static BattleFieldManager Instance
	{
		get
		{
			return BattleFieldManager.instance;
		}
		private set
		{
			BattleFieldManager.instance = value;
		}
	}

	private void Awake()
	{
		if (BattleFieldManager.instance == null)
		{
			BattleFieldManager.instance = this;
		}
	}

	private void Start()
	{
		ScreensManager.HideHUD();
		ScreensManager.ShowBattleFieldHUD();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Looks in our team first and falls back to opponents only when nothing matched, so an id
	/// present in both lists resolves to our robot; returns null when neither list has it.
	/// </summary>
	public BattleRobot GetBattleRobot(string id)
	{
		BattleRobot[] array = this.ourRobots.Where((BattleRobot x) => x.RobotData.RobotId == id).ToArray<BattleRobot>();
		if (array.Length == 0)
		{
			array = this.opponentRobots.Where((BattleRobot x) => x.RobotData.RobotId == id).ToArray<BattleRobot>();
		}
		if (array.Length > 0)
		{
			return array[0];
		}
		return null;
	}

	/// <summary>
	/// A robot already picked is ignored, so a double click does not use up a target. The skill is
	/// applied with the picked robots' data in click order once the count reaches zero.
	/// </summary>
	public void OnRobotClick(BattleRobot robot)
	{
		if (this.selectedRobots.Contains(robot))
		{
			return;
		}
		this.targetsLeft--;
		this.selectedRobots.Add(robot);
		robot.SetIsSelectedTargetRobot(true);
		if (this.targetsLeft <= 0)
		{
			BattleController.Instance.ApplySelectedSkill(BattleController.Instance.CurrentRobot, this.selectedRobots.Select((BattleRobot x) => x.RobotData).ToArray<RobotBattleData>());
		}
	}

	/// <summary>
	/// Index i is also the anchor index, so the order of robotsDataList decides the on-field
	/// layout.
	/// </summary>
	public void InitMyTeamRobots(List<RobotBattleData> robotsDataList)
	{
		for (int i = 0; i < robotsDataList.Count; i++)
		{
			BattleRobot battleRobot = this.CreateRobot(this.GetPlacePoint(i, robotsDataList.Count, ETeamId.TeamA));
			this.ourRobots.Add(battleRobot);
			battleRobot.UpdateByRobotData(robotsDataList[i], true, false);
		}
	}

	public void InitOpponentTeamRobots(List<RobotBattleData> robotsDataList)
	{
		for (int i = 0; i < robotsDataList.Count; i++)
		{
			BattleRobot battleRobot = this.CreateRobot(this.GetPlacePoint(i, robotsDataList.Count, ETeamId.TeamB));
			this.opponentRobots.Add(battleRobot);
			// Opponents are drawn as holograms only in Sparring duel mode.
			battleRobot.UpdateByRobotData(robotsDataList[i], false, GameData.Instance.selectedDuelMode == ERTBattleMode.Sparring);
		}
	}

	/// <summary>
	/// Reuses a BattleRobot already under the anchor. MainParent is recorded only for a new
	/// instance, so a reused robot keeps the home anchor it had before. With worldPositionStays
	/// false the new robot sits at the anchor's local origin.
	/// </summary>
	private BattleRobot CreateRobot(Transform parent)
	{
		BattleRobot battleRobot = parent.GetComponentInChildren<BattleRobot>();
		if (battleRobot == null)
		{
			battleRobot = UnityEngine.Object.Instantiate<BattleRobot>(this.robotPrefab, parent, false);
			battleRobot.MainParent = parent;
			battleRobot.transform.localScale = Vector3.one;
		}
		return battleRobot;
	}

	/// <summary>
	/// Exchanges the anchors of two robots. It does nothing if either robot is already away from
	/// its MainParent, so a pair that is still swapped is not swapped back by a repeated entry.
	/// </summary>
	private void Swap(string[] robotIds)
	{
		BattleRobot battleRobot = this.GetBattleRobot(robotIds[0]);
		BattleRobot battleRobot2 = this.GetBattleRobot(robotIds[1]);
		if (battleRobot.MainParent != battleRobot.transform.parent || battleRobot2.MainParent != battleRobot2.transform.parent)
		{
			return;
		}
		Transform parent = battleRobot.transform.parent;
		battleRobot.transform.SetParent(battleRobot2.transform.parent, false);
		battleRobot.transform.localScale = Vector3.one;
		battleRobot2.transform.SetParent(parent, false);
		battleRobot2.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// With unselectOther false only the matching robot changes. Otherwise every robot in both
	/// teams is deselected except the match, which receives isSelected.
	/// </summary>
	public void SetIsSelectedRobot(string robotId, bool isSelected, bool unselectOther = true)
	{
		if (!unselectOther)
		{
			BattleRobot battleRobot = this.ourRobots.Find((BattleRobot x) => x.RobotData.RobotId == robotId);
			if (battleRobot == null)
			{
				battleRobot = this.opponentRobots.Find((BattleRobot x) => x.RobotData.RobotId == robotId);
			}
			battleRobot.SetIsSelectedRobot(isSelected);
			return;
		}
		using (List<BattleRobot>.Enumerator enumerator = this.ourRobots.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BattleRobot robot = enumerator.Current;
				if (robot.RobotData.RobotId == robotId)
				{
					robot.SetIsSelectedRobot(isSelected);
				}
				else
				{
					robot.SetIsSelectedRobot(false);
				}
			}
		}
		foreach (BattleRobot robot2 in this.opponentRobots)
		{
			if (robot2.RobotData.RobotId == robotId)
			{
				robot2.SetIsSelectedRobot(isSelected);
			}
			else
			{
				robot2.SetIsSelectedRobot(false);
			}
		}
	}

	/// <summary>
	/// Takes the vulnerability table for the current robot's element, then each opponent's entry by
	/// its own element. A missing table or entry leaves the default pair, so its Key is the enum's
	/// default value.
	/// </summary>
	public void ShowOpponentsVulnerability(bool isVisible)
	{
		IDictionary<EElementType, KeyValuePair<EVulnIndexType, float>> dictionary;
		BattleController.Instance.CurrentBattleData.Vulnerability.TryGetValue(BattleController.Instance.CurrentRobot.Element, out dictionary);
		using (List<BattleRobot>.Enumerator enumerator = this.opponentRobots.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BattleRobot robot = enumerator.Current;
				KeyValuePair<EVulnIndexType, float> keyValuePair = default(KeyValuePair<EVulnIndexType, float>);
				if (dictionary != null)
				{
					dictionary.TryGetValue(robot.RobotData.Element, out keyValuePair);
				}
				robot.ShowVulnerability(isVisible, keyValuePair.Key);
			}
		}
	}

	public RobotBattleData GetOurRobotData(string robotId)
	{
		BattleRobot battleRobot = this.ourRobots.Find((BattleRobot x) => x.RobotData.RobotId == robotId);
		if (!(battleRobot != null))
		{
			return null;
		}
		return battleRobot.RobotData;
	}

	public RobotBattleData GetOpponentRobotData(string robotId)
	{
		BattleRobot battleRobot = this.opponentRobots.Find((BattleRobot x) => x.RobotData.RobotId == robotId);
		if (!(battleRobot != null))
		{
			return null;
		}
		return battleRobot.RobotData;
	}

	/// <summary>
	/// Skipped until both teams have been initialised.
	/// </summary>
	public void UpdateRobots(bool endBattle = false)
	{
		if (this.ourRobots.Count == 0)
		{
			return;
		}
		if (this.opponentRobots.Count == 0)
		{
			return;
		}
		// Only our robots are returned to their home anchor before OnTurn. Swaps are applied after
		// this restore, so they start from home positions.
		foreach (BattleRobot battleRobot in this.ourRobots)
		{
			battleRobot.RestoryParrent();
			battleRobot.OnTurn();
			if (battleRobot.gameObject.activeSelf && battleRobot.RobotData.IsFlee)
			{
				battleRobot.gameObject.SetActive(false);
			}
		}
		foreach (BattleRobot battleRobot2 in this.opponentRobots)
		{
			battleRobot2.OnTurn();
			if (battleRobot2.gameObject.activeSelf && battleRobot2.RobotData.IsFlee)
			{
				battleRobot2.gameObject.SetActive(false);
			}
		}
		foreach (string[] robotIds in BattleController.Instance.CurrentBattleData.SwapDict.Values)
		{
			this.Swap(robotIds);
		}
		if (BattleController.Instance.CurrentBattleData.AttackedRobots != null)
		{
			foreach (string id in BattleController.Instance.CurrentBattleData.AttackedRobots)
			{
				BattleRobot battleRobot3 = this.GetBattleRobot(id);
				if (battleRobot3 != null)
				{
					battleRobot3.OnShot();
				}
			}
		}
	}

	/// <summary>
	/// Defaults to one target and clears the marks on every robot. If no attack, assist or power-up
	/// skill is active, nothing is marked and targetsLeft stays 1.
	/// </summary>
	public void ShowTargets()
	{
		this.selectedRobots.Clear();
		this.targetsLeft = 1;
		int markedCount = 0;
		foreach (BattleRobot robot in this.ourRobots)
		{
			robot.MarkAsAllyTarget(false);
			robot.MarkAsEnemyTarget(false);
		}
		foreach (BattleRobot robot2 in this.opponentRobots)
		{
			robot2.MarkAsAllyTarget(false);
			robot2.MarkAsEnemyTarget(false);
		}
		SkillBattleData skillBattleData = null;
		if (BattleController.Instance.CurAttackSkill != null)
		{
			skillBattleData = BattleController.Instance.CurAttackSkill;
		}
		else if (BattleController.Instance.CurAssistSkill != null)
		{
			skillBattleData = BattleController.Instance.CurAssistSkill;
		}
		else if (BattleController.Instance.CurInstantPowerUp != null && BattleController.Instance.CurInstantPowerUp.Skill != null)
		{
			skillBattleData = BattleController.Instance.CurInstantPowerUp.Skill;
		}
		if (skillBattleData != null)
		{
			string currentRobotId = BattleController.Instance.CurrentRobotId;
			// Three target slots. Slot i takes the first non-null Target[i] across the effects in
			// order. For example, effects with targets [enemy, null] and [ally, ally] give [enemy,
			// ally, null].
			EEffectTarget?[] arrAbility = new EEffectTarget?[3];
			foreach (EffectBattleData effectBattleData in skillBattleData.Effects)
			{
				for (int i = 0; i < effectBattleData.Target.Count<EEffectTarget?>(); i++)
				{
					if (effectBattleData.Target[i] != null && arrAbility[i] == null)
					{
						arrAbility[i] = effectBattleData.Target[i];
					}
				}
			}
			using (IEnumerator<EEffectTarget?> enumerator3 = (from x in arrAbility
			where x != null
			select x).GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					// Every candidate test requires !IsInteractible, and the mark methods set that
					// flag. A robot marked by an earlier slot is therefore skipped and counted
					// only once in markedCount.
					switch (enumerator3.Current)
					{
					case EEffectTarget.ally:
						foreach (BattleRobot battleRobot in this.ourRobots)
						{
							if (battleRobot.RobotData.Charge > 0 && !battleRobot.IsInteractible)
							{
								battleRobot.MarkAsAllyTarget(true);
								markedCount++;
							}
						}
						break;
					case EEffectTarget.enemy:
					// A trgSuperNova slot narrows the enemy candidates to the Nature, Water and
					// Underground elements.
					case EEffectTarget.trgSuperNova:
						foreach (BattleRobot battleRobot2 in this.opponentRobots)
						{
							if ((battleRobot2.RobotData.Charge > 0 && !battleRobot2.IsInteractible) && (enumerator3.Current != EEffectTarget.trgSuperNova || battleRobot2.RobotData.Element == EElementType.Nature || battleRobot2.RobotData.Element == EElementType.Water || battleRobot2.RobotData.Element == EElementType.Underground))
							{
								battleRobot2.MarkAsEnemyTarget(true);
								markedCount++;
							}
						}
						break;
					// A robot counts as dead when its Charge is zero or below.
					case EEffectTarget.deadAlly:
						foreach (BattleRobot battleRobot3 in this.ourRobots)
						{
							if (battleRobot3.RobotData.Charge <= 0 && !battleRobot3.IsInteractible)
							{
								battleRobot3.MarkAsAllyTarget(true);
								markedCount++;
							}
						}
						break;
					case EEffectTarget.deadEnemy:
						foreach (BattleRobot battleRobot4 in this.opponentRobots)
						{
							if (battleRobot4.RobotData.Charge <= 0 && !battleRobot4.IsInteractible)
							{
								battleRobot4.MarkAsEnemyTarget(true);
								markedCount++;
							}
						}
						break;
					case EEffectTarget.any:
						foreach (BattleRobot battleRobot5 in this.ourRobots)
						{
							if (battleRobot5.RobotData.Charge > 0 && !battleRobot5.IsInteractible)
							{
								battleRobot5.MarkAsAllyTarget(true);
								markedCount++;
							}
						}
						foreach (BattleRobot battleRobot6 in this.opponentRobots)
						{
							if (battleRobot6.RobotData.Charge > 0 && !battleRobot6.IsInteractible)
							{
								battleRobot6.MarkAsEnemyTarget(true);
								markedCount++;
							}
						}
						break;
					}
				}
			}
			// Counts the filled slots of the listed kinds, including self, which the switch never
			// marks. The count is capped at the number of marked robots. For example, [enemy,
			// enemy] with one living opponent marks 1, so targetsLeft drops from 2 to 1. A
			// self-only skill marks 0, so targetsLeft becomes 0 and the skill is applied at once
			// with an empty target array.
			this.targetsLeft = Enumerable.Count<EEffectTarget?>(from x in arrAbility
			where x != null && (x == EEffectTarget.enemy || x == EEffectTarget.trgSuperNova || x == EEffectTarget.any || x == EEffectTarget.deadAlly || x == EEffectTarget.deadEnemy || x == EEffectTarget.self || x == EEffectTarget.ally)
			select x);
			if (this.targetsLeft > markedCount)
			{
				this.targetsLeft = markedCount;
			}
			if (this.targetsLeft == 0)
			{
				BattleController.Instance.ApplySelectedSkill(BattleController.Instance.CurrentRobot, new RobotBattleData[0]);
			}
		}
	}

	/// <summary>
	/// Even counts above 2 and odd counts above 1 map idx straight onto the list. A pair is
	/// centred: with 4 even points, count 2 gives offset (4-2)/2 = 1, so points 1 and 2 are used. A
	/// single robot takes the middle odd point, for example index 2 of 5.
	/// </summary>
	protected Transform GetPlacePoint(int idx, int count, ETeamId team)
	{
		List<Transform> evenPoints = (team == ETeamId.TeamA) ? this.ourRobotEvenPoints : this.enemyRobotEvenPoints;
		List<Transform> oddPoints = (team == ETeamId.TeamA) ? this.ourRobotOddPoints : this.enemyRobotOddPoints;
		if (count % 2 == 0)
		{
			if (count > 2)
			{
				return evenPoints[idx];
			}
			return evenPoints[idx + (evenPoints.Count - count) / 2];
		}
		else
		{
			if (count > 1)
			{
				return oddPoints[idx];
			}
			return oddPoints[Mathf.FloorToInt(oddPoints.Count / 2)];
		}
	}
}
