/*
 * Holds robot appearance data grouped by element, where each RobotType holds a list of
 * RobotModelInfo entries. The asset looks up a model or hologram material by element and robot
 * type, and collects the entries available up to a world. It also builds the localization key for
 * a robot's default name.
 */
using System.Collections.Generic;

using UnityEngine;

using Talnotor.DataTemplates;

[System.Serializable]
public class RobotModelInfo
{
	public EElementType element;

	public ERobotType type;

	public GameObject model;

	public int fromWorld;

	public Material hologramMaterial;
}

[System.Serializable]
public class RobotType
{
	public EElementType element;
	
	public List<RobotModelInfo> robotTypes;
}


[CreateAssetMenu(fileName = "Assets/Settings/Battle/RobotSettings", menuName = "Battle/Robot Settings")]
public class BattleRobotData : ScriptableObject
{
	[SerializeField]
	private List<RobotType> robots;

    public GameObject GetRobotModel(EElementType element, ERobotType type)
    {
        // An Unknown element or type yields null before any lookup.
        if (element == EElementType.Unknown || type == ERobotType.Unknown)
            return null;

        // Takes the first group for the element, then indexes its list by the type's integer
        // value, so each group's list must be ordered like ERobotType.
        return robots.Find((x) =>
        {
            return x.element == element;
        }).robotTypes[(int)type].model;
    }

	/// <summary>
	/// Gathers entries from every element group whose fromWorld is at most the given id; with id 2,
	/// entries from worlds 1 and 2 are included and world 3 is not.
	/// </summary>
	public List<RobotModelInfo> GetRobotsInfoByWorld(int currentWorldId)
	{
		List<RobotModelInfo> result = new List<RobotModelInfo>();

		foreach (RobotType robotType in robots)
		{
			System.Predicate<RobotModelInfo> queryFilter = (x) => {
				return x.fromWorld <= currentWorldId;
			};

			List<RobotModelInfo> list = robotType.robotTypes.FindAll(queryFilter);

			if (list != null && list.Count > 0)
                result.AddRange(list);
		}

		return result;
	}

    public string GetRobotName(EElementType element, ERobotType type)
    {
        if (element == EElementType.Unknown || type == ERobotType.Unknown)
            return null;

        // The key joins the lowercased enum names, so values named A and B give
        // robot.defaultname.a.b.
        var defaultName = string.Format("robot.defaultname.{0}.{1}", element.ToString().ToLower(), type.ToString().ToLower());

        return LocalizationManager.GetLocalizedString(defaultName);
    }

	public Material GetRobotHologramMaterial(EElementType element, ERobotType type)
	{
        if (element == EElementType.Unknown || type == ERobotType.Unknown)
            return null;

        // Uses the same group and index lookup as GetRobotModel, so it depends on the same list
        // ordering.
        return robots.Find((x) =>
        {
            return x.element == element;
        }).robotTypes[(int)type].hologramMaterial;
    }
}
