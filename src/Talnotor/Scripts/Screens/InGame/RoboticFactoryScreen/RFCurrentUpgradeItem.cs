/*
 * A clickable row of the robotic factory screen that shows one robot's or one item's upgrades, or
 * only a player's name. Each UpdateByData overload first clears the row, then stores its source,
 * sets ItemUpgradeType and the title, and fills the upgrades text. While any upgrade is in
 * progress, Update adds the frame time to a local counter and redraws, so the countdowns tick
 * without new server data. A click passes the row to onClick and plays the UI click sound.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// One robot, item or player at the factory in CurrentUpgradesPanel, with its upgrades: in progress (time left) and finished.
public class RFCurrentUpgradeItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text upgradesText;

    public Action<RFCurrentUpgradeItem> onClick;

    private Robot robotData;
    private ItemInfo itemData;
    private SUpgrades upgrades;
    /// <summary>
    /// Seconds counted since the current data was shown. Each in-progress countdown subtracts it,
    /// and Clear resets it to 0, so every new data set starts from the server's figures.
    /// </summary>
    private float shownSeconds;

    public RoboticFactoryScreen.ERFUpgradeItemType ItemUpgradeType { get; private set; }

    private void Update()
    {
        if (upgrades.InProgress != null && upgrades.InProgress.Count > 0)
        {
            shownSeconds += Time.deltaTime;
            ShowUpgrades();
        }
    }

    public void UpdateByData(Robot robot)
    {
        Clear();
        robotData = robot;
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Robot;
        titleText.text = robot.Name;
        upgrades = robot.Upgrades;
        ShowUpgrades();
    }

    public void UpdateByData(ItemInfo item)
    {
        Clear();
        itemData = item;
        ItemUpgradeType = item.Type == EItemType.PowerUp ? RoboticFactoryScreen.ERFUpgradeItemType.PWR : RoboticFactoryScreen.ERFUpgradeItemType.Gun;
        titleText.text = LocalizationManager.GetLocalizedString(string.Format(item.Type == EItemType.PowerUp ? "pwr.{0}.name" : "weapon.{0}.name", item.ItemId));
        upgrades = item.Upgrades;
        ShowUpgrades();
    }

    /// <summary>
    /// A player row gets only a title. The upgrades stay as Clear set them and ShowUpgrades is not
    /// called, so the upgrades text stays empty.
    /// </summary>
    public void UpdateByData(PlayerProfile playerProfile)
    {
        Clear();
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Player;
        titleText.text = playerProfile.VisibleName;
    }

    public void Clear()
    {
        robotData = null;
        itemData = null;
        upgrades = new SUpgrades();
        shownSeconds = 0;
        ItemUpgradeType = RoboticFactoryScreen.ERFUpgradeItemType.Unknown;
        titleText.text = string.Empty;
        upgradesText.text = string.Empty;
    }

    public Robot GetRobotData()
    {
        return robotData;
    }

    public ItemInfo GetItemData()
    {
        return itemData;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.SafeInvoke(this);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void ShowUpgrades()
    {
        var lines = new List<string>();
        if (upgrades.InProgress != null)
        {
            foreach (Upgrade upgrade in upgrades.InProgress)
            {
                // Time left in whole seconds: the difference of the two times divides by 1000
                // (millisecond values), then the seconds counted since showing are subtracted,
                // with a floor of 0. For example, a Date 90,500 ms past the server time, shown
                // 30.4 s ago, gives 90 - 30 = 60, printed as 00:01:00.
                long seconds = Math.Max(0, (upgrade.Date - GameData.Instance.LastServerTime) / 1000 - (long)shownSeconds);
                // Once the time left reaches 0, an in-progress upgrade shows the same done text as
                // a finished one.
                lines.Add(string.Format("{0} {1}", UpgradeName(upgrade), seconds > 0
                    ? string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60)
                    : LocalizationManager.GetLocalizedString("screen.robofactory.upgrade.done")));
            }
        }
        if (upgrades.Finished != null)
        {
            foreach (Upgrade upgrade in upgrades.Finished)
            {
                lines.Add(string.Format("{0} {1}", UpgradeName(upgrade), LocalizationManager.GetLocalizedString("screen.robofactory.upgrade.done")));
            }
        }
        // In-progress entries come first, then finished ones, joined by commas; with no upgrades
        // the text is empty.
        upgradesText.text = string.Join(", ", lines);
    }

    private static string UpgradeName(Upgrade upgrade)
    {
        // The key uses the lower-cased text of the upgrade id, as rfupgrade.<id>.name.
        return LocalizationManager.GetLocalizedString(string.Format("rfupgrade.{0}.name", upgrade.Id.ToString().ToLower()));
    }
}
