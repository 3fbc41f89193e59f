/*
 * Pre-battle screen that shows the robots of both teams as RobotItem entries under two root
 * objects and keeps a pool of items for each team. InitRobots reuses pooled items by index and
 * creates new ones from robotItemPrefab only when a team has more robots than items. Init hides
 * every pooled item, and ClearItems destroys them all and empties both pools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class PreBattleInfoScreen : IngameScreen
{

    [SerializeField]
    private GameObject ourTeamRoot;
    [SerializeField]
    private GameObject opponentTeamRoot;
    [SerializeField]
    private GameObject robotItemPrefab;


    private List<RobotItem> ourRobotItems = new List<RobotItem>();
    private List<RobotItem> opponentRobotItems = new List<RobotItem>();
    


    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// Hides rather than destroys, so the items stay pooled for the next InitRobots.
    /// </summary>
    public override void Init()
    {
        HideItems();
    }

    private void InitRobots(List<Robot> ourRobotsData, List<Robot> opponentRobotsData)
    {
        // Items beyond the data count are left as they are, not hidden, so they stay hidden only
        // if HideItems ran first. Example: with a pool of 4 and 2 robots, items 0 and 1 are
        // updated and shown, and items 2 and 3 keep their previous state.
        for (int i = 0; i < ourRobotsData.Count; ++i)
        {
            if (i < ourRobotItems.Count)
            {
                ourRobotItems[i].UpdateByData(ourRobotsData[i]);
                ourRobotItems[i].Show();
            }
            else
            {
                RobotItem robotItem = CreateRobotItem(ourTeamRoot, ourRobotsData[i]);
                ourRobotItems.Add(robotItem);
                robotItem.Show();
            }
        }

        for (int i = 0; i < opponentRobotsData.Count; ++i)
        {
            if (i < opponentRobotItems.Count)
            {
                opponentRobotItems[i].UpdateByData(opponentRobotsData[i]);
                opponentRobotItems[i].Show();
            }
            else
            {
                RobotItem robotItem = CreateRobotItem(opponentTeamRoot, opponentRobotsData[i]);
                opponentRobotItems.Add(robotItem);
                robotItem.Show();
            }
        }
    }

    private RobotItem CreateRobotItem(GameObject parent, Robot data)
    {
        // With worldPositionStays false the item is placed in the parent's local space; its scale
        // is forced to one and the data applied before the caller shows it.
        RobotItem item = Instantiate(robotItemPrefab, parent.transform, false).GetComponent<RobotItem>();
        item.gameObject.transform.SetParent(parent.transform);
        item.gameObject.transform.localScale = Vector3.one;
        item.UpdateByData(data);
        return item;
    }

    private void ClearItems()
    {
        foreach(RobotItem item in ourRobotItems)
        {
            GameObject.Destroy(item.gameObject);
        }
        foreach(RobotItem item in opponentRobotItems)
        {
            GameObject.Destroy(item.gameObject);
        }
        // The lists are emptied after the loops so that InitRobots cannot reuse references to
        // destroyed items.
        ourRobotItems.Clear();
        opponentRobotItems.Clear();
    }

    private void HideItems()
    {
        foreach (RobotItem item in ourRobotItems)
        {
            item.Hide();
        }
        foreach (RobotItem item in opponentRobotItems)
        {
            item.Hide();
        }
    }
}
