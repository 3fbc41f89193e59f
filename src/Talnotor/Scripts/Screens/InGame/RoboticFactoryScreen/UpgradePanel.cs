/*
 * Lets the player pick what to upgrade, fill upgrade slots and start the upgrade on the server, or
 * view a running upgrade and end it. Browsing works like this: a category choice from
 * categoriesPanel sets SelectedItemType. ShowNewTarget then picks one candidate, and Next steps
 * through the candidates. A slot click records the slot and asks the factory screen for an
 * upgrade, which comes back through SetUpgradeToSelectedSlot and triggers a price request. The
 * InitByCurrentUpgrade overloads switch to a read-only view that fills the slots from the target's
 * own upgrades and ignores category and slot clicks. SetMainFactoryScreen has to run first,
 * because it stores the screen and wires every callback.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

// The factory panel of one robot, item or player with its upgrade slots: a new upgrade (category, target, an upgrade
// per slot, price, start) or the upgrades in progress (timers, take back when done).
public class UpgradePanel : RoboticFactoryPanel
{
    [SerializeField]
    private RFUpgradeCategoriesPanel categoriesPanel;
    [SerializeField]
    private List<RFUpgradeSlot> slots;
    [SerializeField]
    private Text targetText;
    [SerializeField]
    private Button nextTargetButton;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Button endUpgradeButton;

    /// <summary>
    /// Set only by SetMainFactoryScreen and used for slot clicks and start/end notifications, so
    /// slot clicks and responses need that call first.
    /// </summary>
    private RoboticFactoryScreen roboticFactoryScreen;
    /// <summary>
    /// At most one of selectedRobot and selectedItem is set, because every path clears both before
    /// setting one. Both are null for the player target or when there are no candidates, and this
    /// pattern decides which server call and which OnUpgradeSlotClick overload are used.
    /// </summary>
    private Robot selectedRobot;
    private ItemInfo selectedItem;
    /// <summary>
    /// The slot waiting for an upgrade choice. ShowTarget clears it, so a choice that arrives after
    /// the target changed is dropped.
    /// </summary>
    private RFUpgradeSlot selectedSlot;
    /// <summary>
    /// Grows with each Next click and is wrapped back into range by ShowNewTarget. A category
    /// change resets it, but Init does not.
    /// </summary>
    private int targetIndex;

    /// <summary>
    /// True while the panel shows a running upgrade. It blocks category and slot clicks and swaps
    /// the upgrade button for the end button.
    /// </summary>
    public bool IsCurrentUpgradeInfo { get; private set; }
    public RoboticFactoryScreen.ERFUpgradeItemType SelectedItemType { get; private set; }

    public override void SetMainFactoryScreen(RoboticFactoryScreen roboticFactoryScreen)
    {
        this.roboticFactoryScreen = roboticFactoryScreen;
        categoriesPanel.OnCategorySelected = OnCategorySelected;
        slots.ForEach(x => x.onClick = OnSlotClick);
    }

    public override void Init()
    {
        IsCurrentUpgradeInfo = false;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Unknown;
        selectedRobot = null;
        selectedItem = null;
        categoriesPanel.UnselectedAll();
        ShowTarget(string.Empty);
    }

    public Robot GetSelectedRobotData()
    {
        return selectedRobot;
    }

    public ItemInfo GetSelectedItemData()
    {
        return selectedItem;
    }

    /// <summary>
    /// Init runs before the flag is set, so its ShowTarget still treats the panel as browsing. With
    /// a null robot, only the category changes and the buttons stay as Init left them.
    /// </summary>
    public void InitByCurrentUpgrade(Robot robot)
    {
        Init();
        // The flag is set before SelectedCategory, so if that assignment calls OnCategorySelected,
        // the call returns without browsing.
        IsCurrentUpgradeInfo = true;
        selectedRobot = robot;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Robot;
        categoriesPanel.SelectedCategory = SelectedItemType;
        if (robot != null)
        {
            ShowTarget(robot.Name);
            ShowUpgrades(robot.Upgrades);
        }
    }

    public void InitByCurrentUpgrade(ItemInfo item)
    {
        Init();
        IsCurrentUpgradeInfo = true;
        selectedItem = item;
        // A power-up maps to PWR, while any other type, or a null item, maps to Gun.
        SelectedItemType = item != null && item.Type == EItemType.PowerUp ? RoboticFactoryScreen.ERFUpgradeItemType.PWR : RoboticFactoryScreen.ERFUpgradeItemType.Gun;
        categoriesPanel.SelectedCategory = SelectedItemType;
        if (item != null)
        {
            ShowTarget(ItemName(item));
            ShowUpgrades(item.Upgrades);
        }
    }

    /// <summary>
    /// Player upgrades are not put in the slots, and ShowTarget hides the end button for the Player
    /// type.
    /// </summary>
    public void InitByCurrentUpgrade(PlayerProfile playerProfile)
    {
        Init();
        IsCurrentUpgradeInfo = true;
        SelectedItemType = RoboticFactoryScreen.ERFUpgradeItemType.Player;
        categoriesPanel.SelectedCategory = SelectedItemType;
        ShowTarget(playerProfile.VisibleName);
    }

    /// <summary>
    /// Called when the factory screen delivers the chosen upgrade. With no pending slot the choice
    /// is ignored. Otherwise the slot is filled, released and the price refreshed.
    /// </summary>
    public void SetUpgradeToSelectedSlot(UpgradeData upgradeData)
    {
        if (selectedSlot == null)
        {
            return;
        }
        selectedSlot.UpdateByData(upgradeData);
        selectedSlot = null;
        UpdatePrice();
    }

    public void OnNextTargetBtnClick()
    {
        // ShowNewTarget wraps the index. For example, with 3 candidates, index 2 becomes 3 and
        // wraps to 0.
        targetIndex++;
        ShowNewTarget();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnUpgradeBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // With no filled slot, nothing is sent and no waiting screen appears.
        List<string> upgradeList = GetUpgradeList();
        if (upgradeList.Count == 0)
        {
            return;
        }
        // OnUpgradeResponse hides the waiting screen again.
        WaitingScreenManager.ShowGlobal();
        switch (SelectedItemType)
        {
            case RoboticFactoryScreen.ERFUpgradeItemType.Robot:
                GameSparksManager.Instance.FactoryUpgradeRobot(selectedRobot.Id, upgradeList, OnUpgradeResponse);
                break;
            case RoboticFactoryScreen.ERFUpgradeItemType.Gun:
            case RoboticFactoryScreen.ERFUpgradeItemType.PWR:
                GameSparksManager.Instance.FactoryUpgradeItem(selectedItem.ItemId, selectedItem.ModId, upgradeList, OnUpgradeResponse);
                break;
            case RoboticFactoryScreen.ERFUpgradeItemType.Player:
                GameSparksManager.Instance.FactoryUpgradePlayer(upgradeList, OnUpgradeResponse);
                break;
        }
    }

    public void OnEndUpgradeBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // A robot takes precedence over an item. With neither, as for the player, nothing is sent.
        if (selectedRobot != null)
        {
            WaitingScreenManager.ShowGlobal();
            GameSparksManager.Instance.FactoryEndUpgradeRobot(selectedRobot.Id, OnEndUpgradeResponse);
        }
        else if (selectedItem != null)
        {
            WaitingScreenManager.ShowGlobal();
            GameSparksManager.Instance.FactoryEndUpgradeItem(selectedItem.ModId, OnEndUpgradeResponse);
        }
    }

    private void OnCategorySelected(RoboticFactoryScreen.ERFUpgradeItemType category)
    {
        // Category clicks change nothing while a running upgrade is shown.
        if (IsCurrentUpgradeInfo)
        {
            return;
        }
        SelectedItemType = category;
        targetIndex = 0;
        ShowNewTarget();
    }

    // The robots, weapons and repair power-ups that are not at the factory, or the player, one at a time.
    private void ShowNewTarget()
    {
        // Both are cleared first, so an empty candidate list leaves no stale target behind.
        selectedRobot = null;
        selectedItem = null;
        var robots = new List<Robot>();
        var items = new List<ItemInfo>();
        IList<ItemInfo> goods;
        switch (SelectedItemType)
        {
            case RoboticFactoryScreen.ERFUpgradeItemType.Robot:
                // Robots whose site is the factory are left out.
                robots = GameData.Instance.Robots.FindAll(x => x.Site.SiteType != ESiteType.Factory);
                break;
            case RoboticFactoryScreen.ERFUpgradeItemType.Gun:
                if (GameData.Instance.PlayerData.VirtualGoods.TryGetValue(EItemType.Weapons, out goods))
                {
                    // The goods are copied into a List so FindAll can be used, and items already
                    // at the factory are skipped.
                    items.AddRange(new List<ItemInfo>(goods).FindAll(x => !x.OnFactory));
                }
                break;
            case RoboticFactoryScreen.ERFUpgradeItemType.PWR:
                if (GameData.Instance.PlayerData.VirtualGoods.TryGetValue(EItemType.PowerUp, out goods))
                {
                    // Only repair power-ups qualify in the PWR category.
                    items.AddRange(new List<ItemInfo>(goods).FindAll(x => !x.OnFactory && (x as PowerUpInfo).PowerUpType == EPowerUpType.Repair));
                }
                break;
        }
        // Each case fills at most one list, so count is the length of that list, or always 1 for
        // the player.
        int count = SelectedItemType == RoboticFactoryScreen.ERFUpgradeItemType.Player ? 1 : robots.Count + items.Count;
        if (count > 0)
        {
            // The count is checked for zero first, because modulo by zero would throw. For
            // example, 4 candidates and index 5 give index 1.
            targetIndex %= count;
        }
        if (SelectedItemType == RoboticFactoryScreen.ERFUpgradeItemType.Player)
        {
            ShowTarget(GameData.MyProfile.VisibleName);
        }
        else if (robots.Count > 0)
        {
            selectedRobot = robots[targetIndex];
            ShowTarget(selectedRobot.Name);
        }
        else if (items.Count > 0)
        {
            selectedItem = items[targetIndex];
            ShowTarget(ItemName(selectedItem));
        }
        else
        {
            ShowTarget(string.Empty);
        }
        // This runs after ShowTarget, which hides the button; Next is shown only when there is
        // more than one candidate.
        nextTargetButton.gameObject.SetActive(count > 1);
    }

    /// <summary>
    /// Resets every per-target control. The price and pending slot are cleared and the slots
    /// emptied. The upgrade button is visible only while browsing and stays disabled until
    /// UpdatePrice sees a filled slot. The end button shows only for a running robot or item
    /// upgrade.
    /// </summary>
    private void ShowTarget(string title)
    {
        targetText.text = title;
        priceText.text = string.Empty;
        selectedSlot = null;
        slots.ForEach(x => x.ClearSlot());
        nextTargetButton.gameObject.SetActive(false);
        upgradeButton.gameObject.SetActive(!IsCurrentUpgradeInfo);
        upgradeButton.interactable = false;
        endUpgradeButton.gameObject.SetActive(IsCurrentUpgradeInfo && SelectedItemType != RoboticFactoryScreen.ERFUpgradeItemType.Player);
    }

    /// <summary>
    /// Fills the slots in order, in-progress upgrades first and then finished ones, and drops
    /// whatever does not fit. For example, 3 slots with 2 in progress and 2 finished show both
    /// in-progress upgrades and the first finished one.
    /// </summary>
    private void ShowUpgrades(SUpgrades upgrades)
    {
        int i = 0;
        if (upgrades.InProgress != null)
        {
            for (int j = 0; j < upgrades.InProgress.Count && i < slots.Count; j++, i++)
            {
                slots[i].UpdateByData(upgrades.InProgress[j], false);
            }
        }
        if (upgrades.Finished != null)
        {
            for (int j = 0; j < upgrades.Finished.Count && i < slots.Count; j++, i++)
            {
                slots[i].UpdateByData(upgrades.Finished[j], true);
            }
        }
    }

    private void OnSlotClick(RFUpgradeSlot slot)
    {
        // The player counts as a target even though both references are null.
        bool hasTarget = selectedRobot != null || selectedItem != null || SelectedItemType == RoboticFactoryScreen.ERFUpgradeItemType.Player;
        if (IsCurrentUpgradeInfo || !hasTarget)
        {
            return;
        }
        // The slot is stored before asking the screen, so SetUpgradeToSelectedSlot knows where the
        // chosen upgrade goes.
        selectedSlot = slot;
        if (selectedRobot != null)
        {
            roboticFactoryScreen.OnUpgradeSlotClick(slot, selectedRobot);
        }
        else if (selectedItem != null)
        {
            roboticFactoryScreen.OnUpgradeSlotClick(slot, selectedItem);
        }
        else
        {
            roboticFactoryScreen.OnUpgradeSlotClick(slot);
        }
    }

    /// <summary>
    /// Collects the upgrade ids of the non-empty slots in slot order. Two slots holding the same
    /// upgrade add its id twice.
    /// </summary>
    private List<string> GetUpgradeList()
    {
        var list = new List<string>();
        slots.ForEach(x =>
        {
            if (!x.IsEmpty)
            {
                list.Add(x.UpgradeData.Id.ToString());
            }
        });
        return list;
    }

    private void UpdatePrice()
    {
        List<string> upgradeList = GetUpgradeList();
        // The upgrade button becomes usable once any slot is filled. An empty list sends no price
        // request.
        upgradeButton.interactable = upgradeList.Count > 0;
        if (upgradeList.Count == 0)
        {
            return;
        }
        // Robot and Player map to their own targets, and every other category, including Gun and
        // PWR, is sent as item.
        EUpgradeTarget target = SelectedItemType == RoboticFactoryScreen.ERFUpgradeItemType.Robot ? EUpgradeTarget.robot
            : SelectedItemType == RoboticFactoryScreen.ERFUpgradeItemType.Player ? EUpgradeTarget.player : EUpgradeTarget.item;
        GameSparksManager.Instance.FactoryGetPrice(upgradeList, target, OnGetPrice);
    }

    private void OnGetPrice(GetPriceResponse response)
    {
        // On error the previous price text stays.
        if (response.HasErrors)
        {
            return;
        }
        var prices = new List<string>();
        foreach (KeyValuePair<ECurrencyType, int> price in response.Prices)
        {
            // Only currencies with a positive amount are listed. For example, prices of 100 and 0
            // in two currencies show just "100 " plus the first currency's enum name.
            if (price.Value > 0)
            {
                prices.Add(price.Value + " " + price.Key);
            }
        }
        priceText.text = string.Join(", ", prices);
    }

    private void OnUpgradeResponse(SimpleResponse response)
    {
        // The waiting screen is hidden before either outcome is handled. A failure shows a generic
        // localized error with an empty title.
        WaitingScreenManager.HideGlobal();
        if (response.Suceeded)
        {
            roboticFactoryScreen.OnUpgradeStarted();
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("client.errorcodes.error.general"));
        }
    }

    private void OnEndUpgradeResponse(SimpleResponse response)
    {
        WaitingScreenManager.HideGlobal();
        if (response.Suceeded)
        {
            roboticFactoryScreen.OnUpgradeEnded();
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("client.errorcodes.error.general"));
        }
    }

    private static string ItemName(ItemInfo item)
    {
        // The localization key depends on the item type. For example, a power-up with ItemId 7
        // uses "pwr.7.name", and any other item type uses "weapon.7.name".
        return LocalizationManager.GetLocalizedString(string.Format(item.Type == EItemType.PowerUp ? "pwr.{0}.name" : "weapon.{0}.name", item.ItemId));
    }
}
