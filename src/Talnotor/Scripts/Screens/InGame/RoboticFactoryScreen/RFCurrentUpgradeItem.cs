using System;
using Talnotor.DataTemplates;
using UnityEngine;

// One robot, item or player with upgrades in CurrentUpgradesPanel; a later job shows its upgrades.
public class RFCurrentUpgradeItem : MonoBehaviour
{
    public Action<RFCurrentUpgradeItem> onClick;

    private Robot robotData;
    private ItemInfo itemData;

    public RoboticFactoryScreen.ERFUpgradeItemType ItemUpgradeType { get; private set; }

    public void UpdateByData(Robot robot)
    {
        Clear();
        robotData = robot;
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Robot;
    }

    public void UpdateByData(ItemInfo item)
    {
        Clear();
        itemData = item;
        ItemUpgradeType = item.Type == EItemType.PowerUp ? RoboticFactoryScreen.ERFUpgradeItemType.PWR : RoboticFactoryScreen.ERFUpgradeItemType.Gun;
    }

    public void UpdateByData(PlayerProfile playerProfile)
    {
        Clear();
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Player;
    }

    public void Clear()
    {
        robotData = null;
        itemData = null;
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Unknown;
    }

    public Robot GetRobotData()
    {
        return robotData;
    }

    public ItemInfo GetItemData()
    {
        return itemData;
    }
}
