/*
 * Builds an on-screen battle log: UpdateLog adds a header row for the BattleController's current
 * robot, then one row per action in its current battle data, echoing each to the console in green;
 * Clear destroys every row.
 */
using System;
using Talnotor.DataTemplates.Battle;
using UnityEngine;
using UnityEngine.UI;

public class BattleLog : MonoBehaviour
{
	[SerializeField]
	GameObject battleLogItemPref;

	[SerializeField]
	GameObject battleLogContent;

	public void UpdateLog()
	{
		// Any exception, such as a null robot or action list, ends the method silently; rows
		// already added stay on screen.
		try
		{
			GameObject logItem = Instantiate(battleLogItemPref, battleLogContent.transform);
			logItem.GetComponent<Text>().text = "\n--- new Packet current robot id = " + BattleController.Instance.CurrentRobotId + " robot name = " + BattleController.Instance.CurrentRobot.Name;
			Debug.Log("<color=green>--- new Packet current robot id = " + BattleController.Instance.CurrentRobotId + " robot name = " + BattleController.Instance.CurrentRobot.Name + "</color>");
			foreach (ActionBattleData action in BattleController.Instance.CurrentBattleData.Actions)
			{
				string logText = "robot = " + action.RobotId;
				if (action.SkillIds.Length > 0)
				{
					logText += " skills = ";
					foreach (var skillId in action.SkillIds)
					{
						// Each id gets a trailing ", ", so ids 3 and 7 on robot 5 give "robot = 5
						// skills = 3, 7, ".
						logText += skillId + ", ";
					}
				}
				if (action.Effects.Length > 0)
				{
					logText += " effects = ";
					foreach (var effect in action.Effects)
					{
						logText += effect.EffectType.ToString() + ":" + effect.Value + ", formula = " + effect.QAFormula + ", ";
					}
				}
				logItem = Instantiate(battleLogItemPref, battleLogContent.transform);
				logItem.GetComponent<Text>().text = logText;
				Debug.Log("<color=green>" + logText + "</color>");
			}
		}
		catch (Exception)
		{
		}
	}

	public void Clear()
	{
		if (battleLogContent.transform.childCount > 0)
		{
			// Runs from last child to first, removing every child present at the call.
			for (int i = battleLogContent.transform.childCount - 1; i >= 0; i--)
			{
				Debug.Log(battleLogContent.transform.GetChild(i).name);
				Destroy(battleLogContent.transform.GetChild(i).gameObject);
			}
		}
	}
}
