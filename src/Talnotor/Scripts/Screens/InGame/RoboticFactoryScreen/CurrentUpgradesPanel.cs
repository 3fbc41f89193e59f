/*
 * Fills the robotic factory's list of running upgrades from three sources in a fixed order: robots
 * first, then items, then an optional player profile as a final entry. One running index walks
 * through all three, reusing pooled item views by position and creating new ones from the prefab
 * when the pool runs out. Each created view gets a click handler that forwards to the main factory
 * screen, which must be set through SetMainFactoryScreen before any click. The empty label appears
 * when nothing is shown, and leftover views are cleared and hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class CurrentUpgradesPanel : RoboticFactoryPanel
{
    [SerializeField]
    private Text noActiveUpgradesLabel;
    [SerializeField]
    private GameObject upgradeItemPrefab;
    [SerializeField]
    private ScrollRect scrollList;
    /// <summary>
    /// Set through SetMainFactoryScreen and used only to forward item clicks.
    /// </summary>
    private RoboticFactoryScreen roboticFactoryScreen;
    private List<RFCurrentUpgradeItem> upgradeItemsList = new List<RFCurrentUpgradeItem>();
    
    void Start()
    {
    
    }

    void Update()
    {
    }

    public override void SetMainFactoryScreen(RoboticFactoryScreen roboticFactoryScreen)
    {
        this.roboticFactoryScreen = roboticFactoryScreen;
    }

    public void UpdateByData(List<Robot> upgradeRobots, List<ItemInfo> upgradeItems, PlayerProfile playerProfile = null)
    {
        // The index is shared by all three sources, so a pooled view may show a robot on one call
        // and an item or the profile on the next.
        int i = 0;
        if (upgradeRobots != null)
        {
            foreach (Robot robot in upgradeRobots)
            {
                if (i < upgradeItemsList.Count)
                {
                    upgradeItemsList[i].gameObject.SetActive(true);
                    upgradeItemsList[i].UpdateByData(robot);
                }
                else
                {
                    RFCurrentUpgradeItem item = CreateItem();
                    // The click handler is assigned only when a view is created; reused views keep
                    // it.
                    item.onClick = OnUpgradeItemClick;
                    item.UpdateByData(robot);
                    upgradeItemsList.Add(item);
                }
                i++;
            }
        }

        if (upgradeItems != null)
        {
            foreach (ItemInfo info in upgradeItems)
            {
                if (i < upgradeItemsList.Count)
                {
                    upgradeItemsList[i].gameObject.SetActive(true);
                    upgradeItemsList[i].UpdateByData(info);
                }
                else
                {
                    RFCurrentUpgradeItem item = CreateItem();
                    item.onClick = OnUpgradeItemClick;
                    item.UpdateByData(info);
                    upgradeItemsList.Add(item);
                }
                i++;
            }
        }

        if (playerProfile != null)
        {
            if (i < upgradeItemsList.Count)
            {
                upgradeItemsList[i].gameObject.SetActive(true);
                upgradeItemsList[i].UpdateByData(playerProfile);
            }
            else
            {
                RFCurrentUpgradeItem item = CreateItem();
                item.onClick = OnUpgradeItemClick;
                item.UpdateByData(playerProfile);
                upgradeItemsList.Add(item);
            }
            i++;
        }

        // The label shows only when nothing was added, for example when both lists are null or
        // empty and there is no profile.
        noActiveUpgradesLabel.gameObject.SetActive(i == 0);
        if (i < upgradeItemsList.Count)
        {
            for (int j = i; j < upgradeItemsList.Count; j++)
            {
                // Surplus views are cleared before hiding, so they hold no old data when they are
                // reused.
                upgradeItemsList[j].Clear();
                upgradeItemsList[j].gameObject.SetActive(false);
            }
        }
    }

    private RFCurrentUpgradeItem CreateItem()
    {
        RFCurrentUpgradeItem listItem = Instantiate(upgradeItemPrefab, scrollList.content, false).GetComponent<RFCurrentUpgradeItem>();
        listItem.gameObject.transform.localScale = Vector3.one;
        listItem.transform.SetParent(scrollList.content);
        return listItem;
    }

    private void OnUpgradeItemClick(RFCurrentUpgradeItem item)
    {
        roboticFactoryScreen.OnCurrentUpgradeItemClick(item);
    }
}
