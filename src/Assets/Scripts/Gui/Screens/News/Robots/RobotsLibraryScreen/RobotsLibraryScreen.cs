/*
 * Screen that lists the player's robots and shows the chosen one in a large view. Init and
 * InitAfterBack both fetch the robot list through GameData behind the global waiting screen and
 * push it into the list panel. Selecting a list item refreshes that robot's XP stats before
 * showing it. The buttons rename the shown robot, open its profile, or open the construction and
 * coming-soon screens, and each plays the click sound.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;

public class RobotsLibraryScreen : IngameScreen
{
    #region Editor Data
    
    [SerializeField]
    private BigRobotView bigRobotView = null;
    [SerializeField]
    private DynamicRobotsListPanel robotsListPanel = null;

    #endregion // Editor Data

    #region Fields

    /// <summary>
    /// Assigned only in the fetch callbacks.
    /// </summary>
    private List<Robot> robotsDataList = null;

    #endregion // Fields


    #region Properties

    #endregion // Properties


    #region Unity Methods

    private void Start()
    {
    
    }

    private void Update()
    {
    
    }
    
    #endregion // Unity Methods



    #region Public Methods

    public override void Init()
    {
        bigRobotView.Clear();
        // Removing the handler first keeps repeated Init calls from subscribing it twice.
        robotsListPanel.onItemSelected -= OnRobotListItemSelected;
        robotsListPanel.onItemSelected += OnRobotListItemSelected;
        UpdateRobotsList();
        // robotsDataList is set only in the fetch callback, so this selects the first robot only
        // when a list has been received by this point.
        if (robotsDataList != null && robotsDataList.Count > 0)
        {
            robotsListPanel.SelectItem(robotsDataList[0].Id);
        }
    }

    private void UpdateRobotsList()
    {
        WaitingScreenManager.ShowGlobal();

        GameData.Instance.GetRobotsList(OnGetRobotsList);
    }

    private void OnGetRobotsList(List<Robot> robotsList)
    {
        robotsDataList = robotsList;
        robotsListPanel.UpdateList(robotsList);
        WaitingScreenManager.HideGlobal();
    }

    public override void InitAfterBack()
    {
        WaitingScreenManager.ShowGlobal();

        GameData.Instance.GetRobotsList(OnGetRobotsListAfterBack);
    }

    /// <summary>
    /// Reselects the robot still shown in the big view, so returning from another screen keeps the
    /// same robot selected.
    /// </summary>
    private void OnGetRobotsListAfterBack(List<Robot> robotsList)
    {
        robotsDataList = robotsList;
        robotsListPanel.UpdateList(robotsList);
        var robotData = bigRobotView.GetRobotData();
        if (robotData != null)
        {
            robotsListPanel.SelectItem(robotData.Id);
        }

        WaitingScreenManager.HideGlobal();
    }

    private void OnRobotListItemSelected(DynamicListRobotData robotItem)
    {
        if (robotItem != null)
        {
            // The big view is updated only inside the XP stats callback, after the stats have been
            // refreshed.
            robotItem.RobotData.UpdateXPStats(x => {
                bigRobotView.UpdateByData(robotItem.RobotData);
            });
        }
    }

    public void OnChangeRobotNameClick()
    {
        var robotData = bigRobotView.GetRobotData();
        if (robotData != null)
        {
            ScreensManager.ShowRobotNameEditPopup(robotData, OnChangeNameCallback);
        }
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    private void OnChangeNameCallback(bool value)
    {
        // The bool result is ignored; the list entry is refreshed and the big view is redrawn with
        // its data either way.
        var itemData = robotsListPanel.GetItemData(bigRobotView.GetRobotData().Id);
        itemData.Refresh();
        bigRobotView.UpdateByData(itemData.RobotData);
    }

    public void OnProfileBtnClick()
    {
        var robotData = bigRobotView.GetRobotData();
        if (robotData != null)
        {
            var screen = ScreensManager.ShowScreen(EScreenType.RobotProfileScreen, true) as RobotProfileScreen;
            // The cast gives null when the shown screen is not a RobotProfileScreen, and then no
            // robot is passed to it.
            if (screen != null)
            {
                screen.InitByRobot(robotData);
            }
        }
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    public void OnConstructRobotBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.RobotConstructionScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    public void OnCustomizeBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ComingSoonScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }

    #endregion // Public Methods
}
