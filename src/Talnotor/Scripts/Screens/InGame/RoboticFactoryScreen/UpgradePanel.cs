using Talnotor.DataTemplates;

// The factory panel of one robot, item or player with its upgrade slots; a later job fills the slots and starts upgrades.
public class UpgradePanel : RoboticFactoryPanel
{
    private Robot selectedRobot;
    private ItemInfo selectedItem;

    public bool IsCurrentUpgradeInfo { get; private set; }
    public RoboticFactoryScreen.ERFUpgradeItemType SelectedItemType { get; private set; }

    public override void Init()
    {
        IsCurrentUpgradeInfo = false;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Unknown;
        selectedRobot = null;
        selectedItem = null;
    }

    public Robot GetSelectedRobotData()
    {
        return selectedRobot;
    }

    public ItemInfo GetSelectedItemData()
    {
        return selectedItem;
    }

    public void InitByCurrentUpgrade(Robot robot)
    {
        Init();
        IsCurrentUpgradeInfo = true;
        selectedRobot = robot;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Robot;
    }

    public void InitByCurrentUpgrade(ItemInfo item)
    {
        Init();
        IsCurrentUpgradeInfo = true;
        selectedItem = item;
        SelectedItemType = item != null && item.Type == EItemType.PowerUp ? RoboticFactoryScreen.ERFUpgradeItemType.PWR : RoboticFactoryScreen.ERFUpgradeItemType.Gun;
    }

    public void InitByCurrentUpgrade(PlayerProfile playerProfile)
    {
        Init();
        IsCurrentUpgradeInfo = true;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Player;
    }

    public void SetUpgradeToSelectedSlot(UpgradeData upgradeData)
    {
    }
}
